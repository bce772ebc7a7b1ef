/*
 * Provides a four-box IPv4 entry control. Each box's TextChanged handler clamps its octet to
 * 0–255, replaces non-numeric text with "0", stores the octet in a byte field and moves focus to
 * the next box after three digits. The two public properties convert between the boxes and an
 * IPAddress or a dotted string. Setting either property writes box text, which reruns the handler
 * for each box. Reading either one parses the box text again rather than using the stored bytes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Net;

namespace SpinnakerNET.GUI.WPFControls
{
    internal partial class IPAddressControl : UserControl
    {
        public IPAddressControl()
        {
            InitializeComponent();

            txtIP1.Text.Trim();
            txtIP2.Text.Trim();
            txtIP3.Text.Trim();
            txtIP4.Text.Trim();
        }

        #region Public properties

        public IPAddress IPAddressInByte
        {
            set
            {
                IPAddress val = value;
                byte[] ipBytes = val.GetAddressBytes();
                txtIP1.Text = ipBytes[0].ToString();
                txtIP2.Text = ipBytes[1].ToString();
                txtIP3.Text = ipBytes[2].ToString();
                txtIP4.Text = ipBytes[3].ToString();
            }
            get
            {
                // The out arguments overwrite ip1..ip4 as a side effect. The && stops at the first
                // box that fails, so a box holding "-5" (kept by the handler) makes the getter
                // return None.
                if (byte.TryParse(txtIP1.Text, out ip1) 
                    && byte.TryParse(txtIP2.Text, out ip2) 
                    && byte.TryParse(txtIP3.Text, out ip3) 
                    && byte.TryParse(txtIP4.Text, out ip4))
                {
                    byte[] ipBytes = new byte[] { ip1, ip2, ip3, ip4 };
                    return new IPAddress(ipBytes);
                }
                else
                {
                    return IPAddress.None;
                }
            }
        }

        public string IPAddressInString
        {
            set
            {
                string ipString = value;
                try
                {
                    // Fewer than four parts throw IndexOutOfRangeException, and a null value
                    // throws on Split; the catch then zeroes every box, overwriting parts already
                    // set, so "10.1" ends as 0.0.0.0. Parts after the fourth are ignored.
                    string[] ip = ipString.Split('.');
                    // Each assignment fires OnTextChange, so a part such as "x" becomes "0" and
                    // "300" becomes "255".
                    txtIP1.Text = ip[0];
                    txtIP2.Text = ip[1];
                    txtIP3.Text = ip[2];
                    txtIP4.Text = ip[3];
                }
                catch
                {
                    txtIP1.Text = "0";
                    txtIP2.Text = "0";
                    txtIP3.Text = "0";
                    txtIP4.Text = "0";
                }
            }
            get
            {
                return IPAddressInByte.ToString();
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// This is shared by all four boxes. Assigning Text inside it fires TextChanged again, so
        /// it re-enters itself: typing "300" sets "255", the nested call stores 255 and advances
        /// focus, then the outer call does the same again.
        /// </summary>
        private void OnTextChange(object sender, EventArgs e)
        {
            int txtIndex = 0;
            int temp;
            byte bTemp;

            // For any other sender txtIndex stays 0 and the switch does nothing.
            if (sender.Equals(txtIP1)) txtIndex = 1;
            if (sender.Equals(txtIP2)) txtIndex = 2;
            if (sender.Equals(txtIP3)) txtIndex = 3;
            if (sender.Equals(txtIP4)) txtIndex = 4;

            switch (txtIndex)
            {
                case 1:
                    // Empty or non-numeric text fails the parse and is replaced with "0", so a box
                    // never stays blank. Negative numbers parse but skip the inner block, leaving
                    // ip1 unchanged.
                    if (int.TryParse(txtIP1.Text, out temp))
                    {
                        if (txtIP1.Text.Length > 3)
                            txtIP1.Text.Remove(3);
                        if (txtIP1.Text.Length > 0 && temp >= 0)
                        {
                            // Values above 255, such as 999, are clamped by rewriting the text.
                            if (temp > 255)
                            {
                                txtIP1.Text = "255";
                                temp = 255;
                            }
                            // The next box's text is selected so the next keystrokes replace it
                            // instead of appending.
                            if (txtIP1.Text.Length == 3)
                            {
                                txtIP2.SelectAll();
                                txtIP2.Focus();
                            }
                            // After clamping, the text parses as a byte and becomes the stored
                            // octet.
                            byte.TryParse(txtIP1.Text, out bTemp);
                            ip1 = bTemp;
                        }
                    }
                    else
                    {
                        txtIP1.Text = "0";
                    }
                    break;

                case 2:
                    // Same steps as box 1, advancing to box 3.
                    if (int.TryParse(txtIP2.Text, out temp))
                    {
                        if (txtIP2.Text.Length > 3)
                            txtIP2.Text.Remove(3);
                        if (txtIP2.Text.Length > 0 && temp >= 0)
                        {
                            if (temp > 255)
                            {
                                txtIP2.Text = "255";
                                temp = 255;
                            }
                            if (txtIP2.Text.Length == 3)
                            {
                                txtIP3.SelectAll();
                                txtIP3.Focus();
                            }
                            byte.TryParse(txtIP2.Text, out bTemp);
                            ip2 = bTemp;
                        }
                    }
                    else
                    {
                        txtIP2.Text = "0";
                    }
                    break;

                case 3:
                    // Same steps as box 1, advancing to box 4.
                    if (int.TryParse(txtIP3.Text, out temp))
                    {
                        if (txtIP3.Text.Length > 3)
                            txtIP3.Text.Remove(3);
                        if (txtIP3.Text.Length > 0 && temp >= 0)
                        {
                            if (temp > 255)
                            {
                                txtIP3.Text = "255";
                                temp = 255;
                            }
                            if (txtIP3.Text.Length == 3)
                            {
                                txtIP4.SelectAll();
                                txtIP4.Focus();
                            }
                            byte.TryParse(txtIP3.Text, out bTemp);
                            ip3 = bTemp;
                        }
                    }
                    else
                    {
                        txtIP3.Text = "0";
                    }
                    break;

                case 4:
                    // This is the last box, so it clamps and stores the value but moves focus
                    // nowhere.
                    if (int.TryParse(txtIP4.Text, out temp))
                    {
                        if (txtIP4.Text.Length > 3)
                            txtIP4.Text.Remove(3);
                        if (txtIP4.Text.Length > 0 && temp >= 0)
                        {
                            if (temp > 255)
                            {
                                txtIP4.Text = "255";
                                temp = 255;
                            }
                            byte.TryParse(txtIP4.Text, out bTemp);
                            ip4 = bTemp;
                        }
                    }
                    else
                    {
                        txtIP4.Text = "0";
                    }
                    break;
            }
        }

        #endregion

        #region Private fields

        /// <summary>
        /// Dispose disposes this only when it is non-null; nothing here assigns it.
        /// </summary>
        private IContainer components = null;
        /// <summary>
        /// These octets are written by OnTextChange and by the IPAddressInByte getter's parses; the
        /// getter builds its result only from the values it has just parsed.
        /// </summary>
        private byte ip1 = 0;
        private byte ip2 = 0;
        private byte ip3 = 0;
        private byte ip4 = 0;

        #endregion
    }
}

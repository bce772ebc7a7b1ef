/*
 * Shows the GenApi features of one camera or one interface as a list of labels, and lets the user
 * copy them as text. The constructor builds a Mapper from a GUI definition XML: a local Input.XML
 * if it loads, otherwise an embedded default. It then adds one LabelControl for each listed
 * feature name that exists in the node map and has available, non-empty content. On closing, a
 * pass that disconnects and disposes every LabelControl in the container is queued on the
 * dispatcher. ToString joins the text of each control, one per line, and the copy button puts that
 * text on the clipboard.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Xml.Linq;
using System.IO;
using SpinnakerNET.GUI.Properties;
using SpinnakerNET.GenApi;

namespace SpinnakerNET.GUI.WPFControls
{
    /// <summary>
    /// Interaction logic for DevicePropertyWindow.xaml
    /// </summary>
    internal partial class DevicePropertyWindow : Window
    {
        #region private attributes

        private bool _isCamera;
        private INodeMap _map;
        private Mapper _mapper;

        // xml feature item list
        List<string> _devItemList = new List<string> { "DeviceDisplayName", "DeviceModelName", "DeviceID", "DeviceType", "DeviceVendorName", "DeviceInstanceId", "GevDeviceIPAddress", "GevDeviceSubnetMask", "GevDeviceMACAddress", "DeviceCurrentSpeed", "DeviceLinkSpeed", "DeviceAccessStatus", "DeviceVersion", "DeviceDriverVersion", "DevicePortId" };
        List<string> _interfaceItemList = new List<string> { "InterfaceDisplayName", "InterfaceType", "InterfaceID", "GevInterfaceSubnetIPAddress", "GevInterfaceSubnetMask", "GevInterfaceMACAddress" };

        #endregion

        /// <summary>
        /// Constructor for device property pop-up window 
        /// </summary>
        public DevicePropertyWindow(INodeMap map, bool isCamera = false)
        {
            _map = map;
            _isCamera = isCamera;
            // The mapper must exist before PopulateWindow runs, because each LabelControl is given
            // it before it connects to its feature.
            _mapper = new Mapper(LoadGuiXml(), _map);

            // InitializeComponent must come before PopulateWindow because it creates
            // controlContainer, which receives the labels.
            InitializeComponent();
            PopulateWindow(isCamera);
            Closing += DevicePropertyWindow_Closing;
        }

        #region Event handler

        private void DevicePropertyWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The cleanup is queued on the dispatcher instead of running inline, and the handler
            // never sets e.Cancel, so closing goes ahead without waiting for it.
            var op = this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (controlContainer != null)
                {
                    if (controlContainer.Children.Count > 0)
                    {
                        foreach (var item in controlContainer.Children)
                        {
                            if (item is LabelControl) {
                                // Exceptions from one control are swallowed, so the remaining
                                // controls are still disconnected and disposed.
                                try
                                {
                                    var con = item as LabelControl;
                                    con.Disconnect();
                                    con.Dispose();
                                }
                                catch { }
                            }
                        }
                    }
                }
            }), System.Windows.Threading.DispatcherPriority.Normal);
        }
        #endregion

        #region Private methods


        /// <summary>
        /// Returns the parsed GUI definition. Input.XML is looked up relative to the working
        /// directory; if it is missing or fails to load, the DefaultInput resource string is parsed
        /// instead.
        /// </summary>
        private XElement LoadGuiXml()
        {
            XElement root = null;

            // load GUI definition document
            if (File.Exists("Input.XML"))
            {
                bool noerror = true;
                try { root = XElement.Load("Input.XML"); }
                catch (Exception)
                {
                    noerror = false;
                }

                if (!noerror)
                {
                    root = XElement.Parse(SpinnakerNET.GUI.Properties.Resources.DefaultInput);
                }
            }
            else
            {
                root = XElement.Parse(SpinnakerNET.GUI.Properties.Resources.DefaultInput);
            }

            return root;
        }

        /// <summary>
        /// Populate window based on device type: camera or interface.
        /// </summary>
        /// <param name="isCamera">True for camera, false for interface</param>
        private void PopulateWindow(bool isCamera)
        {
            // True selects the camera feature list, false the interface list.
            List<string> itemLst = isCamera ? _devItemList : _interfaceItemList;
            if (itemLst == null) return;

            foreach (string item in itemLst)
            {
                // Any exception for one feature skips only that feature; the rest of the list is
                // still processed.
                try
                {
                    SpinnakerNET.GenApi.INode node = _map.GetNode<INode>(item);
                    // Feature names that this node map does not define are skipped silently.
                    if (node == null)
                        continue;

                    LabelControl control = new LabelControl();
                    control.SetMapper(_mapper);
                    control.Connect(_map, item, "");
                    control.NameLabelBoldness = true;
                    // A label is shown only if its feature is available and produced non-empty
                    // content text.
                    if (control.GetFeatureAvailability() && control.ContentLabel != string.Empty)
                    {
                        controlContainer.Children.Add(control);
                    }
                }
                catch (Exception) { }
            }

            // The window sizes itself once to the added labels, and the user cannot resize it
            // afterwards.
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = System.Windows.ResizeMode.NoResize;
        }

        #endregion

        #region Override

        /// <summary>
        /// Create combined text from all controls for copy to clipboard.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // The cast relies on every child of controlContainer being a LabelControl, which holds
            // because PopulateWindow adds only those.
            foreach (LabelControl item in controlContainer.Children)
            {
                sb.Append(item.ToString());
                sb.AppendLine();
            }
            return sb.ToString();
        }

        #endregion

        private void copyBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Clipboard failures are reported to the user with the original message.
                Clipboard.SetText(ToString());
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, string.Format("Error copying text to clipboard. {0}", ex.Message));
            }
        }


    }
}

/*
 * Provides a small drop-down editor for a numeric value, made of a track bar, a text box, a Set
 * button and an [X] cancel link. The caller sets BarValue, the range labels, the increment and the
 * node type, then hosts the form through _wfes, and reads BarValue and Cancelled after it closes.
 * Moving the bar snaps its value and copies it into the text box. Typing parses and snaps the text
 * into BarValue without moving the bar. Both paths use validateInput, which limits values to the
 * track bar's own Minimum and Maximum, not to Min and Max.
 */
using SpinnakerNET.GenApi;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using NodeType = SpinnakerNET.GUI.WinFormControls.PropertySpec.NodeType;

namespace SpinnakerNET.GUI.WinFormControls
{
    class frmFloat : Form
    {
        /// <summary>
        /// Current edited value; the caller reads it back after the form closes, and Load shows it
        /// in the text box.
        /// </summary>
        public float BarValue;
        /// <summary>
        /// Editor service that hosts the drop-down; it must be assigned before the form closes,
        /// since the Closed handler calls CloseDropDown on it.
        /// </summary>
        public IWindowsFormsEditorService _wfes;
        public TrackBar trackBar1;
        public TextBox txt_value;
        public Label lbl_unit;
        private Button btnTrack;
        private float min;
        private float max;
        private Label lbl_min;
        private Label lbl_max;
        private LinkLabel lbl_Cancel;
        private float increment;
        private NodeType m_nodeType;
        public NodeType INodeType
        {
            get { return m_nodeType; }
            set { m_nodeType = value; }
        }

        public float Min
        {
            get { return min; }
            set
            {
                min = value;
                lbl_min.Text = string.Format("Min " + min.ToString() + ",");
            }
        }

        public float Max
        {
            get { return max; }
            set
            {
                max = value;
                lbl_max.Text = string.Format("Max: " + max.ToString());
            }
        }

        public float Increment
        {
            get { return increment; }
            set
            {
                increment = value;
            }
        }

        /// <summary>
        /// Set only by the [X] link, so the caller can tell a cancel from Set, which also closes
        /// the form.
        /// </summary>
        public bool Cancelled = false;
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Starts as an integer node with increment 1, so any whole value passes the snapping loop
        /// unchanged.
        /// </summary>
        public frmFloat()
        {
            InitializeComponent();
            this.TopLevel = false;
            m_nodeType = NodeType.IIntegerNode;
            this.increment = 1;
            this.txt_value.Text = BarValue.ToString();
        }

        /// <summary>
        /// Places lbl_max 3 pixels after lbl_min, whose auto-sized width follows the Min text, and
        /// refreshes the text box from a BarValue set after construction.
        /// </summary>
        private void frmFloat_Load(object sender, EventArgs e)
        {
            System.Drawing.Point minloc = this.lbl_min.Location;
            System.Drawing.Point maxloc = new System.Drawing.Point(minloc.X + this.lbl_min.Width + 3, minloc.Y);
            this.lbl_max.Location = maxloc;
            txt_value.Text = BarValue.ToString();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.trackBar1 = new System.Windows.Forms.TrackBar();
            this.btnTrack = new System.Windows.Forms.Button();
            this.txt_value = new System.Windows.Forms.TextBox();
            this.lbl_unit = new System.Windows.Forms.Label();
            this.lbl_min = new System.Windows.Forms.Label();
            this.lbl_max = new System.Windows.Forms.Label();
            this.lbl_Cancel = new System.Windows.Forms.LinkLabel();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).BeginInit();
            this.SuspendLayout();
            //
            // trackBar1
            //
            this.trackBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.trackBar1.LargeChange = 10;
            this.trackBar1.Location = new System.Drawing.Point(6, 22);
            this.trackBar1.Maximum = 100;
            this.trackBar1.Name = "trackBar1";
            this.trackBar1.Size = new System.Drawing.Size(123, 45);
            this.trackBar1.TabIndex = 0;
            this.trackBar1.TickFrequency = 10;
            this.trackBar1.TickStyle = System.Windows.Forms.TickStyle.None;
            this.trackBar1.ValueChanged += new System.EventHandler(this.trackBar1_ValueChanged);
            //
            // btnTrack
            //
            this.btnTrack.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnTrack.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnTrack.Location = new System.Drawing.Point(135, 48);
            this.btnTrack.Name = "btnTrack";
            this.btnTrack.Size = new System.Drawing.Size(48, 23);
            this.btnTrack.TabIndex = 2;
            this.btnTrack.Text = "Set";
            this.btnTrack.Click += new System.EventHandler(this.btnTrack_Click);
            //
            // txt_value
            //
            this.txt_value.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.txt_value.Location = new System.Drawing.Point(135, 22);
            this.txt_value.Name = "txt_value";
            this.txt_value.Size = new System.Drawing.Size(48, 20);
            this.txt_value.TabIndex = 3;
            this.txt_value.TextChanged += new System.EventHandler(this.txt_value_TextChanged);
            //
            // lbl_unit
            //
            this.lbl_unit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lbl_unit.AutoSize = true;
            this.lbl_unit.Location = new System.Drawing.Point(183, 22);
            this.lbl_unit.Name = "lbl_unit";
            this.lbl_unit.Size = new System.Drawing.Size(0, 13);
            this.lbl_unit.TabIndex = 4;
            //
            // lbl_min
            //
            this.lbl_min.AutoSize = true;
            this.lbl_min.Location = new System.Drawing.Point(18, 58);
            this.lbl_min.Name = "lbl_min";
            this.lbl_min.Size = new System.Drawing.Size(23, 13);
            this.lbl_min.TabIndex = 6;
            this.lbl_min.Text = "min";
            //
            // lbl_max
            //
            this.lbl_max.AutoSize = true;
            this.lbl_max.Location = new System.Drawing.Point(81, 58);
            this.lbl_max.Name = "lbl_max";
            this.lbl_max.Size = new System.Drawing.Size(26, 13);
            this.lbl_max.TabIndex = 7;
            this.lbl_max.Text = "max";
            //
            // lbl_Cancel
            //
            this.lbl_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lbl_Cancel.AutoSize = true;
            this.lbl_Cancel.Location = new System.Drawing.Point(180, 2);
            this.lbl_Cancel.Name = "lbl_Cancel";
            this.lbl_Cancel.Size = new System.Drawing.Size(20, 13);
            this.lbl_Cancel.TabIndex = 8;
            this.lbl_Cancel.TabStop = true;
            this.lbl_Cancel.Text = "[X]";
            this.lbl_Cancel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lbl_Cancel_LinkClicked);
            //
            // frmFloat
            //
            this.AcceptButton = this.btnTrack;
            this.ClientSize = new System.Drawing.Size(200, 75);
            this.MinimumSize = new System.Drawing.Size(200,75);
            this.ControlBox = false;
            this.Controls.Add(this.lbl_Cancel);
            this.Controls.Add(this.lbl_max);
            this.Controls.Add(this.lbl_min);
            this.Controls.Add(this.lbl_unit);
            this.Controls.Add(this.txt_value);
            this.Controls.Add(this.btnTrack);
            this.Controls.Add(this.trackBar1);
            this.AutoSize = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmFloat";
            this.ShowInTaskbar = false;
            this.Closed += new System.EventHandler(this.frmFloat_Closed);
            this.Load += new System.EventHandler(this.frmFloat_Load);
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// Writing the snapped value back raises ValueChanged again only if the value differs, and
        /// that second pass leaves the value unchanged.
        /// </summary>
        private void trackBar1_ValueChanged(object sender, System.EventArgs e)
        {
            trackBar1.Value = validateInput(trackBar1.Value);
            BarValue = trackBar1.Value;
            txt_value.Text = BarValue.ToString();
        }

        private void btnTrack_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        private void frmFloat_Closed(object sender, EventArgs e)
        {
            _wfes.CloseDropDown();
        }

        /// <summary>
        /// An entry that does not parse leaves BarValue at its last value.
        /// </summary>
        private void txt_value_TextChanged(object sender, EventArgs e)
        {
            float val = 0;
            if (float.TryParse(txt_value.Text, out val))
            {
                val = validateInput(val);
                BarValue = val;
            }
        }

        private void lbl_Cancel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.Cancelled = true;
            this.Close();
        }

        /// <summary>
        /// For integer nodes, steps upward until the value is a multiple of increment or reaches
        /// the bar's Maximum, then clamps; with increment 4, an input of 5 becomes 8.
        /// </summary>
        private int validateInput(int input)
        {
            if (m_nodeType == NodeType.IIntegerNode)
            {
                while (input % increment != 0)
                {
                    input++;
                    if (input == trackBar1.Maximum)
                        break;
                }
            }

            if (input < trackBar1.Minimum)
                return trackBar1.Minimum;
            else if (input > trackBar1.Maximum)
                return trackBar1.Maximum;
            else
                return input;
        }

        /// <summary>
        /// Same snapping for typed values, stopping once the value reaches or passes the Maximum
        /// before clamping.
        /// </summary>
        private float validateInput(float input)
        {
            if (m_nodeType == NodeType.IIntegerNode)
            {
                while (input % increment != 0)
                {
                    input++;
                    if (input >= trackBar1.Maximum)
                        break;
                }
            }

            if (input < trackBar1.Minimum)
                return trackBar1.Minimum;
            else if (input > trackBar1.Maximum)
                return trackBar1.Maximum;
            else
                return input;
        }
    }
}

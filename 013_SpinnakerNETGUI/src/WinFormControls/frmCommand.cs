using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Windows.Forms.Design;

namespace SpinnakerNET.GUI.WinFormControls
{
    internal class frmCommand : System.Windows.Forms.Form
    {
        // Status
        public IWindowsFormsEditorService _wfes;
        public bool Cancelled = false;
        public bool CanExecute = false;

        #region Windows UI Controls
        private System.Windows.Forms.Button btnTrack;
        private System.Windows.Forms.LinkLabel lbl_Cancel;
        #endregion

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public frmCommand()
        {
            //
            // Required for Windows Form Designer support
            InitializeComponent();

            // A Form can only be placed inside another control, such as an editor's drop-down,
            // when it is not top-level.
            TopLevel = false;
        }

	private void frmCommand_Load(object sender, System.EventArgs e)
	{
            // Both flags start cleared on each load, so the caller sees a fresh decision.
            CanExecute = false;
            Cancelled = false;
	}
 
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null)
				{
                    components.Dispose();
                }
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
            this.btnTrack = new System.Windows.Forms.Button();
            this.lbl_Cancel = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();

            this.btnTrack.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.btnTrack.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnTrack.Location = new System.Drawing.Point(12, 25);
            this.btnTrack.Name = "btnTrack";
            this.btnTrack.Size = new System.Drawing.Size(126, 20);
            this.btnTrack.TabIndex = 2;
            this.btnTrack.Text = "Execute Command";
            this.btnTrack.Click += new System.EventHandler(this.btnTrack_Click);
            this.lbl_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lbl_Cancel.AutoSize = true;
            this.lbl_Cancel.Location = new System.Drawing.Point(130, 2);
            this.lbl_Cancel.Name = "lbl_Cancel";
            this.lbl_Cancel.Size = new System.Drawing.Size(20, 13);
            this.lbl_Cancel.TabIndex = 8;
            this.lbl_Cancel.TabStop = true;
            this.lbl_Cancel.Text = "[X]";
            this.lbl_Cancel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lbl_Cancel_LinkClicked);
            // 
            // frmCommand
            // 
            this.AcceptButton = this.btnTrack;
            this.ClientSize = new System.Drawing.Size(150, 55);
            this.MinimumSize = new System.Drawing.Size(150, 55);
            this.ControlBox = false;
            this.Controls.Add(this.lbl_Cancel);
            this.Controls.Add(this.btnTrack);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmCommand";
            this.ShowInTaskbar = false;
            this.Closed += new System.EventHandler(this.frmCommand_Closed);
            this.Load += new System.EventHandler(this.frmCommand_Load);
            
            this.ResumeLayout(false);
            this.PerformLayout();
		}


        #region Event Handlers

        private void btnTrack_Click(object sender, System.EventArgs e)
        {
            Cancelled = false;
            // Only this button sets CanExecute. Closing with [X] leaves it false and sets
            // Cancelled.
            CanExecute = true ;
            Close();
        }

        private void frmCommand_Closed(object sender, EventArgs e)
        {
            // _wfes must be assigned before the form closes, or this throws.
            _wfes.CloseDropDown();
        }

        private void lbl_Cancel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Cancelled = true;
            Close();
        }
        #endregion
    }
}

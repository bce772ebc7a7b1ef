using System.ComponentModel;
using System.Windows.Forms;

namespace SpinnakerNET.GUI.WinFormControls
{
    partial class HistogramControlInternal
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_histogramDrawingControl = new OpenTK.GLControl();
            this.m_tabPageControl = new System.Windows.Forms.TabControl();
            this.m_histogramPage = new System.Windows.Forms.TabPage();
            this.m_binningGroupBox = new System.Windows.Forms.GroupBox();
            this.m_binning12Button = new System.Windows.Forms.RadioButton();
            this.m_binning10Button = new System.Windows.Forms.RadioButton();
            this.m_binning8or16Button1 = new System.Windows.Forms.RadioButton();
            this.m_optionsGroupBox = new System.Windows.Forms.GroupBox();
            this.m_AutoScaleCheckBox = new System.Windows.Forms.CheckBox();
            this.m_percentLabel = new System.Windows.Forms.Label();
            this.m_maxPercentUpDown = new System.Windows.Forms.NumericUpDown();
            this.m_greyMaxValue = new System.Windows.Forms.Label();
            this.m_lightnessMaxValue = new System.Windows.Forms.Label();
            this.m_saturationMaxValue = new System.Windows.Forms.Label();
            this.m_hueMaxValue = new System.Windows.Forms.Label();
            this.m_blueMaxValue = new System.Windows.Forms.Label();
            this.m_greenMaxValue = new System.Windows.Forms.Label();
            this.m_redMaxValue = new System.Windows.Forms.Label();
            this.m_greyMinValue = new System.Windows.Forms.Label();
            this.m_lightnessMinValue = new System.Windows.Forms.Label();
            this.m_saturationMinValue = new System.Windows.Forms.Label();
            this.m_hueMinValue = new System.Windows.Forms.Label();
            this.m_blueMinValue = new System.Windows.Forms.Label();
            this.m_greenMinValue = new System.Windows.Forms.Label();
            this.m_redMinValue = new System.Windows.Forms.Label();
            this.m_greyMeanValue = new System.Windows.Forms.Label();
            this.m_lightnessMeanValue = new System.Windows.Forms.Label();
            this.m_saturationMeanValue = new System.Windows.Forms.Label();
            this.m_hueMeanValue = new System.Windows.Forms.Label();
            this.m_blueMeanValue = new System.Windows.Forms.Label();
            this.m_greenMeanValue = new System.Windows.Forms.Label();
            this.m_redMeanValue = new System.Windows.Forms.Label();
            this.m_greyRangeValue = new System.Windows.Forms.Label();
            this.m_lightnessRangeValue = new System.Windows.Forms.Label();
            this.m_saturationRangeValue = new System.Windows.Forms.Label();
            this.m_hueRangeValue = new System.Windows.Forms.Label();
            this.m_blueRangeValue = new System.Windows.Forms.Label();
            this.m_greenRangeValue = new System.Windows.Forms.Label();
            this.m_redRangeValue = new System.Windows.Forms.Label();
            this.m_greyHistogramCheckBox = new System.Windows.Forms.CheckBox();
            this.m_lightnessHistogramCheckBox = new System.Windows.Forms.CheckBox();
            this.m_saturationHistogramCheckBox = new System.Windows.Forms.CheckBox();
            this.m_hueHistogramCheckBox = new System.Windows.Forms.CheckBox();
            this.m_blueHistogramCheckBox = new System.Windows.Forms.CheckBox();
            this.m_greenHistogramCheckBox = new System.Windows.Forms.CheckBox();
            this.m_redHistogramCheckBox = new System.Windows.Forms.CheckBox();
            this.m_label4 = new System.Windows.Forms.Label();
            this.m_maxLabel = new System.Windows.Forms.Label();
            this.m_meanLabel = new System.Windows.Forms.Label();
            this.m_rangeLabel = new System.Windows.Forms.Label();
            this.m_channelLabel = new System.Windows.Forms.Label();
            this.m_rowColPlotPage = new System.Windows.Forms.TabPage();
            this.m_minCheckBox = new System.Windows.Forms.CheckBox();
            this.m_meanCheckBox = new System.Windows.Forms.CheckBox();
            this.m_maxCheckBox = new System.Windows.Forms.CheckBox();
            this.m_functionLabel = new System.Windows.Forms.Label();
            this.m_blueCheckBox = new System.Windows.Forms.CheckBox();
            this.m_greenCheckBox = new System.Windows.Forms.CheckBox();
            this.m_redCheckBox = new System.Windows.Forms.CheckBox();
            this.m_greyCheckBox = new System.Windows.Forms.CheckBox();
            this.m_displayLabel = new System.Windows.Forms.Label();
            this.m_rowRadioButton = new System.Windows.Forms.RadioButton();
            this.m_columnRadioButton = new System.Windows.Forms.RadioButton();
            this.m_plotModeLabel = new System.Windows.Forms.Label();
            this.m_tabPageControl.SuspendLayout();
            this.m_histogramPage.SuspendLayout();
            this.m_binningGroupBox.SuspendLayout();
            this.m_optionsGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_maxPercentUpDown)).BeginInit();
            this.m_rowColPlotPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_histogramDrawingControl
            // 
            this.m_histogramDrawingControl.BackColor = System.Drawing.Color.Black;
            this.m_histogramDrawingControl.Location = new System.Drawing.Point(13, 13);
            this.m_histogramDrawingControl.Name = "m_histogramDrawingControl";
            this.m_histogramDrawingControl.Size = new System.Drawing.Size(607, 262);
            this.m_histogramDrawingControl.TabIndex = 0;
            this.m_histogramDrawingControl.VSync = false;
            this.m_histogramDrawingControl.Load += new System.EventHandler(this.HistogramDrawingControl_Load);
            this.m_histogramDrawingControl.Resize += HistogramDrawingControl_Resize;
            // 
            // m_tabPageControl
            // 
            this.m_tabPageControl.Controls.Add(this.m_histogramPage);
            this.m_tabPageControl.Controls.Add(this.m_rowColPlotPage);
            this.m_tabPageControl.Location = new System.Drawing.Point(13, 281);
            this.m_tabPageControl.Multiline = true;
            this.m_tabPageControl.Name = "m_tabPageControl";
            this.m_tabPageControl.SelectedIndex = 0;
            this.m_tabPageControl.Size = new System.Drawing.Size(607, 205);
            this.m_tabPageControl.TabIndex = 1;
            this.m_tabPageControl.SelectedIndexChanged += new System.EventHandler(this.TabPageControl_SelectedIndexChanged);
            // 
            // m_histogramPage
            // 
            this.m_histogramPage.Controls.Add(this.m_binningGroupBox);
            this.m_histogramPage.Controls.Add(this.m_optionsGroupBox);
            this.m_histogramPage.Controls.Add(this.m_greyMaxValue);
            this.m_histogramPage.Controls.Add(this.m_lightnessMaxValue);
            this.m_histogramPage.Controls.Add(this.m_saturationMaxValue);
            this.m_histogramPage.Controls.Add(this.m_hueMaxValue);
            this.m_histogramPage.Controls.Add(this.m_blueMaxValue);
            this.m_histogramPage.Controls.Add(this.m_greenMaxValue);
            this.m_histogramPage.Controls.Add(this.m_redMaxValue);
            this.m_histogramPage.Controls.Add(this.m_greyMinValue);
            this.m_histogramPage.Controls.Add(this.m_lightnessMinValue);
            this.m_histogramPage.Controls.Add(this.m_saturationMinValue);
            this.m_histogramPage.Controls.Add(this.m_hueMinValue);
            this.m_histogramPage.Controls.Add(this.m_blueMinValue);
            this.m_histogramPage.Controls.Add(this.m_greenMinValue);
            this.m_histogramPage.Controls.Add(this.m_redMinValue);
            this.m_histogramPage.Controls.Add(this.m_greyMeanValue);
            this.m_histogramPage.Controls.Add(this.m_lightnessMeanValue);
            this.m_histogramPage.Controls.Add(this.m_saturationMeanValue);
            this.m_histogramPage.Controls.Add(this.m_hueMeanValue);
            this.m_histogramPage.Controls.Add(this.m_blueMeanValue);
            this.m_histogramPage.Controls.Add(this.m_greenMeanValue);
            this.m_histogramPage.Controls.Add(this.m_redMeanValue);
            this.m_histogramPage.Controls.Add(this.m_greyRangeValue);
            this.m_histogramPage.Controls.Add(this.m_lightnessRangeValue);
            this.m_histogramPage.Controls.Add(this.m_saturationRangeValue);
            this.m_histogramPage.Controls.Add(this.m_hueRangeValue);
            this.m_histogramPage.Controls.Add(this.m_blueRangeValue);
            this.m_histogramPage.Controls.Add(this.m_greenRangeValue);
            this.m_histogramPage.Controls.Add(this.m_redRangeValue);
            this.m_histogramPage.Controls.Add(this.m_greyHistogramCheckBox);
            this.m_histogramPage.Controls.Add(this.m_lightnessHistogramCheckBox);
            this.m_histogramPage.Controls.Add(this.m_saturationHistogramCheckBox);
            this.m_histogramPage.Controls.Add(this.m_hueHistogramCheckBox);
            this.m_histogramPage.Controls.Add(this.m_blueHistogramCheckBox);
            this.m_histogramPage.Controls.Add(this.m_greenHistogramCheckBox);
            this.m_histogramPage.Controls.Add(this.m_redHistogramCheckBox);
            this.m_histogramPage.Controls.Add(this.m_label4);
            this.m_histogramPage.Controls.Add(this.m_maxLabel);
            this.m_histogramPage.Controls.Add(this.m_meanLabel);
            this.m_histogramPage.Controls.Add(this.m_rangeLabel);
            this.m_histogramPage.Controls.Add(this.m_channelLabel);
            this.m_histogramPage.Location = new System.Drawing.Point(4, 22);
            this.m_histogramPage.Name = "m_histogramPage";
            this.m_histogramPage.Padding = new System.Windows.Forms.Padding(3);
            this.m_histogramPage.Size = new System.Drawing.Size(599, 179);
            this.m_histogramPage.TabIndex = 0;
            this.m_histogramPage.Text = "Histogram";
            this.m_histogramPage.UseVisualStyleBackColor = true;
            // 
            // m_binningGroupBox
            // 
            this.m_binningGroupBox.Controls.Add(this.m_binning12Button);
            this.m_binningGroupBox.Controls.Add(this.m_binning10Button);
            this.m_binningGroupBox.Controls.Add(this.m_binning8or16Button1);
            this.m_binningGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_binningGroupBox.Location = new System.Drawing.Point(451, 7);
            this.m_binningGroupBox.Name = "m_binningGroupBox";
            this.m_binningGroupBox.Size = new System.Drawing.Size(142, 79);
            this.m_binningGroupBox.TabIndex = 8;
            this.m_binningGroupBox.TabStop = false;
            this.m_binningGroupBox.Text = "Binning";
            this.m_binningGroupBox.Visible = false;
            // 
            // m_binning12Button
            // 
            this.m_binning12Button.AutoSize = true;
            this.m_binning12Button.Enabled = false;
            this.m_binning12Button.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_binning12Button.Location = new System.Drawing.Point(16, 57);
            this.m_binning12Button.Name = "m_binning12Button";
            this.m_binning12Button.Size = new System.Drawing.Size(51, 17);
            this.m_binning12Button.TabIndex = 0;
            this.m_binning12Button.Text = "12 bit";
            this.m_binning12Button.UseVisualStyleBackColor = true;
            // 
            // m_binning10Button
            // 
            this.m_binning10Button.AutoSize = true;
            this.m_binning10Button.Enabled = false;
            this.m_binning10Button.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_binning10Button.Location = new System.Drawing.Point(16, 38);
            this.m_binning10Button.Name = "m_binning10Button";
            this.m_binning10Button.Size = new System.Drawing.Size(51, 17);
            this.m_binning10Button.TabIndex = 0;
            this.m_binning10Button.Text = "10 bit";
            this.m_binning10Button.UseVisualStyleBackColor = true;
            // 
            // m_binning8or16Button1
            // 
            this.m_binning8or16Button1.AutoSize = true;
            this.m_binning8or16Button1.Checked = true;
            this.m_binning8or16Button1.Enabled = false;
            this.m_binning8or16Button1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_binning8or16Button1.Location = new System.Drawing.Point(16, 19);
            this.m_binning8or16Button1.Name = "m_binning8or16Button1";
            this.m_binning8or16Button1.Size = new System.Drawing.Size(68, 17);
            this.m_binning8or16Button1.TabIndex = 0;
            this.m_binning8or16Button1.TabStop = true;
            this.m_binning8or16Button1.Text = "8 / 16 bit";
            this.m_binning8or16Button1.UseVisualStyleBackColor = true;
            // 
            // m_optionsGroupBox
            // 
            this.m_optionsGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_optionsGroupBox.Controls.Add(this.m_AutoScaleCheckBox);
            this.m_optionsGroupBox.Controls.Add(this.m_percentLabel);
            this.m_optionsGroupBox.Controls.Add(this.m_maxPercentUpDown);
            this.m_optionsGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_optionsGroupBox.Location = new System.Drawing.Point(451, 92);
            this.m_optionsGroupBox.Name = "m_optionsGroupBox";
            this.m_optionsGroupBox.Size = new System.Drawing.Size(142, 81);
            this.m_optionsGroupBox.TabIndex = 7;
            this.m_optionsGroupBox.TabStop = false;
            this.m_optionsGroupBox.Text = "Options";
            // 
            // m_AutoScaleCheckBox
            // 
            this.m_AutoScaleCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_AutoScaleCheckBox.AutoSize = true;
            this.m_AutoScaleCheckBox.Checked = true;
            this.m_AutoScaleCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_AutoScaleCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_AutoScaleCheckBox.Location = new System.Drawing.Point(9, 47);
            this.m_AutoScaleCheckBox.Name = "m_AutoScaleCheckBox";
            this.m_AutoScaleCheckBox.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.m_AutoScaleCheckBox.Size = new System.Drawing.Size(92, 20);
            this.m_AutoScaleCheckBox.TabIndex = 2;
            this.m_AutoScaleCheckBox.Text = "Auto Scale";
            this.m_AutoScaleCheckBox.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.m_AutoScaleCheckBox.UseVisualStyleBackColor = true;
            this.m_AutoScaleCheckBox.Click += new System.EventHandler(this.m_AutoScaleCheckBox_Click);
            // 
            // m_percentLabel
            // 
            this.m_percentLabel.AutoSize = true;
            this.m_percentLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_percentLabel.Location = new System.Drawing.Point(6, 21);
            this.m_percentLabel.Name = "m_percentLabel";
            this.m_percentLabel.Size = new System.Drawing.Size(82, 16);
            this.m_percentLabel.TabIndex = 1;
            this.m_percentLabel.Text = "Max Percent";
            // 
            // m_maxPercentUpDown
            // 
            this.m_maxPercentUpDown.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_maxPercentUpDown.Location = new System.Drawing.Point(92, 19);
            this.m_maxPercentUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_maxPercentUpDown.Name = "m_maxPercentUpDown";
            this.m_maxPercentUpDown.Size = new System.Drawing.Size(44, 22);
            this.m_maxPercentUpDown.TabIndex = 0;
            this.m_maxPercentUpDown.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.m_maxPercentUpDown.ValueChanged += new System.EventHandler(this.MaxPercentUpDown_ValueChanged);
            // 
            // m_greyMaxValue
            // 
            this.m_greyMaxValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.m_greyMaxValue.Location = new System.Drawing.Point(354, 25);
            this.m_greyMaxValue.Name = "m_greyMaxValue";
            this.m_greyMaxValue.Size = new System.Drawing.Size(91, 13);
            this.m_greyMaxValue.TabIndex = 4;
            this.m_greyMaxValue.Text = "Max";
            this.m_greyMaxValue.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_lightnessMaxValue
            // 
            this.m_lightnessMaxValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.m_lightnessMaxValue.Location = new System.Drawing.Point(354, 161);
            this.m_lightnessMaxValue.Name = "m_lightnessMaxValue";
            this.m_lightnessMaxValue.Size = new System.Drawing.Size(91, 13);
            this.m_lightnessMaxValue.TabIndex = 4;
            this.m_lightnessMaxValue.Text = "Max";
            this.m_lightnessMaxValue.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_saturationMaxValue
            // 
            this.m_saturationMaxValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.m_saturationMaxValue.Location = new System.Drawing.Point(354, 138);
            this.m_saturationMaxValue.Name = "m_saturationMaxValue";
            this.m_saturationMaxValue.Size = new System.Drawing.Size(91, 13);
            this.m_saturationMaxValue.TabIndex = 4;
            this.m_saturationMaxValue.Text = "Max";
            this.m_saturationMaxValue.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_hueMaxValue
            // 
            this.m_hueMaxValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.m_hueMaxValue.Location = new System.Drawing.Point(354, 115);
            this.m_hueMaxValue.Name = "m_hueMaxValue";
            this.m_hueMaxValue.Size = new System.Drawing.Size(91, 13);
            this.m_hueMaxValue.TabIndex = 4;
            this.m_hueMaxValue.Text = "Max";
            this.m_hueMaxValue.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_blueMaxValue
            // 
            this.m_blueMaxValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.m_blueMaxValue.Location = new System.Drawing.Point(354, 92);
            this.m_blueMaxValue.Name = "m_blueMaxValue";
            this.m_blueMaxValue.Size = new System.Drawing.Size(91, 13);
            this.m_blueMaxValue.TabIndex = 4;
            this.m_blueMaxValue.Text = "Max";
            this.m_blueMaxValue.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_greenMaxValue
            // 
            this.m_greenMaxValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.m_greenMaxValue.Location = new System.Drawing.Point(354, 69);
            this.m_greenMaxValue.Name = "m_greenMaxValue";
            this.m_greenMaxValue.Size = new System.Drawing.Size(91, 13);
            this.m_greenMaxValue.TabIndex = 4;
            this.m_greenMaxValue.Text = "Max";
            this.m_greenMaxValue.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_redMaxValue
            // 
            this.m_redMaxValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.m_redMaxValue.Location = new System.Drawing.Point(354, 46);
            this.m_redMaxValue.Name = "m_redMaxValue";
            this.m_redMaxValue.Size = new System.Drawing.Size(91, 13);
            this.m_redMaxValue.TabIndex = 4;
            this.m_redMaxValue.Text = "Max";
            this.m_redMaxValue.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_greyMinValue
            // 
            this.m_greyMinValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.m_greyMinValue.Location = new System.Drawing.Point(269, 25);
            this.m_greyMinValue.Name = "m_greyMinValue";
            this.m_greyMinValue.Size = new System.Drawing.Size(74, 13);
            this.m_greyMinValue.TabIndex = 5;
            this.m_greyMinValue.Text = "Min";
            this.m_greyMinValue.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_lightnessMinValue
            // 
            this.m_lightnessMinValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.m_lightnessMinValue.Location = new System.Drawing.Point(269, 161);
            this.m_lightnessMinValue.Name = "m_lightnessMinValue";
            this.m_lightnessMinValue.Size = new System.Drawing.Size(74, 13);
            this.m_lightnessMinValue.TabIndex = 5;
            this.m_lightnessMinValue.Text = "Min";
            this.m_lightnessMinValue.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_saturationMinValue
            // 
            this.m_saturationMinValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.m_saturationMinValue.Location = new System.Drawing.Point(269, 138);
            this.m_saturationMinValue.Name = "m_saturationMinValue";
            this.m_saturationMinValue.Size = new System.Drawing.Size(74, 13);
            this.m_saturationMinValue.TabIndex = 5;
            this.m_saturationMinValue.Text = "Min";
            this.m_saturationMinValue.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_hueMinValue
            // 
            this.m_hueMinValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.m_hueMinValue.Location = new System.Drawing.Point(269, 115);
            this.m_hueMinValue.Name = "m_hueMinValue";
            this.m_hueMinValue.Size = new System.Drawing.Size(74, 13);
            this.m_hueMinValue.TabIndex = 5;
            this.m_hueMinValue.Text = "Min";
            this.m_hueMinValue.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_blueMinValue
            // 
            this.m_blueMinValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.m_blueMinValue.Location = new System.Drawing.Point(269, 92);
            this.m_blueMinValue.Name = "m_blueMinValue";
            this.m_blueMinValue.Size = new System.Drawing.Size(74, 13);
            this.m_blueMinValue.TabIndex = 5;
            this.m_blueMinValue.Text = "Min";
            this.m_blueMinValue.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_greenMinValue
            // 
            this.m_greenMinValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.m_greenMinValue.Location = new System.Drawing.Point(269, 69);
            this.m_greenMinValue.Name = "m_greenMinValue";
            this.m_greenMinValue.Size = new System.Drawing.Size(74, 13);
            this.m_greenMinValue.TabIndex = 5;
            this.m_greenMinValue.Text = "Min";
            this.m_greenMinValue.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_redMinValue
            // 
            this.m_redMinValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.m_redMinValue.Location = new System.Drawing.Point(269, 46);
            this.m_redMinValue.Name = "m_redMinValue";
            this.m_redMinValue.Size = new System.Drawing.Size(74, 13);
            this.m_redMinValue.TabIndex = 5;
            this.m_redMinValue.Text = "Min";
            this.m_redMinValue.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_greyMeanValue
            // 
            this.m_greyMeanValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.m_greyMeanValue.Location = new System.Drawing.Point(182, 25);
            this.m_greyMeanValue.Name = "m_greyMeanValue";
            this.m_greyMeanValue.Size = new System.Drawing.Size(59, 13);
            this.m_greyMeanValue.TabIndex = 6;
            this.m_greyMeanValue.Text = "Mean";
            this.m_greyMeanValue.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_lightnessMeanValue
            // 
            this.m_lightnessMeanValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.m_lightnessMeanValue.Location = new System.Drawing.Point(182, 161);
            this.m_lightnessMeanValue.Name = "m_lightnessMeanValue";
            this.m_lightnessMeanValue.Size = new System.Drawing.Size(59, 13);
            this.m_lightnessMeanValue.TabIndex = 6;
            this.m_lightnessMeanValue.Text = "Mean";
            this.m_lightnessMeanValue.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_saturationMeanValue
            // 
            this.m_saturationMeanValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.m_saturationMeanValue.Location = new System.Drawing.Point(182, 138);
            this.m_saturationMeanValue.Name = "m_saturationMeanValue";
            this.m_saturationMeanValue.Size = new System.Drawing.Size(59, 13);
            this.m_saturationMeanValue.TabIndex = 6;
            this.m_saturationMeanValue.Text = "Mean";
            this.m_saturationMeanValue.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_hueMeanValue
            // 
            this.m_hueMeanValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.m_hueMeanValue.Location = new System.Drawing.Point(182, 115);
            this.m_hueMeanValue.Name = "m_hueMeanValue";
            this.m_hueMeanValue.Size = new System.Drawing.Size(59, 13);
            this.m_hueMeanValue.TabIndex = 6;
            this.m_hueMeanValue.Text = "Mean";
            this.m_hueMeanValue.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_blueMeanValue
            // 
            this.m_blueMeanValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.m_blueMeanValue.Location = new System.Drawing.Point(182, 92);
            this.m_blueMeanValue.Name = "m_blueMeanValue";
            this.m_blueMeanValue.Size = new System.Drawing.Size(59, 13);
            this.m_blueMeanValue.TabIndex = 6;
            this.m_blueMeanValue.Text = "Mean";
            this.m_blueMeanValue.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_greenMeanValue
            // 
            this.m_greenMeanValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.m_greenMeanValue.Location = new System.Drawing.Point(182, 69);
            this.m_greenMeanValue.Name = "m_greenMeanValue";
            this.m_greenMeanValue.Size = new System.Drawing.Size(59, 13);
            this.m_greenMeanValue.TabIndex = 6;
            this.m_greenMeanValue.Text = "Mean";
            this.m_greenMeanValue.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_redMeanValue
            // 
            this.m_redMeanValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.m_redMeanValue.Location = new System.Drawing.Point(182, 47);
            this.m_redMeanValue.Name = "m_redMeanValue";
            this.m_redMeanValue.Size = new System.Drawing.Size(59, 13);
            this.m_redMeanValue.TabIndex = 6;
            this.m_redMeanValue.Text = "Mean";
            this.m_redMeanValue.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_greyRangeValue
            // 
            this.m_greyRangeValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.m_greyRangeValue.Location = new System.Drawing.Point(74, 26);
            this.m_greyRangeValue.Name = "m_greyRangeValue";
            this.m_greyRangeValue.Size = new System.Drawing.Size(89, 13);
            this.m_greyRangeValue.TabIndex = 3;
            this.m_greyRangeValue.Text = "Range";
            this.m_greyRangeValue.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_lightnessRangeValue
            // 
            this.m_lightnessRangeValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.m_lightnessRangeValue.Location = new System.Drawing.Point(74, 162);
            this.m_lightnessRangeValue.Name = "m_lightnessRangeValue";
            this.m_lightnessRangeValue.Size = new System.Drawing.Size(89, 13);
            this.m_lightnessRangeValue.TabIndex = 3;
            this.m_lightnessRangeValue.Text = "Range";
            this.m_lightnessRangeValue.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_saturationRangeValue
            // 
            this.m_saturationRangeValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.m_saturationRangeValue.Location = new System.Drawing.Point(74, 139);
            this.m_saturationRangeValue.Name = "m_saturationRangeValue";
            this.m_saturationRangeValue.Size = new System.Drawing.Size(89, 13);
            this.m_saturationRangeValue.TabIndex = 3;
            this.m_saturationRangeValue.Text = "Range";
            this.m_saturationRangeValue.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_hueRangeValue
            // 
            this.m_hueRangeValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.m_hueRangeValue.Location = new System.Drawing.Point(74, 116);
            this.m_hueRangeValue.Name = "m_hueRangeValue";
            this.m_hueRangeValue.Size = new System.Drawing.Size(89, 13);
            this.m_hueRangeValue.TabIndex = 3;
            this.m_hueRangeValue.Text = "Range";
            this.m_hueRangeValue.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_blueRangeValue
            // 
            this.m_blueRangeValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.m_blueRangeValue.Location = new System.Drawing.Point(74, 93);
            this.m_blueRangeValue.Name = "m_blueRangeValue";
            this.m_blueRangeValue.Size = new System.Drawing.Size(89, 13);
            this.m_blueRangeValue.TabIndex = 3;
            this.m_blueRangeValue.Text = "Range";
            this.m_blueRangeValue.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_greenRangeValue
            // 
            this.m_greenRangeValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.m_greenRangeValue.Location = new System.Drawing.Point(74, 70);
            this.m_greenRangeValue.Name = "m_greenRangeValue";
            this.m_greenRangeValue.Size = new System.Drawing.Size(89, 13);
            this.m_greenRangeValue.TabIndex = 3;
            this.m_greenRangeValue.Text = "Range";
            this.m_greenRangeValue.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_redRangeValue
            // 
            this.m_redRangeValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.m_redRangeValue.Location = new System.Drawing.Point(74, 47);
            this.m_redRangeValue.Name = "m_redRangeValue";
            this.m_redRangeValue.Size = new System.Drawing.Size(89, 13);
            this.m_redRangeValue.TabIndex = 3;
            this.m_redRangeValue.Text = "Range";
            this.m_redRangeValue.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_greyHistogramCheckBox
            // 
            this.m_greyHistogramCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.m_greyHistogramCheckBox.AutoSize = true;
            this.m_greyHistogramCheckBox.Location = new System.Drawing.Point(3, 25);
            this.m_greyHistogramCheckBox.Name = "m_greyHistogramCheckBox";
            this.m_greyHistogramCheckBox.Size = new System.Drawing.Size(48, 17);
            this.m_greyHistogramCheckBox.TabIndex = 2;
            this.m_greyHistogramCheckBox.Text = "Grey";
            this.m_greyHistogramCheckBox.UseVisualStyleBackColor = true;
            // 
            // m_lightnessHistogramCheckBox
            // 
            this.m_lightnessHistogramCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.m_lightnessHistogramCheckBox.AutoSize = true;
            this.m_lightnessHistogramCheckBox.Location = new System.Drawing.Point(3, 161);
            this.m_lightnessHistogramCheckBox.Name = "m_lightnessHistogramCheckBox";
            this.m_lightnessHistogramCheckBox.Size = new System.Drawing.Size(71, 17);
            this.m_lightnessHistogramCheckBox.TabIndex = 2;
            this.m_lightnessHistogramCheckBox.Text = "Lightness";
            this.m_lightnessHistogramCheckBox.UseVisualStyleBackColor = true;
            // 
            // m_saturationHistogramCheckBox
            // 
            this.m_saturationHistogramCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.m_saturationHistogramCheckBox.AutoSize = true;
            this.m_saturationHistogramCheckBox.Location = new System.Drawing.Point(3, 138);
            this.m_saturationHistogramCheckBox.Name = "m_saturationHistogramCheckBox";
            this.m_saturationHistogramCheckBox.Size = new System.Drawing.Size(74, 17);
            this.m_saturationHistogramCheckBox.TabIndex = 2;
            this.m_saturationHistogramCheckBox.Text = "Saturation";
            this.m_saturationHistogramCheckBox.UseVisualStyleBackColor = true;
            // 
            // m_hueHistogramCheckBox
            // 
            this.m_hueHistogramCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.m_hueHistogramCheckBox.AutoSize = true;
            this.m_hueHistogramCheckBox.Location = new System.Drawing.Point(3, 115);
            this.m_hueHistogramCheckBox.Name = "m_hueHistogramCheckBox";
            this.m_hueHistogramCheckBox.Size = new System.Drawing.Size(46, 17);
            this.m_hueHistogramCheckBox.TabIndex = 2;
            this.m_hueHistogramCheckBox.Text = "Hue";
            this.m_hueHistogramCheckBox.UseVisualStyleBackColor = true;
            // 
            // m_blueHistogramCheckBox
            // 
            this.m_blueHistogramCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.m_blueHistogramCheckBox.AutoSize = true;
            this.m_blueHistogramCheckBox.Location = new System.Drawing.Point(3, 92);
            this.m_blueHistogramCheckBox.Name = "m_blueHistogramCheckBox";
            this.m_blueHistogramCheckBox.Size = new System.Drawing.Size(47, 17);
            this.m_blueHistogramCheckBox.TabIndex = 2;
            this.m_blueHistogramCheckBox.Text = "Blue";
            this.m_blueHistogramCheckBox.UseVisualStyleBackColor = true;
            // 
            // m_greenHistogramCheckBox
            // 
            this.m_greenHistogramCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.m_greenHistogramCheckBox.AutoSize = true;
            this.m_greenHistogramCheckBox.Location = new System.Drawing.Point(3, 69);
            this.m_greenHistogramCheckBox.Name = "m_greenHistogramCheckBox";
            this.m_greenHistogramCheckBox.Size = new System.Drawing.Size(55, 17);
            this.m_greenHistogramCheckBox.TabIndex = 2;
            this.m_greenHistogramCheckBox.Text = "Green";
            this.m_greenHistogramCheckBox.UseVisualStyleBackColor = true;
            // 
            // m_redHistogramCheckBox
            // 
            this.m_redHistogramCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.m_redHistogramCheckBox.AutoSize = true;
            this.m_redHistogramCheckBox.Location = new System.Drawing.Point(3, 46);
            this.m_redHistogramCheckBox.Name = "m_redHistogramCheckBox";
            this.m_redHistogramCheckBox.Size = new System.Drawing.Size(46, 17);
            this.m_redHistogramCheckBox.TabIndex = 2;
            this.m_redHistogramCheckBox.Text = "Red";
            this.m_redHistogramCheckBox.UseVisualStyleBackColor = true;
            // 
            // m_label4
            // 
            this.m_label4.AutoSize = true;
            this.m_label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_label4.Location = new System.Drawing.Point(279, 7);
            this.m_label4.Name = "m_label4";
            this.m_label4.Size = new System.Drawing.Size(55, 13);
            this.m_label4.TabIndex = 0;
            this.m_label4.Text = "Minimum";
            // 
            // m_maxLabel
            // 
            this.m_maxLabel.AutoSize = true;
            this.m_maxLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_maxLabel.Location = new System.Drawing.Point(371, 7);
            this.m_maxLabel.Name = "m_maxLabel";
            this.m_maxLabel.Size = new System.Drawing.Size(58, 13);
            this.m_maxLabel.TabIndex = 0;
            this.m_maxLabel.Text = "Maximum";
            // 
            // m_meanLabel
            // 
            this.m_meanLabel.AutoSize = true;
            this.m_meanLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_meanLabel.Location = new System.Drawing.Point(192, 7);
            this.m_meanLabel.Name = "m_meanLabel";
            this.m_meanLabel.Size = new System.Drawing.Size(38, 13);
            this.m_meanLabel.TabIndex = 0;
            this.m_meanLabel.Text = "Mean";
            // 
            // m_rangeLabel
            // 
            this.m_rangeLabel.AutoSize = true;
            this.m_rangeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_rangeLabel.Location = new System.Drawing.Point(98, 7);
            this.m_rangeLabel.Name = "m_rangeLabel";
            this.m_rangeLabel.Size = new System.Drawing.Size(44, 13);
            this.m_rangeLabel.TabIndex = 0;
            this.m_rangeLabel.Text = "Range";
            // 
            // m_channelLabel
            // 
            this.m_channelLabel.AutoSize = true;
            this.m_channelLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_channelLabel.Location = new System.Drawing.Point(7, 7);
            this.m_channelLabel.Name = "m_channelLabel";
            this.m_channelLabel.Size = new System.Drawing.Size(53, 13);
            this.m_channelLabel.TabIndex = 0;
            this.m_channelLabel.Text = "Channel";
            // 
            // m_rowColPlotPage
            // 
            this.m_rowColPlotPage.Controls.Add(this.m_minCheckBox);
            this.m_rowColPlotPage.Controls.Add(this.m_meanCheckBox);
            this.m_rowColPlotPage.Controls.Add(this.m_maxCheckBox);
            this.m_rowColPlotPage.Controls.Add(this.m_functionLabel);
            this.m_rowColPlotPage.Controls.Add(this.m_blueCheckBox);
            this.m_rowColPlotPage.Controls.Add(this.m_greenCheckBox);
            this.m_rowColPlotPage.Controls.Add(this.m_redCheckBox);
            this.m_rowColPlotPage.Controls.Add(this.m_greyCheckBox);
            this.m_rowColPlotPage.Controls.Add(this.m_displayLabel);
            this.m_rowColPlotPage.Controls.Add(this.m_rowRadioButton);
            this.m_rowColPlotPage.Controls.Add(this.m_columnRadioButton);
            this.m_rowColPlotPage.Controls.Add(this.m_plotModeLabel);
            this.m_rowColPlotPage.Location = new System.Drawing.Point(4, 22);
            this.m_rowColPlotPage.Name = "m_rowColPlotPage";
            this.m_rowColPlotPage.Padding = new System.Windows.Forms.Padding(3);
            this.m_rowColPlotPage.Size = new System.Drawing.Size(599, 179);
            this.m_rowColPlotPage.TabIndex = 1;
            this.m_rowColPlotPage.Text = "Row / Column Plot";
            this.m_rowColPlotPage.UseVisualStyleBackColor = true;
            // 
            // m_minCheckBox
            // 
            this.m_minCheckBox.AutoSize = true;
            this.m_minCheckBox.Checked = true;
            this.m_minCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_minCheckBox.Location = new System.Drawing.Point(191, 71);
            this.m_minCheckBox.Name = "m_minCheckBox";
            this.m_minCheckBox.Size = new System.Drawing.Size(67, 17);
            this.m_minCheckBox.TabIndex = 6;
            this.m_minCheckBox.Text = "Minimum";
            this.m_minCheckBox.UseVisualStyleBackColor = true;
            // 
            // m_meanCheckBox
            // 
            this.m_meanCheckBox.AutoSize = true;
            this.m_meanCheckBox.Checked = true;
            this.m_meanCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_meanCheckBox.Location = new System.Drawing.Point(191, 47);
            this.m_meanCheckBox.Name = "m_meanCheckBox";
            this.m_meanCheckBox.Size = new System.Drawing.Size(53, 17);
            this.m_meanCheckBox.TabIndex = 6;
            this.m_meanCheckBox.Text = "Mean";
            this.m_meanCheckBox.UseVisualStyleBackColor = true;
            // 
            // m_maxCheckBox
            // 
            this.m_maxCheckBox.AutoSize = true;
            this.m_maxCheckBox.Checked = true;
            this.m_maxCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_maxCheckBox.Location = new System.Drawing.Point(191, 24);
            this.m_maxCheckBox.Name = "m_maxCheckBox";
            this.m_maxCheckBox.Size = new System.Drawing.Size(70, 17);
            this.m_maxCheckBox.TabIndex = 6;
            this.m_maxCheckBox.Text = "Maximum";
            this.m_maxCheckBox.UseVisualStyleBackColor = true;
            // 
            // m_functionLabel
            // 
            this.m_functionLabel.AutoSize = true;
            this.m_functionLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_functionLabel.Location = new System.Drawing.Point(188, 7);
            this.m_functionLabel.Name = "m_functionLabel";
            this.m_functionLabel.Size = new System.Drawing.Size(56, 13);
            this.m_functionLabel.TabIndex = 5;
            this.m_functionLabel.Text = "Function";
            // 
            // m_blueCheckBox
            // 
            this.m_blueCheckBox.AutoSize = true;
            this.m_blueCheckBox.Location = new System.Drawing.Point(102, 94);
            this.m_blueCheckBox.Name = "m_blueCheckBox";
            this.m_blueCheckBox.Size = new System.Drawing.Size(47, 17);
            this.m_blueCheckBox.TabIndex = 4;
            this.m_blueCheckBox.Text = "Blue";
            this.m_blueCheckBox.UseVisualStyleBackColor = true;
            // 
            // m_greenCheckBox
            // 
            this.m_greenCheckBox.AutoSize = true;
            this.m_greenCheckBox.Location = new System.Drawing.Point(102, 71);
            this.m_greenCheckBox.Name = "m_greenCheckBox";
            this.m_greenCheckBox.Size = new System.Drawing.Size(55, 17);
            this.m_greenCheckBox.TabIndex = 4;
            this.m_greenCheckBox.Text = "Green";
            this.m_greenCheckBox.UseVisualStyleBackColor = true;
            // 
            // m_redCheckBox
            // 
            this.m_redCheckBox.AutoSize = true;
            this.m_redCheckBox.Location = new System.Drawing.Point(102, 48);
            this.m_redCheckBox.Name = "m_redCheckBox";
            this.m_redCheckBox.Size = new System.Drawing.Size(46, 17);
            this.m_redCheckBox.TabIndex = 4;
            this.m_redCheckBox.Text = "Red";
            this.m_redCheckBox.UseVisualStyleBackColor = true;
            // 
            // m_greyCheckBox
            // 
            this.m_greyCheckBox.AutoSize = true;
            this.m_greyCheckBox.Location = new System.Drawing.Point(102, 24);
            this.m_greyCheckBox.Name = "m_greyCheckBox";
            this.m_greyCheckBox.Size = new System.Drawing.Size(48, 17);
            this.m_greyCheckBox.TabIndex = 4;
            this.m_greyCheckBox.Text = "Grey";
            this.m_greyCheckBox.UseVisualStyleBackColor = true;
            // 
            // m_displayLabel
            // 
            this.m_displayLabel.AutoSize = true;
            this.m_displayLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_displayLabel.Location = new System.Drawing.Point(99, 7);
            this.m_displayLabel.Name = "m_displayLabel";
            this.m_displayLabel.Size = new System.Drawing.Size(48, 13);
            this.m_displayLabel.TabIndex = 3;
            this.m_displayLabel.Text = "Display";
            // 
            // m_rowRadioButton
            // 
            this.m_rowRadioButton.AutoSize = true;
            this.m_rowRadioButton.Location = new System.Drawing.Point(7, 47);
            this.m_rowRadioButton.Name = "m_rowRadioButton";
            this.m_rowRadioButton.Size = new System.Drawing.Size(47, 17);
            this.m_rowRadioButton.TabIndex = 2;
            this.m_rowRadioButton.Text = "Row";
            this.m_rowRadioButton.UseVisualStyleBackColor = true;
            this.m_rowRadioButton.Click += new System.EventHandler(this.RowRadioButton_Click);
            // 
            // m_columnRadioButton
            // 
            this.m_columnRadioButton.AutoSize = true;
            this.m_columnRadioButton.Checked = true;
            this.m_columnRadioButton.Location = new System.Drawing.Point(7, 24);
            this.m_columnRadioButton.Name = "m_columnRadioButton";
            this.m_columnRadioButton.Size = new System.Drawing.Size(60, 17);
            this.m_columnRadioButton.TabIndex = 1;
            this.m_columnRadioButton.TabStop = true;
            this.m_columnRadioButton.Text = "Column";
            this.m_columnRadioButton.UseVisualStyleBackColor = true;
            this.m_columnRadioButton.Click += new System.EventHandler(this.ColumnRadioButton_Click);
            // 
            // m_plotModeLabel
            // 
            this.m_plotModeLabel.AutoSize = true;
            this.m_plotModeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_plotModeLabel.Location = new System.Drawing.Point(7, 7);
            this.m_plotModeLabel.Name = "m_plotModeLabel";
            this.m_plotModeLabel.Size = new System.Drawing.Size(64, 13);
            this.m_plotModeLabel.TabIndex = 0;
            this.m_plotModeLabel.Text = "Plot Mode";
            // 
            // HistogramControlInternal
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_tabPageControl);
            this.Controls.Add(this.m_histogramDrawingControl);
            this.MinimumSize = new System.Drawing.Size(640, 250);
            this.Name = "HistogramControlInternal";
            this.Size = new System.Drawing.Size(640, 488);
            this.m_tabPageControl.ResumeLayout(false);
            this.m_histogramPage.ResumeLayout(false);
            this.m_histogramPage.PerformLayout();
            this.m_binningGroupBox.ResumeLayout(false);
            this.m_binningGroupBox.PerformLayout();
            this.m_optionsGroupBox.ResumeLayout(false);
            this.m_optionsGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_maxPercentUpDown)).EndInit();
            this.m_rowColPlotPage.ResumeLayout(false);
            this.m_rowColPlotPage.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        private OpenTK.GLControl m_histogramDrawingControl;
        private TabControl m_tabPageControl;
        private TabPage m_histogramPage;
        private TabPage m_rowColPlotPage;
        private RadioButton m_rowRadioButton;
        private RadioButton m_columnRadioButton;
        private Label m_plotModeLabel;
        private Label m_displayLabel;
        private CheckBox m_blueCheckBox;
        private CheckBox m_greenCheckBox;
        private CheckBox m_redCheckBox;
        private CheckBox m_greyCheckBox;
        private CheckBox m_minCheckBox;
        private CheckBox m_meanCheckBox;
        private CheckBox m_maxCheckBox;
        private Label m_functionLabel;
        private Label m_channelLabel;
        private Label m_label4;
        private Label m_maxLabel;
        private Label m_meanLabel;
        private Label m_rangeLabel;
        private Label m_redMaxValue;
        private Label m_redMinValue;
        private Label m_redMeanValue;
        private Label m_redRangeValue;
        private CheckBox m_redHistogramCheckBox;
        private GroupBox m_optionsGroupBox;
        private Label m_percentLabel;
        private NumericUpDown m_maxPercentUpDown;
        private CheckBox m_AutoScaleCheckBox;
        private Label m_greyMaxValue;
        private Label m_lightnessMaxValue;
        private Label m_saturationMaxValue;
        private Label m_hueMaxValue;
        private Label m_blueMaxValue;
        private Label m_greenMaxValue;
        private Label m_greyMinValue;
        private Label m_lightnessMinValue;
        private Label m_saturationMinValue;
        private Label m_hueMinValue;
        private Label m_blueMinValue;
        private Label m_greenMinValue;
        private Label m_greyMeanValue;
        private Label m_lightnessMeanValue;
        private Label m_saturationMeanValue;
        private Label m_hueMeanValue;
        private Label m_blueMeanValue;
        private Label m_greenMeanValue;
        private Label m_greyRangeValue;
        private Label m_lightnessRangeValue;
        private Label m_saturationRangeValue;
        private Label m_hueRangeValue;
        private Label m_blueRangeValue;
        private Label m_greenRangeValue;
        private CheckBox m_greyHistogramCheckBox;
        private CheckBox m_lightnessHistogramCheckBox;
        private CheckBox m_saturationHistogramCheckBox;
        private CheckBox m_hueHistogramCheckBox;
        private CheckBox m_blueHistogramCheckBox;
        private CheckBox m_greenHistogramCheckBox;
        private GroupBox m_binningGroupBox;
        private RadioButton m_binning12Button;
        private RadioButton m_binning10Button;
        private RadioButton m_binning8or16Button1;
    }
}

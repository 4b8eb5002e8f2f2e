using ObjectRepository.Packages.RecordingSettings;

namespace Ixdalin.Vms.Config
{
    partial class ProfileControl
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private static readonly object[] SupportedGopStructures =
        {
            GopStructureEnum.IPOnly,
            GopStructureEnum.IP,
            GopStructureEnum.IBP
        };

        /// <summary> 
        /// Alle verwendeten Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProfileControl));
            this.xfm4SettingGroup = new System.Windows.Forms.GroupBox();
            this.h264Cabac = new System.Windows.Forms.CheckBox();
            this.h264Deblocking = new System.Windows.Forms.CheckBox();
            this.label9 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.groupIframeQuality = new Infragistics.Win.Misc.UltraGroupBox();
            this.frameQualityPframeTrackbar = new System.Windows.Forms.TrackBar();
            this.frameQualityPframeNumeric = new System.Windows.Forms.NumericUpDown();
            this.frameQualityPframeAutomatic = new System.Windows.Forms.CheckBox();
            this.label6 = new System.Windows.Forms.Label();
            this.frameQualityIframeTrackbar = new System.Windows.Forms.TrackBar();
            this.frameQualityIframeNumeric = new System.Windows.Forms.NumericUpDown();
            this.frameQualityIframeAutomatic = new System.Windows.Forms.CheckBox();
            this.label5 = new System.Windows.Forms.Label();
            this.groupIframeDistance = new Infragistics.Win.Misc.UltraGroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this.iframeDistanceNumeric = new System.Windows.Forms.NumericUpDown();
            this.iframeDistanceTrackbar = new System.Windows.Forms.TrackBar();
            this.bitRateGroupBox = new Infragistics.Win.Misc.UltraGroupBox();
            this.label13 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.maximumDataRateNumeric = new System.Windows.Forms.NumericUpDown();
            this.maximumDataRateTrackbar = new System.Windows.Forms.TrackBar();
            this.label4 = new System.Windows.Forms.Label();
            this.bitRateNumeric = new System.Windows.Forms.NumericUpDown();
            this.bitRateTrackbar = new System.Windows.Forms.TrackBar();
            this.mainSettingGroupBox = new Infragistics.Win.Misc.UltraGroupBox();
            this.bitrateOptimizationComboBox = new System.Windows.Forms.ComboBox();
            this.label12 = new System.Windows.Forms.Label();
            this.gopStructureComboBox = new System.Windows.Forms.ComboBox();
            this.label11 = new System.Windows.Forms.Label();
            this.leaveOutToIps = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.encodingIntervalTrackbar = new System.Windows.Forms.TrackBar();
            this.textName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.comboCIF = new System.Windows.Forms.ComboBox();
            this.label8 = new System.Windows.Forms.Label();
            this.encodingIntervalNumeric = new System.Windows.Forms.NumericUpDown();
            this.xfm4SettingGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupIframeQuality)).BeginInit();
            this.groupIframeQuality.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.frameQualityPframeTrackbar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.frameQualityPframeNumeric)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.frameQualityIframeTrackbar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.frameQualityIframeNumeric)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupIframeDistance)).BeginInit();
            this.groupIframeDistance.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.iframeDistanceNumeric)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.iframeDistanceTrackbar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bitRateGroupBox)).BeginInit();
            this.bitRateGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.maximumDataRateNumeric)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.maximumDataRateTrackbar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bitRateNumeric)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bitRateTrackbar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mainSettingGroupBox)).BeginInit();
            this.mainSettingGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.encodingIntervalTrackbar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.encodingIntervalNumeric)).BeginInit();
            this.SuspendLayout();
            // 
            // xfm4SettingGroup
            // 
            this.xfm4SettingGroup.Controls.Add(this.h264Cabac);
            this.xfm4SettingGroup.Controls.Add(this.h264Deblocking);
            this.xfm4SettingGroup.Controls.Add(this.label9);
            this.xfm4SettingGroup.Controls.Add(this.label7);
            resources.ApplyResources(this.xfm4SettingGroup, "xfm4SettingGroup");
            this.xfm4SettingGroup.Name = "xfm4SettingGroup";
            this.xfm4SettingGroup.TabStop = false;
            // 
            // h264Cabac
            // 
            resources.ApplyResources(this.h264Cabac, "h264Cabac");
            this.h264Cabac.Name = "h264Cabac";
            this.h264Cabac.UseVisualStyleBackColor = true;
            this.h264Cabac.CheckedChanged += new System.EventHandler(this.Cabac_CheckChanged);
            // 
            // h264Deblocking
            // 
            resources.ApplyResources(this.h264Deblocking, "h264Deblocking");
            this.h264Deblocking.Name = "h264Deblocking";
            this.h264Deblocking.UseVisualStyleBackColor = true;
            this.h264Deblocking.CheckedChanged += new System.EventHandler(this.Deblocking_CheckChanged);
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // groupIframeQuality
            // 
            this.groupIframeQuality.Controls.Add(this.frameQualityPframeTrackbar);
            this.groupIframeQuality.Controls.Add(this.frameQualityPframeNumeric);
            this.groupIframeQuality.Controls.Add(this.frameQualityPframeAutomatic);
            this.groupIframeQuality.Controls.Add(this.label6);
            this.groupIframeQuality.Controls.Add(this.frameQualityIframeTrackbar);
            this.groupIframeQuality.Controls.Add(this.frameQualityIframeNumeric);
            this.groupIframeQuality.Controls.Add(this.frameQualityIframeAutomatic);
            this.groupIframeQuality.Controls.Add(this.label5);
            resources.ApplyResources(this.groupIframeQuality, "groupIframeQuality");
            this.groupIframeQuality.Name = "groupIframeQuality";
            // 
            // frameQualityPframeTrackbar
            // 
            resources.ApplyResources(this.frameQualityPframeTrackbar, "frameQualityPframeTrackbar");
            this.frameQualityPframeTrackbar.Maximum = 100;
            this.frameQualityPframeTrackbar.Name = "frameQualityPframeTrackbar";
            this.frameQualityPframeTrackbar.TickFrequency = 10;
            this.frameQualityPframeTrackbar.Value = 52;
            this.frameQualityPframeTrackbar.Scroll += new System.EventHandler(this.FrameQualityPframeTrackbar_Scroll);
            // 
            // frameQualityPframeNumeric
            // 
            resources.ApplyResources(this.frameQualityPframeNumeric, "frameQualityPframeNumeric");
            this.frameQualityPframeNumeric.Name = "frameQualityPframeNumeric";
            this.frameQualityPframeNumeric.Value = new decimal(new int[] {
            52,
            0,
            0,
            0});
            this.frameQualityPframeNumeric.ValueChanged += new System.EventHandler(this.FrameQualityPframeNumeric_ValueChanged);
            // 
            // frameQualityPframeAutomatic
            // 
            this.frameQualityPframeAutomatic.Checked = true;
            this.frameQualityPframeAutomatic.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.frameQualityPframeAutomatic, "frameQualityPframeAutomatic");
            this.frameQualityPframeAutomatic.Name = "frameQualityPframeAutomatic";
            this.frameQualityPframeAutomatic.UseVisualStyleBackColor = true;
            this.frameQualityPframeAutomatic.CheckedChanged += new System.EventHandler(this.FrameQualityPframeAutomatic_CheckedChanged);
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // frameQualityIframeTrackbar
            // 
            resources.ApplyResources(this.frameQualityIframeTrackbar, "frameQualityIframeTrackbar");
            this.frameQualityIframeTrackbar.Maximum = 100;
            this.frameQualityIframeTrackbar.Name = "frameQualityIframeTrackbar";
            this.frameQualityIframeTrackbar.TickFrequency = 10;
            this.frameQualityIframeTrackbar.Value = 44;
            this.frameQualityIframeTrackbar.Scroll += new System.EventHandler(this.FrameQualityIframeTrackbar_Scroll);
            // 
            // frameQualityIframeNumeric
            // 
            resources.ApplyResources(this.frameQualityIframeNumeric, "frameQualityIframeNumeric");
            this.frameQualityIframeNumeric.Name = "frameQualityIframeNumeric";
            this.frameQualityIframeNumeric.Value = new decimal(new int[] {
            44,
            0,
            0,
            0});
            this.frameQualityIframeNumeric.ValueChanged += new System.EventHandler(this.FrameQualityIframeNumeric_ValueChanged);
            // 
            // frameQualityIframeAutomatic
            // 
            this.frameQualityIframeAutomatic.Checked = true;
            this.frameQualityIframeAutomatic.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.frameQualityIframeAutomatic, "frameQualityIframeAutomatic");
            this.frameQualityIframeAutomatic.Name = "frameQualityIframeAutomatic";
            this.frameQualityIframeAutomatic.UseVisualStyleBackColor = true;
            this.frameQualityIframeAutomatic.CheckedChanged += new System.EventHandler(this.FrameQualityIframeAutomatic_CheckedChanged);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // groupIframeDistance
            // 
            this.groupIframeDistance.Controls.Add(this.label3);
            this.groupIframeDistance.Controls.Add(this.iframeDistanceNumeric);
            this.groupIframeDistance.Controls.Add(this.iframeDistanceTrackbar);
            resources.ApplyResources(this.groupIframeDistance, "groupIframeDistance");
            this.groupIframeDistance.Name = "groupIframeDistance";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // iframeDistanceNumeric
            // 
            resources.ApplyResources(this.iframeDistanceNumeric, "iframeDistanceNumeric");
            this.iframeDistanceNumeric.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.iframeDistanceNumeric.Name = "iframeDistanceNumeric";
            this.iframeDistanceNumeric.Value = new decimal(new int[] {
            30,
            0,
            0,
            0});
            this.iframeDistanceNumeric.ValueChanged += new System.EventHandler(this.IframeDistanceNumeric_ValueChanged);
            // 
            // iframeDistanceTrackbar
            // 
            resources.ApplyResources(this.iframeDistanceTrackbar, "iframeDistanceTrackbar");
            this.iframeDistanceTrackbar.Maximum = 255;
            this.iframeDistanceTrackbar.Name = "iframeDistanceTrackbar";
            this.iframeDistanceTrackbar.TickFrequency = 10;
            this.iframeDistanceTrackbar.Value = 30;
            this.iframeDistanceTrackbar.Scroll += new System.EventHandler(this.IframeDistanceTrackbar_Scroll);
            // 
            // bitRateGroupBox
            // 
            this.bitRateGroupBox.Controls.Add(this.label13);
            this.bitRateGroupBox.Controls.Add(this.label10);
            this.bitRateGroupBox.Controls.Add(this.maximumDataRateNumeric);
            this.bitRateGroupBox.Controls.Add(this.maximumDataRateTrackbar);
            this.bitRateGroupBox.Controls.Add(this.label4);
            this.bitRateGroupBox.Controls.Add(this.bitRateNumeric);
            this.bitRateGroupBox.Controls.Add(this.bitRateTrackbar);
            resources.ApplyResources(this.bitRateGroupBox, "bitRateGroupBox");
            this.bitRateGroupBox.Name = "bitRateGroupBox";
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // maximumDataRateNumeric
            // 
            this.maximumDataRateNumeric.Increment = new decimal(new int[] {
            512,
            0,
            0,
            0});
            resources.ApplyResources(this.maximumDataRateNumeric, "maximumDataRateNumeric");
            this.maximumDataRateNumeric.Maximum = new decimal(new int[] {
            32767,
            0,
            0,
            0});
            this.maximumDataRateNumeric.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.maximumDataRateNumeric.Name = "maximumDataRateNumeric";
            this.maximumDataRateNumeric.Value = new decimal(new int[] {
            5000,
            0,
            0,
            0});
            this.maximumDataRateNumeric.ValueChanged += new System.EventHandler(this.MaximumDataRate_ValueChanged);
            // 
            // maximumDataRateTrackbar
            // 
            resources.ApplyResources(this.maximumDataRateTrackbar, "maximumDataRateTrackbar");
            this.maximumDataRateTrackbar.LargeChange = 512;
            this.maximumDataRateTrackbar.Maximum = 32767;
            this.maximumDataRateTrackbar.Minimum = 1;
            this.maximumDataRateTrackbar.Name = "maximumDataRateTrackbar";
            this.maximumDataRateTrackbar.SmallChange = 32;
            this.maximumDataRateTrackbar.TickFrequency = 3277;
            this.maximumDataRateTrackbar.Value = 5000;
            this.maximumDataRateTrackbar.Scroll += new System.EventHandler(this.MaximumDataRateTrackbar_Scroll);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // bitRateNumeric
            // 
            this.bitRateNumeric.Increment = new decimal(new int[] {
            512,
            0,
            0,
            0});
            resources.ApplyResources(this.bitRateNumeric, "bitRateNumeric");
            this.bitRateNumeric.Maximum = new decimal(new int[] {
            32767,
            0,
            0,
            0});
            this.bitRateNumeric.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.bitRateNumeric.Name = "bitRateNumeric";
            this.bitRateNumeric.Value = new decimal(new int[] {
            64,
            0,
            0,
            0});
            this.bitRateNumeric.ValueChanged += new System.EventHandler(this.BitRateNumeric_ValueChanged);
            // 
            // bitRateTrackbar
            // 
            resources.ApplyResources(this.bitRateTrackbar, "bitRateTrackbar");
            this.bitRateTrackbar.LargeChange = 512;
            this.bitRateTrackbar.Maximum = 32767;
            this.bitRateTrackbar.Minimum = 5;
            this.bitRateTrackbar.Name = "bitRateTrackbar";
            this.bitRateTrackbar.SmallChange = 32;
            this.bitRateTrackbar.TickFrequency = 3277;
            this.bitRateTrackbar.Value = 64;
            this.bitRateTrackbar.Scroll += new System.EventHandler(this.BitRateTrackbar_Scroll);
            // 
            // mainSettingGroupBox
            // 
            this.mainSettingGroupBox.Controls.Add(this.bitrateOptimizationComboBox);
            this.mainSettingGroupBox.Controls.Add(this.label12);
            this.mainSettingGroupBox.Controls.Add(this.gopStructureComboBox);
            this.mainSettingGroupBox.Controls.Add(this.label11);
            this.mainSettingGroupBox.Controls.Add(this.leaveOutToIps);
            this.mainSettingGroupBox.Controls.Add(this.label2);
            this.mainSettingGroupBox.Controls.Add(this.encodingIntervalTrackbar);
            this.mainSettingGroupBox.Controls.Add(this.textName);
            this.mainSettingGroupBox.Controls.Add(this.label1);
            this.mainSettingGroupBox.Controls.Add(this.comboCIF);
            this.mainSettingGroupBox.Controls.Add(this.label8);
            this.mainSettingGroupBox.Controls.Add(this.encodingIntervalNumeric);
            resources.ApplyResources(this.mainSettingGroupBox, "mainSettingGroupBox");
            this.mainSettingGroupBox.Name = "mainSettingGroupBox";
            // 
            // bitrateOptimizationComboBox
            // 
            this.bitrateOptimizationComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.bitrateOptimizationComboBox.FormattingEnabled = true;
            resources.ApplyResources(this.bitrateOptimizationComboBox, "bitrateOptimizationComboBox");
            this.bitrateOptimizationComboBox.Name = "bitrateOptimizationComboBox";
            this.bitrateOptimizationComboBox.SelectedIndexChanged += new System.EventHandler(this.bitrateOptimizationComboBox_SelectedIndexChanged);
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // gopStructureComboBox
            // 
            this.gopStructureComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.gopStructureComboBox.FormattingEnabled = true;
            resources.ApplyResources(this.gopStructureComboBox, "gopStructureComboBox");
            this.gopStructureComboBox.Name = "gopStructureComboBox";
            this.gopStructureComboBox.SelectedIndexChanged += new System.EventHandler(this.gopStructureComboBox_SelectedIndexChanged);
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // leaveOutToIps
            // 
            resources.ApplyResources(this.leaveOutToIps, "leaveOutToIps");
            this.leaveOutToIps.Name = "leaveOutToIps";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // encodingIntervalTrackbar
            // 
            resources.ApplyResources(this.encodingIntervalTrackbar, "encodingIntervalTrackbar");
            this.encodingIntervalTrackbar.LargeChange = 512;
            this.encodingIntervalTrackbar.Maximum = 60;
            this.encodingIntervalTrackbar.Minimum = 1;
            this.encodingIntervalTrackbar.Name = "encodingIntervalTrackbar";
            this.encodingIntervalTrackbar.SmallChange = 32;
            this.encodingIntervalTrackbar.TickFrequency = 10;
            this.encodingIntervalTrackbar.Value = 10;
            this.encodingIntervalTrackbar.Scroll += new System.EventHandler(this.EncodingIntervalTrackbar_Scroll);
            // 
            // textName
            // 
            resources.ApplyResources(this.textName, "textName");
            this.textName.Name = "textName";
            this.textName.TextChanged += new System.EventHandler(this.OnTextNameChanged);
            this.textName.Validating += new System.ComponentModel.CancelEventHandler(this.TextNameValidating);
            this.textName.Validated += new System.EventHandler(this.TextNameValidated);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // comboCIF
            // 
            this.comboCIF.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboCIF, "comboCIF");
            this.comboCIF.Name = "comboCIF";
            this.comboCIF.SelectedIndexChanged += new System.EventHandler(this.ComboCIF_SelectedIndexChanged);
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // encodingIntervalNumeric
            // 
            resources.ApplyResources(this.encodingIntervalNumeric, "encodingIntervalNumeric");
            this.encodingIntervalNumeric.Maximum = new decimal(new int[] {
            60,
            0,
            0,
            0});
            this.encodingIntervalNumeric.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.encodingIntervalNumeric.Name = "encodingIntervalNumeric";
            this.encodingIntervalNumeric.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.encodingIntervalNumeric.ValueChanged += new System.EventHandler(this.EncodingIntervalNumeric_ValueChanged);
            // 
            // ProfileControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.xfm4SettingGroup);
            this.Controls.Add(this.groupIframeQuality);
            this.Controls.Add(this.groupIframeDistance);
            this.Controls.Add(this.bitRateGroupBox);
            this.Controls.Add(this.mainSettingGroupBox);
            this.Name = "ProfileControl";
            this.xfm4SettingGroup.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupIframeQuality)).EndInit();
            this.groupIframeQuality.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.frameQualityPframeTrackbar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.frameQualityPframeNumeric)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.frameQualityIframeTrackbar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.frameQualityIframeNumeric)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupIframeDistance)).EndInit();
            this.groupIframeDistance.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.iframeDistanceNumeric)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.iframeDistanceTrackbar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bitRateGroupBox)).EndInit();
            this.bitRateGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.maximumDataRateNumeric)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.maximumDataRateTrackbar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bitRateNumeric)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bitRateTrackbar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.mainSettingGroupBox)).EndInit();
            this.mainSettingGroupBox.ResumeLayout(false);
            this.mainSettingGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.encodingIntervalTrackbar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.encodingIntervalNumeric)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox xfm4SettingGroup;
        private System.Windows.Forms.CheckBox h264Cabac;
        private System.Windows.Forms.CheckBox h264Deblocking;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label7;
        private Infragistics.Win.Misc.UltraGroupBox groupIframeQuality;
        private System.Windows.Forms.TrackBar frameQualityPframeTrackbar;
        private System.Windows.Forms.NumericUpDown frameQualityPframeNumeric;
        private System.Windows.Forms.CheckBox frameQualityPframeAutomatic;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TrackBar frameQualityIframeTrackbar;
        private System.Windows.Forms.NumericUpDown frameQualityIframeNumeric;
        private System.Windows.Forms.CheckBox frameQualityIframeAutomatic;
        private System.Windows.Forms.Label label5;
        private Infragistics.Win.Misc.UltraGroupBox groupIframeDistance;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.NumericUpDown iframeDistanceNumeric;
        private System.Windows.Forms.TrackBar iframeDistanceTrackbar;
        private Infragistics.Win.Misc.UltraGroupBox bitRateGroupBox;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.NumericUpDown maximumDataRateNumeric;
        private System.Windows.Forms.TrackBar maximumDataRateTrackbar;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.NumericUpDown bitRateNumeric;
        private System.Windows.Forms.TrackBar bitRateTrackbar;
        private Infragistics.Win.Misc.UltraGroupBox mainSettingGroupBox;
        private System.Windows.Forms.Label leaveOutToIps;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TrackBar encodingIntervalTrackbar;
        private System.Windows.Forms.TextBox textName;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox comboCIF;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.NumericUpDown encodingIntervalNumeric;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.ComboBox gopStructureComboBox;
        private System.Windows.Forms.ComboBox bitrateOptimizationComboBox;
        private System.Windows.Forms.Label label12;
    }
}

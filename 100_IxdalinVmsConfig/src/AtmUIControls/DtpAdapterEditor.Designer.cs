namespace Ixdalin.Vms.Config.AtmUIControls
{
    partial class DtpAdapterEditor
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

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
        /// This method is required for Windows Forms designer support.
        /// Do not change the content of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DtpAdapterEditor));
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab1 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            this.atmInputs = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.ugbConnection = new Infragistics.Win.Misc.UltraGroupBox();
            this.lblDesctiprion = new System.Windows.Forms.Label();
            this.lblSerialPort = new System.Windows.Forms.Label();
            this.tcDtpSettings = new Infragistics.Win.UltraWinTabControl.UltraTabControl();
            this.ultraTabSharedControlsPage1 = new Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage();
            this.serialPort = new Ixdalin.Vms.Config.AtmUIControls.ComPort.ComPortComboBox();
            this.atmInputs.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ugbConnection)).BeginInit();
            this.ugbConnection.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tcDtpSettings)).BeginInit();
            this.tcDtpSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // atmInputs
            // 
            this.atmInputs.Controls.Add(this.ugbConnection);
            resources.ApplyResources(this.atmInputs, "atmInputs");
            this.atmInputs.Name = "atmInputs";
            // 
            // ugbConnection
            // 
            this.ugbConnection.BackColorInternal = System.Drawing.Color.Transparent;
            this.ugbConnection.Controls.Add(this.lblDesctiprion);
            this.ugbConnection.Controls.Add(this.lblSerialPort);
            this.ugbConnection.Controls.Add(this.serialPort);
            resources.ApplyResources(this.ugbConnection, "ugbConnection");
            this.ugbConnection.Name = "ugbConnection";
            // 
            // lblDesctiprion
            // 
            resources.ApplyResources(this.lblDesctiprion, "lblDesctiprion");
            this.lblDesctiprion.Name = "lblDesctiprion";
            // 
            // lblSerialPort
            // 
            resources.ApplyResources(this.lblSerialPort, "lblSerialPort");
            this.lblSerialPort.Name = "lblSerialPort";
            // 
            // tcDtpSettings
            // 
            resources.ApplyResources(this.tcDtpSettings, "tcDtpSettings");
            this.tcDtpSettings.Controls.Add(this.ultraTabSharedControlsPage1);
            this.tcDtpSettings.Controls.Add(this.atmInputs);
            this.tcDtpSettings.Name = "tcDtpSettings";
            this.tcDtpSettings.SharedControlsPage = this.ultraTabSharedControlsPage1;
            ultraTab1.TabPage = this.atmInputs;
            resources.ApplyResources(ultraTab1, "ultraTab1");
            this.tcDtpSettings.Tabs.AddRange(new Infragistics.Win.UltraWinTabControl.UltraTab[] {
            ultraTab1});
            // 
            // ultraTabSharedControlsPage1
            // 
            resources.ApplyResources(this.ultraTabSharedControlsPage1, "ultraTabSharedControlsPage1");
            this.ultraTabSharedControlsPage1.Name = "ultraTabSharedControlsPage1";
            // 
            // serialPort
            // 
            resources.ApplyResources(this.serialPort, "serialPort");
            this.serialPort.Name = "serialPort";
            // 
            // DtpAdapterEditor
            // 
            this.Controls.Add(this.tcDtpSettings);
            this.Name = "DtpAdapterEditor";
            resources.ApplyResources(this, "$this");
            this.atmInputs.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ugbConnection)).EndInit();
            this.ugbConnection.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tcDtpSettings)).EndInit();
            this.tcDtpSettings.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage ultraTabSharedControlsPage1;
        private Infragistics.Win.UltraWinTabControl.UltraTabControl tcDtpSettings;
        private Infragistics.Win.UltraWinTabControl.UltraTabPageControl atmInputs;
        private System.Windows.Forms.Label lblSerialPort;
        private Ixdalin.Vms.Config.AtmUIControls.ComPort.ComPortComboBox serialPort;
        private Infragistics.Win.Misc.UltraGroupBox ugbConnection;
        private System.Windows.Forms.Label lblDesctiprion;
    }
}

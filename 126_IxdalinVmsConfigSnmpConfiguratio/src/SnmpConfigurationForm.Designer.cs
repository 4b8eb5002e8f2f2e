namespace Ixdalin.Vms.Config.SnmpConfiguration
{
    partial class SnmpConfigurationForm
    {
        /// <summary>
        /// Verwendete Ressourcen bereinigen.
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

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SnmpConfigurationForm));
            this.okButton = new Infragistics.Win.Misc.UltraButton();
            this.cancelButton = new Infragistics.Win.Misc.UltraButton();
            this.snmpConfigurationControl = new Ixdalin.Vms.Config.SnmpConfiguration.SnmpConfigurationControl();
            this.SuspendLayout();
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.Name = "okButton";
            this.okButton.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;
            this.okButton.WrapText = false;
            this.okButton.Click += new System.EventHandler(this.OnOkButtonClick);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;
            this.cancelButton.WrapText = false;
            // 
            // snmpConfigurationControl
            // 
            resources.ApplyResources(this.snmpConfigurationControl, "snmpConfigurationControl");
            this.snmpConfigurationControl.Name = "snmpConfigurationControl";
            // 
            // SnmpConfigurationForm
            // 
            this.AcceptButton = this.okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.snmpConfigurationControl);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SnmpConfigurationForm";
            this.ShowIcon = false;
            this.ResumeLayout(false);

        }

        #endregion

        private Infragistics.Win.Misc.UltraButton okButton;
        private Infragistics.Win.Misc.UltraButton cancelButton;
        private SnmpConfigurationControl snmpConfigurationControl;
    }
}

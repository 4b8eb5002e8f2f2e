using Infragistics.Win.Misc;

namespace Ixdalin.Vms.Config
{
    partial class PosBridgeAddDeviceForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PosBridgeAddDeviceForm));
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            this.cancelBtn = new Infragistics.Win.Misc.UltraButton();
            this.okButton = new Infragistics.Win.Misc.UltraButton();
            this.port2Lable = new Infragistics.Win.Misc.UltraLabel();
            this.port1Lable = new Infragistics.Win.Misc.UltraLabel();
            this.networkAddressLable = new Infragistics.Win.Misc.UltraLabel();
            this.nameLabel = new Infragistics.Win.Misc.UltraLabel();
            this.name = new System.Windows.Forms.TextBox();
            this.networkAddress = new System.Windows.Forms.TextBox();
            this.port1 = new System.Windows.Forms.NumericUpDown();
            this.port2 = new System.Windows.Forms.NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.port1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.port2)).BeginInit();
            this.SuspendLayout();
            // 
            // cancelBtn
            // 
            this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.cancelBtn, "cancelBtn");
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.Name = "okButton";
            this.okButton.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;
            this.okButton.Click += new System.EventHandler(OnOkClicked);
            // 
            // port2Lable
            // 
            resources.ApplyResources(appearance1, "appearance1");
            this.port2Lable.Appearance = appearance1;
            resources.ApplyResources(this.port2Lable, "port2Lable");
            this.port2Lable.Name = "port2Lable";
            // 
            // port1Lable
            // 
            resources.ApplyResources(appearance2, "appearance2");
            this.port1Lable.Appearance = appearance2;
            resources.ApplyResources(this.port1Lable, "port1Lable");
            this.port1Lable.Name = "port1Lable";
            // 
            // networkAddressLable
            // 
            resources.ApplyResources(appearance3, "appearance3");
            this.networkAddressLable.Appearance = appearance3;
            resources.ApplyResources(this.networkAddressLable, "networkAddressLable");
            this.networkAddressLable.Name = "networkAddressLable";
            // 
            // nameLabel
            // 
            resources.ApplyResources(appearance4, "appearance4");
            this.nameLabel.Appearance = appearance4;
            resources.ApplyResources(this.nameLabel, "nameLabel");
            this.nameLabel.Name = "nameLabel";
            // 
            // name
            // 
            resources.ApplyResources(this.name, "name");
            this.name.Name = "name";
            // 
            // networkAddress
            // 
            resources.ApplyResources(this.networkAddress, "networkAddress");
            this.networkAddress.Name = "networkAddress";
            // 
            // port1
            // 
            resources.ApplyResources(this.port1, "port1");
            this.port1.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            0});
            this.port1.Name = "port1";
            this.port1.Value = new decimal(new int[] {
            4201,
            0,
            0,
            0});
            // 
            // port2
            // 
            resources.ApplyResources(this.port2, "port2");
            this.port2.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            0});
            this.port2.Name = "port2";
            this.port2.Value = new decimal(new int[] {
            4200,
            0,
            0,
            0});
            // 
            // PosBridgeAddDeviceForm          
            // 
            this.AcceptButton = this.okButton;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.cancelBtn;
            this.ControlBox = false;
            this.Controls.Add(this.port2);
            this.Controls.Add(this.port1);
            this.Controls.Add(this.networkAddress);
            this.Controls.Add(this.name);
            this.Controls.Add(this.nameLabel);
            this.Controls.Add(this.networkAddressLable);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.port1Lable);
            this.Controls.Add(this.cancelBtn);
            this.Controls.Add(this.port2Lable);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "PosBridgeAddDeviceForm";
            this.Activated += new System.EventHandler(this.OnPosBridgeAddDeviceFormActivated);
            ((System.ComponentModel.ISupportInitialize)(this.port1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.port2)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private UltraButton cancelBtn;
        private UltraButton okButton;

        private UltraLabel nameLabel;
        private UltraLabel networkAddressLable;
        private UltraLabel port1Lable;
        private UltraLabel port2Lable;

        private System.Windows.Forms.TextBox name;
        private System.Windows.Forms.TextBox networkAddress;
        private System.Windows.Forms.NumericUpDown port1;
        private System.Windows.Forms.NumericUpDown port2;
    }
}

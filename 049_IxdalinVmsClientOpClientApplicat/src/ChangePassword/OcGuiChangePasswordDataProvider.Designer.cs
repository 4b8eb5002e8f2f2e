using System.ComponentModel;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using Appearance = Infragistics.Win.Appearance;

namespace Ixdalin.Vms.Client.OpClient.Application.ClientSupport.ChangePassword {
    partial class OcGuiChangePasswordDataProvider {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        UltraLabel labelRepeatPassword;
        UltraLabel labelOldPassword;
        UltraLabel labelNewPassword;
        protected UltraTextEditor textBoxOldPassword;
        protected UltraTextEditor textBoxNewPassword;
        protected UltraTextEditor textBoxRepeatPassword;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OcGuiChangePasswordDataProvider));
            Appearance appearance1 = new Appearance();
            Appearance appearance2 = new Appearance();
            Appearance appearance3 = new Appearance();
            this.textBoxRepeatPassword = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.labelRepeatPassword = new Infragistics.Win.Misc.UltraLabel();
            this.textBoxOldPassword = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.textBoxNewPassword = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.labelOldPassword = new Infragistics.Win.Misc.UltraLabel();
            this.labelNewPassword = new Infragistics.Win.Misc.UltraLabel();
            this.login.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxRepeatPassword)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxOldPassword)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxNewPassword)).BeginInit();
            this.SuspendLayout();
            // 
            // login
            // 
            this.login.Controls.Add(this.textBoxRepeatPassword);
            this.login.Controls.Add(this.textBoxOldPassword);
            this.login.Controls.Add(this.textBoxNewPassword);
            this.login.Controls.Add(this.labelRepeatPassword);
            this.login.Controls.Add(this.labelOldPassword);
            this.login.Controls.Add(this.labelNewPassword);
            this.login.Controls.SetChildIndex(this.btnOK, 0);
            this.login.Controls.SetChildIndex(this.btnCancel, 0);
            this.login.Controls.SetChildIndex(this.labelNewPassword, 0);
            this.login.Controls.SetChildIndex(this.labelOldPassword, 0);
            this.login.Controls.SetChildIndex(this.labelRepeatPassword, 0);
            this.login.Controls.SetChildIndex(this.textBoxNewPassword, 0);
            this.login.Controls.SetChildIndex(this.textBoxOldPassword, 0);
            this.login.Controls.SetChildIndex(this.textBoxRepeatPassword, 0);
            // 
            // textBoxRepeatPassword
            // 
            resources.ApplyResources(this.textBoxRepeatPassword, "textBoxRepeatPassword");
            this.textBoxRepeatPassword.MaxLength = 32;
            this.textBoxRepeatPassword.Name = "textBoxRepeatPassword";
            this.textBoxRepeatPassword.PasswordChar = '*';
            // 
            // labelRepeatPassword
            // 
            resources.ApplyResources(appearance1, "appearance1");
            this.labelRepeatPassword.Appearance = appearance1;
            this.labelRepeatPassword.BackColorInternal = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.labelRepeatPassword, "labelRepeatPassword");
            this.labelRepeatPassword.Name = "labelRepeatPassword";
            // 
            // textBoxOldPassword
            // 
            resources.ApplyResources(this.textBoxOldPassword, "textBoxOldPassword");
            this.textBoxOldPassword.MaxLength = 32;
            this.textBoxOldPassword.Name = "textBoxOldPassword";
            this.textBoxOldPassword.PasswordChar = '*';
            // 
            // textBoxNewPassword
            // 
            resources.ApplyResources(this.textBoxNewPassword, "textBoxNewPassword");
            this.textBoxNewPassword.MaxLength = 32;
            this.textBoxNewPassword.Name = "textBoxNewPassword";
            this.textBoxNewPassword.PasswordChar = '*';
            // 
            // labelOldPassword
            // 
            resources.ApplyResources(appearance2, "appearance2");
            this.labelOldPassword.Appearance = appearance2;
            this.labelOldPassword.BackColorInternal = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.labelOldPassword, "labelOldPassword");
            this.labelOldPassword.Name = "labelOldPassword";
            // 
            // labelNewPassword
            // 
            resources.ApplyResources(appearance3, "appearance3");
            this.labelNewPassword.Appearance = appearance3;
            this.labelNewPassword.BackColorInternal = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.labelNewPassword, "labelNewPassword");
            this.labelNewPassword.Name = "labelNewPassword";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "OcGuiChangePasswordDataProvider";
            this.login.ResumeLayout(false);
            this.login.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxRepeatPassword)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxOldPassword)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxNewPassword)).EndInit();
            this.ResumeLayout(false);
        }
    }
}

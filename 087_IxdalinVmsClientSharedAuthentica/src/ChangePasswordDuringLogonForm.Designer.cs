using System.Windows.Forms;
using Infragistics.Win.Misc;

namespace Ixdalin.Vms.Client.Shared.Authentication
{
    partial class ChangePasswordDuringLogonForm
    {
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChangePasswordDuringLogonForm));
            this.textBoxRepeatPassword = new System.Windows.Forms.TextBox();
            this.labelRepeatPassword = new System.Windows.Forms.Label();
            this.labelNewPassword = new System.Windows.Forms.Label();
            this.labelOldPassword = new System.Windows.Forms.Label();
            this.textBoxNewPassword = new System.Windows.Forms.TextBox();
            this.textBoxOldPassword = new System.Windows.Forms.TextBox();
            this.login.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            // 
            // login
            // 
            this.login.Controls.Add(this.textBoxOldPassword);
            this.login.Controls.Add(this.textBoxNewPassword);
            this.login.Controls.Add(this.labelOldPassword);
            this.login.Controls.Add(this.labelNewPassword);
            this.login.Controls.Add(this.textBoxRepeatPassword);
            this.login.Controls.Add(this.labelRepeatPassword);
            resources.ApplyResources(this.login, "login");
            this.login.Controls.SetChildIndex(this.btnOK, 0);
            this.login.Controls.SetChildIndex(this.labelRepeatPassword, 0);
            this.login.Controls.SetChildIndex(this.textBoxRepeatPassword, 0);
            this.login.Controls.SetChildIndex(this.labelNewPassword, 0);
            this.login.Controls.SetChildIndex(this.labelOldPassword, 0);
            this.login.Controls.SetChildIndex(this.textBoxNewPassword, 0);
            this.login.Controls.SetChildIndex(this.textBoxOldPassword, 0);
            // 
            // textBoxRepeatPassword
            // 
            this.textBoxRepeatPassword.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.textBoxRepeatPassword, "textBoxRepeatPassword");
            this.textBoxRepeatPassword.Name = "textBoxRepeatPassword";
            // 
            // labelRepeatPassword
            // 
            resources.ApplyResources(this.labelRepeatPassword, "labelRepeatPassword");
            this.labelRepeatPassword.BackColor = System.Drawing.Color.Transparent;
            this.labelRepeatPassword.Name = "labelRepeatPassword";
            // 
            // labelNewPassword
            // 
            resources.ApplyResources(this.labelNewPassword, "labelNewPassword");
            this.labelNewPassword.BackColor = System.Drawing.Color.Transparent;
            this.labelNewPassword.Name = "labelNewPassword";
            // 
            // labelOldPassword
            // 
            resources.ApplyResources(this.labelOldPassword, "labelOldPassword");
            this.labelOldPassword.BackColor = System.Drawing.Color.Transparent;
            this.labelOldPassword.Name = "labelOldPassword";
            // 
            // textBoxNewPassword
            // 
            this.textBoxNewPassword.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.textBoxNewPassword, "textBoxNewPassword");
            this.textBoxNewPassword.Name = "textBoxNewPassword";
            // 
            // textBoxOldPassword
            // 
            this.textBoxOldPassword.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.textBoxOldPassword, "textBoxOldPassword");
            this.textBoxOldPassword.Name = "textBoxOldPassword";
            // 
            // ChangePasswordDuringLogonForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ChangePasswordDuringLogonForm";
            this.login.ResumeLayout(false);
            this.login.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TextBox textBoxRepeatPassword;
        private System.Windows.Forms.Label labelRepeatPassword;
        private System.Windows.Forms.TextBox textBoxOldPassword;
        private System.Windows.Forms.TextBox textBoxNewPassword;
        private System.Windows.Forms.Label labelOldPassword;
        private System.Windows.Forms.Label labelNewPassword;
    }
}

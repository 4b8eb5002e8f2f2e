using System.Windows.Forms;

namespace Ixdalin.Vms.Client.Shared.Authentication
{
    partial class BaseClientLoginForm
    {
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BaseClientLoginForm));
            this.labelUser = new System.Windows.Forms.Label();
            this.labelPassword = new System.Windows.Forms.Label();
            this.user = new System.Windows.Forms.TextBox();
            this.password = new System.Windows.Forms.TextBox();
            this.login.SuspendLayout();
            this.SuspendLayout();

            // 
            // login
            // 
            this.login.Controls.Add(this.labelUser);
            this.login.Controls.Add(this.labelPassword);
            this.login.Controls.Add(this.user);
            this.login.Controls.Add(this.password);
            this.login.Controls.SetChildIndex(this.password, 0);
            this.login.Controls.SetChildIndex(this.user, 0);
            this.login.Controls.SetChildIndex(this.labelPassword, 0);
            this.login.Controls.SetChildIndex(this.labelUser, 0);
            this.login.Controls.SetChildIndex(this.btnOK, 0);
            // 
            // labelUser
            // 
            this.labelUser.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.labelUser, "labelUser");
            this.labelUser.Name = "labelUser";
            // 
            // labelPassword
            // 
            this.labelPassword.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.labelPassword, "labelPassword");
            this.labelPassword.Name = "labelPassword";
            // 
            // user
            // 
            this.user.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.user, "user");
            this.user.Name = "user";
            // 
            // password
            // 
            this.password.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.password, "password");
            this.password.Name = "password";
            // 
            // BaseClientLoginForm
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "BaseClientLoginForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnFormClosing);
            this.login.ResumeLayout(false);
            this.login.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}

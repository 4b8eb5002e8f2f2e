namespace Ixdalin.Vms.Config.UserAccessManagement
{
    internal partial class AddUserGroupForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddUserGroupForm));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.userGroupDescriptionTextBox = new System.Windows.Forms.TextBox();
            this.userGroupNameTextBox = new System.Windows.Forms.TextBox();
            this.userGroupDescriptionLabel = new System.Windows.Forms.Label();
            this.userGroupNameLabel = new System.Windows.Forms.Label();
            this.UserGroupOkButton = new System.Windows.Forms.Button();
            this.UserGroupCancelButton = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.userGroupDescriptionTextBox);
            this.groupBox1.Controls.Add(this.userGroupNameTextBox);
            this.groupBox1.Controls.Add(this.userGroupDescriptionLabel);
            this.groupBox1.Controls.Add(this.userGroupNameLabel);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // userGroupDescriptionTextBox
            // 
            resources.ApplyResources(this.userGroupDescriptionTextBox, "userGroupDescriptionTextBox");
            this.userGroupDescriptionTextBox.Name = "userGroupDescriptionTextBox";
            // 
            // userGroupNameTextBox
            // 
            resources.ApplyResources(this.userGroupNameTextBox, "userGroupNameTextBox");
            this.userGroupNameTextBox.Name = "userGroupNameTextBox";
            // 
            // userGroupDescriptionLabel
            // 
            resources.ApplyResources(this.userGroupDescriptionLabel, "userGroupDescriptionLabel");
            this.userGroupDescriptionLabel.Name = "userGroupDescriptionLabel";
            // 
            // userGroupNameLabel
            // 
            resources.ApplyResources(this.userGroupNameLabel, "userGroupNameLabel");
            this.userGroupNameLabel.Name = "userGroupNameLabel";
            // 
            // UserGroupOkButton
            // 
            resources.ApplyResources(this.UserGroupOkButton, "UserGroupOkButton");
            this.UserGroupOkButton.Name = "UserGroupOkButton";
            this.UserGroupOkButton.UseVisualStyleBackColor = true;
            this.UserGroupOkButton.Click += new System.EventHandler(this.OnOkButtonClick);
            // 
            // UserGroupCancelButton
            // 
            this.UserGroupCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.UserGroupCancelButton, "UserGroupCancelButton");
            this.UserGroupCancelButton.Name = "UserGroupCancelButton";
            this.UserGroupCancelButton.UseVisualStyleBackColor = true;
            this.UserGroupCancelButton.Click += new System.EventHandler(this.OnCancelButtonClick);
            // 
            // AddUserGroupForm
            // 
            this.AcceptButton = this.UserGroupOkButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.UserGroupCancelButton;
            this.Controls.Add(this.UserGroupCancelButton);
            this.Controls.Add(this.UserGroupOkButton);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddUserGroupForm";
            this.ShowIcon = false;
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button UserGroupOkButton;
        private System.Windows.Forms.Button UserGroupCancelButton;
        private System.Windows.Forms.Label userGroupNameLabel;
        private System.Windows.Forms.Label userGroupDescriptionLabel;
        private System.Windows.Forms.TextBox userGroupDescriptionTextBox;
        private System.Windows.Forms.TextBox userGroupNameTextBox;
    }
}

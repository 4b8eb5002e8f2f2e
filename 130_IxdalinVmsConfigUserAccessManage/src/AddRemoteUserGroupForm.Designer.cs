namespace Ixdalin.Vms.Config.UserAccessManagement
{
    internal partial class AddRemoteUserGroupForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddRemoteUserGroupForm));
            this.UserGroupOkButton = new System.Windows.Forms.Button();
            this.UserGroupCancelButton = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.numericUpDownMinPasswordLength = new System.Windows.Forms.NumericUpDown();
            this.checkBoxMinPasswordLength = new System.Windows.Forms.CheckBox();
            this.strongPasswordPolicy = new System.Windows.Forms.CheckBox();
            this.userGroupNameTextBox = new System.Windows.Forms.TextBox();
            this.userGroupDescriptionTextBox = new System.Windows.Forms.TextBox();
            this.passwordTextBox = new System.Windows.Forms.TextBox();
            this.confirmPasswordTextBox = new System.Windows.Forms.TextBox();
            this.confirmPasswordLabel = new System.Windows.Forms.Label();
            this.passwordLabel = new System.Windows.Forms.Label();
            this.userGroupDescriptionLabel = new System.Windows.Forms.Label();
            this.userGroupNameLabel = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMinPasswordLength)).BeginInit();
            this.SuspendLayout();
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
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.numericUpDownMinPasswordLength);
            this.groupBox1.Controls.Add(this.checkBoxMinPasswordLength);
            this.groupBox1.Controls.Add(this.strongPasswordPolicy);
            this.groupBox1.Controls.Add(this.userGroupNameTextBox);
            this.groupBox1.Controls.Add(this.userGroupDescriptionTextBox);
            this.groupBox1.Controls.Add(this.passwordTextBox);
            this.groupBox1.Controls.Add(this.confirmPasswordTextBox);
            this.groupBox1.Controls.Add(this.confirmPasswordLabel);
            this.groupBox1.Controls.Add(this.passwordLabel);
            this.groupBox1.Controls.Add(this.userGroupDescriptionLabel);
            this.groupBox1.Controls.Add(this.userGroupNameLabel);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // numericUpDownMinPasswordLength
            // 
            resources.ApplyResources(this.numericUpDownMinPasswordLength, "numericUpDownMinPasswordLength");
            this.numericUpDownMinPasswordLength.Maximum = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.numericUpDownMinPasswordLength.Minimum = new decimal(new int[] {
            8,
            0,
            0,
            0});
            this.numericUpDownMinPasswordLength.Name = "numericUpDownMinPasswordLength";
            this.numericUpDownMinPasswordLength.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numericUpDownMinPasswordLength.ValueChanged += new System.EventHandler(this.OnNumericUpDownPasswordLengthValueChanged);
            // 
            // checkBoxMinPasswordLength
            // 
            this.checkBoxMinPasswordLength.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.checkBoxMinPasswordLength, "checkBoxMinPasswordLength");
            this.checkBoxMinPasswordLength.Name = "checkBoxMinPasswordLength";
            this.checkBoxMinPasswordLength.UseVisualStyleBackColor = false;
            this.checkBoxMinPasswordLength.CheckedChanged += new System.EventHandler(this.OnMinPasswordLengthCheckBoxCheckedChanged);
            // 
            // strongPasswordPolicy
            // 
            resources.ApplyResources(this.strongPasswordPolicy, "strongPasswordPolicy");
            this.strongPasswordPolicy.Name = "strongPasswordPolicy";
            this.strongPasswordPolicy.UseVisualStyleBackColor = true;
            this.strongPasswordPolicy.CheckedChanged += new System.EventHandler(this.OnEnforcePasswordComplexityCheckBoxCheckedChanged);
            // 
            // userGroupNameTextBox
            // 
            resources.ApplyResources(this.userGroupNameTextBox, "userGroupNameTextBox");
            this.userGroupNameTextBox.Name = "userGroupNameTextBox";
            // 
            // userGroupDescriptionTextBox
            // 
            resources.ApplyResources(this.userGroupDescriptionTextBox, "userGroupDescriptionTextBox");
            this.userGroupDescriptionTextBox.Name = "userGroupDescriptionTextBox";
            // 
            // passwordTextBox
            // 
            resources.ApplyResources(this.passwordTextBox, "passwordTextBox");
            this.passwordTextBox.Name = "passwordTextBox";
            this.passwordTextBox.TextChanged += new System.EventHandler(this.OnPasswordTextBoxTextChanged);
            // 
            // confirmPasswordTextBox
            // 
            resources.ApplyResources(this.confirmPasswordTextBox, "confirmPasswordTextBox");
            this.confirmPasswordTextBox.Name = "confirmPasswordTextBox";
            this.confirmPasswordTextBox.TextChanged += new System.EventHandler(this.OnConfirmPasswordTextBoxTextChanged);
            // 
            // confirmPasswordLabel
            // 
            resources.ApplyResources(this.confirmPasswordLabel, "confirmPasswordLabel");
            this.confirmPasswordLabel.Name = "confirmPasswordLabel";
            // 
            // passwordLabel
            // 
            resources.ApplyResources(this.passwordLabel, "passwordLabel");
            this.passwordLabel.Name = "passwordLabel";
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
            // AddRemoteUserGroupForm
            // 
            this.AcceptButton = this.UserGroupOkButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.UserGroupCancelButton;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.UserGroupCancelButton);
            this.Controls.Add(this.UserGroupOkButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddRemoteUserGroupForm";
            this.ShowIcon = false;
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMinPasswordLength)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Button UserGroupOkButton;
        private System.Windows.Forms.Button UserGroupCancelButton;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox userGroupNameTextBox;
        private System.Windows.Forms.TextBox userGroupDescriptionTextBox;
        private System.Windows.Forms.TextBox passwordTextBox;
        private System.Windows.Forms.TextBox confirmPasswordTextBox;
        private System.Windows.Forms.Label confirmPasswordLabel;
        private System.Windows.Forms.Label passwordLabel;
        private System.Windows.Forms.Label userGroupDescriptionLabel;
        private System.Windows.Forms.Label userGroupNameLabel;
        private System.Windows.Forms.CheckBox strongPasswordPolicy;
        private System.Windows.Forms.NumericUpDown numericUpDownMinPasswordLength;
        private System.Windows.Forms.CheckBox checkBoxMinPasswordLength;
    }
}

/*
 * A modal dialog that asks for a password and a user name for one or more devices. The constructor
 * fills the user-name list for the given password mode and limits the password's length and
 * characters. The OK button carries DialogResult.OK, so a click also closes the form. The click
 * handler runs first and compares the two password fields; on a mismatch it sets a flag that the
 * FormClosing handler uses to cancel that one close. Showing the password in plain text skips the
 * comparison.
 */
using Ixdalin.Controls.Toolkit;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Vms.Config.VcsConfigManagerExtensions;
using Ixdalin.Vms.Config.VcsConfigurator.View.Properties;
using Ixdalin.Vms.Config.DeviceTree;
using Infragistics.Win.Misc;
using System;
using System.ComponentModel;

namespace Ixdalin.Vms.Config.VcsConfigurator.View.Imp
{
    public class EditPasswords : System.Windows.Forms.Form
    {
        #region Fields

        /// <summary>
        /// Set by buttonOk_Click and reset by EnterPassword_FormClosing, so it blocks only the
        /// close that follows the failed check. A later Cancel or a corrected OK closes normally.
        /// </summary>
        private bool passwordsMismatch;
        private System.ComponentModel.Container components;
        private System.Windows.Forms.TextBox repeatPasswordTextBox;
        private System.Windows.Forms.Label repeatPasswordLabel;
        private System.Windows.Forms.CheckBox showPasswordCheckBox;
        private System.Windows.Forms.Label passwordLabel;
        private System.Windows.Forms.TextBox passwordTextBox;
        private UltraButton buttonOk;
        private UltraButton buttonCancel;
        private System.Windows.Forms.Label userNameLabel;
        private System.Windows.Forms.ComboBox userNameComboBox;

        #endregion

        #region Public methods

        public EditPasswords(uint maxPasswordLength, PasswordModeEnum passwordMode, UserNamesProvider userNamesProvider, int devicesCount = 1, string userName = null)
        {
            InitializeComponent();

            // The device count goes into the title format; it is 1 when the caller passes no
            // count.
            Text = string.Format(Resources.EditPasswordDialog_Title, devicesCount);

            TextBoxHelper.SetInvalidCharacters(this.passwordTextBox, DeviceTreeValidationProvider.ForbiddenPasswordCharacters, DeviceTreeValidationProvider.ForbiddenPasswordCharactersMessage, AllowedCharSet.Windows);

            // fill combo box with user names. 
            this.userNameComboBox.Items.Clear();
            this.userNameComboBox.Items.AddRange(userNamesProvider.GetUserNames(passwordMode));
            // The caller's name is preselected only if three things hold: it is non-empty, it is a
            // key in UserNames, and its item is in the list for this password mode. Otherwise the
            // "service" entry is chosen.
            this.userNameComboBox.SelectedItem = !string.IsNullOrEmpty(userName) && UserNamesProvider.UserNames.TryGetValue(userName, out var userNameItem) && this.userNameComboBox.Items.Contains(userNameItem) ?
                userNameItem : UserNamesProvider.UserNames["service"];

            // MaxLength applies to typed input only.
            this.passwordTextBox.MaxLength = (int)maxPasswordLength;
        }

        public string Password
        {
            get { return passwordTextBox.Text; }
        }

        public string UserName
        {
            get
            {
                // The cast assumes the selected item is a UserNameItem. The constructor always
                // assigns one, and the DropDownList style rules out free text.
                return ((UserNameItem)this.userNameComboBox.SelectedItem).UserName;
            }
        }

        #endregion

        #region Event handlers

        private void OnShowPasswordChanged(object sender, EventArgs e)
        {
            // Clearing the repeat field while it is disabled means no stale text stays behind in
            // it.
            if (showPasswordCheckBox.Checked)
            {
                repeatPasswordTextBox.Clear();
            }

            passwordTextBox.UseSystemPasswordChar = !showPasswordCheckBox.Checked;
            repeatPasswordTextBox.Enabled = !showPasswordCheckBox.Checked;
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            // The check is an exact ordinal comparison. It runs only while the repeat field is in
            // use, so in plain-text mode any password is accepted.
            if (!showPasswordCheckBox.Checked &&
                !String.Equals(passwordTextBox.Text, repeatPasswordTextBox.Text))
            {
                passwordsMismatch = true;
                MessageBox.ShowError(Resources.PasswordsDontMatchError);
            }
        }

        /// <summary>
        /// Runs after the OK click handler, because the button's DialogResult closes the form.
        /// Setting e.Cancel keeps the dialog open so the user can retype.
        /// </summary>
        private void EnterPassword_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            if (passwordsMismatch)
            {
                e.Cancel = true;
                passwordsMismatch = false;
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditPasswords));
            this.passwordLabel = new System.Windows.Forms.Label();
            this.passwordTextBox = new System.Windows.Forms.TextBox();
            this.buttonOk = new Infragistics.Win.Misc.UltraButton();
            this.buttonCancel = new Infragistics.Win.Misc.UltraButton();
            this.userNameLabel = new System.Windows.Forms.Label();
            this.userNameComboBox = new System.Windows.Forms.ComboBox();
            this.repeatPasswordTextBox = new System.Windows.Forms.TextBox();
            this.repeatPasswordLabel = new System.Windows.Forms.Label();
            this.showPasswordCheckBox = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // passwordLabel
            // 
            resources.ApplyResources(this.passwordLabel, "passwordLabel");
            this.passwordLabel.Name = "passwordLabel";
            // 
            // passwordTextBox
            // 
            resources.ApplyResources(this.passwordTextBox, "passwordTextBox");
            this.passwordTextBox.Name = "passwordTextBox";
            this.passwordTextBox.UseSystemPasswordChar = true;
            // 
            // buttonOk
            // 
            resources.ApplyResources(this.buttonOk, "buttonOk");
            this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;
            // 
            // userNameLabel
            // 
            resources.ApplyResources(this.userNameLabel, "userNameLabel");
            this.userNameLabel.Name = "userNameLabel";
            // 
            // userNameComboBox
            // 
            resources.ApplyResources(this.userNameComboBox, "userNameComboBox");
            this.userNameComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.userNameComboBox.FormattingEnabled = true;
            this.userNameComboBox.Name = "userNameComboBox";
            // 
            // repeatPasswordTextBox
            // 
            resources.ApplyResources(this.repeatPasswordTextBox, "repeatPasswordTextBox");
            this.repeatPasswordTextBox.Name = "repeatPasswordTextBox";
            this.repeatPasswordTextBox.UseSystemPasswordChar = true;
            // 
            // repeatPasswordLabel
            // 
            resources.ApplyResources(this.repeatPasswordLabel, "repeatPasswordLabel");
            this.repeatPasswordLabel.Name = "repeatPasswordLabel";
            // 
            // showPasswordCheckBox
            // 
            resources.ApplyResources(this.showPasswordCheckBox, "showPasswordCheckBox");
            this.showPasswordCheckBox.Name = "showPasswordCheckBox";
            this.showPasswordCheckBox.UseVisualStyleBackColor = true;
            this.showPasswordCheckBox.CheckedChanged += new System.EventHandler(this.OnShowPasswordChanged);
            // 
            // EnterPassword
            // 
            this.AcceptButton = this.buttonOk;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.showPasswordCheckBox);
            this.Controls.Add(this.repeatPasswordTextBox);
            this.Controls.Add(this.repeatPasswordLabel);
            this.Controls.Add(this.userNameComboBox);
            this.Controls.Add(this.userNameLabel);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.passwordTextBox);
            this.Controls.Add(this.passwordLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EnterPassword";
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.EnterPassword_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}

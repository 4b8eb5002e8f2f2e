/*
 * Dialog that collects a name, description, password and confirmation for a new group, and edits
 * the password policy in the SecuritySettingsDataObject the caller passes in. The constructor
 * fills label texts, masks the password boxes and stores the validator and settings. OnLoad sets
 * the titles, copies the policy into the check boxes and spinner, then computes the OK button
 * state. Each password edit reruns silent validation, and each policy-control change also writes
 * into securitySettings before doing so, which enables or disables OK. Clicking OK validates once
 * more without silence and closes with DialogResult.OK only when that passes; callers then read
 * the results through the internal properties.
 */
using System;
using System.Windows.Forms;
using Ixdalin.Vms.Config.UserAccessManagement.Interfaces;
using Ixdalin.Vms.Config.UserAccessManagement.Resources;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.UserManagement;

namespace Ixdalin.Vms.Config.UserAccessManagement
{
    internal partial class AddRemoteUserGroupForm : Form
    {
        #region Private field

        /// <summary>
        /// Checks the group name and the password pair; ValidateNewUserGroup uses it both for the
        /// live OK-button state and on OK click.
        /// </summary>
        private readonly IUserGroupValidator userGroupValidator;
        private readonly bool isFourEyesGroup;
        private readonly UserGroupType userGroupType;
        /// <summary>
        /// Policy object from the caller; the three policy properties read and write it directly,
        /// and it is handed to the password validator on every check.
        /// </summary>
        private readonly SecuritySettingsDataObject securitySettings;
        #endregion

        #region Constructors
        /// <summary>
        /// Label and check-box texts come from Resources after InitializeComponent, replacing what
        /// the designer applied; the policy controls are not filled until OnLoad.
        /// </summary>
        internal AddRemoteUserGroupForm(IUserGroupValidator userGroupValidator, string userGroupNameProposal, bool isFourEyesGroup, UserGroupType userGroupType, SecuritySettingsDataObject securitySettings)
        {
            InitializeComponent();
            this.passwordLabel.Text = Ixdalin.Vms.Config.UserAccessManagement.Resources.Resources.NEW_USERGROUP_REMOTE_KEYLABEL_TEXT;
            this.confirmPasswordLabel.Text = Ixdalin.Vms.Config.UserAccessManagement.Resources.Resources.NEW_USERGROUP_REMOTE_CONFIRMKEYLABEL_TEXT;
            this.strongPasswordPolicy.Text = Ixdalin.Vms.Config.UserAccessManagement.Resources.Resources.NEW_USERGROUP_REMOTE_STRONGKEYPOLICYCHECKBOX_TEXT;
            this.checkBoxMinPasswordLength.Text = Ixdalin.Vms.Config.UserAccessManagement.Resources.Resources.NEW_USERGROUP_REMOTE_MINKEYLENGTHCHECKBOX_TEXT;

            this.isFourEyesGroup = isFourEyesGroup;
            this.userGroupType = userGroupType;
            UserGroupName = userGroupNameProposal;
            passwordTextBox.UseSystemPasswordChar = true;
            confirmPasswordTextBox.UseSystemPasswordChar = true;

            this.userGroupValidator = userGroupValidator;
            this.securitySettings = securitySettings;
        }
        #endregion

        #region overrides
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            Text = UserGroupTypeUtility.DialogTitleNewUserGroup(this.userGroupType, this.isFourEyesGroup);
            groupBox1.Text = UserGroupTypeUtility.GroupBoxTitleNewUserGroup(this.userGroupType, this.isFourEyesGroup);

            // Assigning a Checked value that differs from the current one raises the
            // designer-wired CheckedChanged handlers, which write the same value back to
            // securitySettings and rerun the OK check.
            this.strongPasswordPolicy.Checked = this.PasswordComplexityCheckEnabled;
            this.checkBoxMinPasswordLength.Checked = this.MinimumPasswordLengthEnabled;
            // The designer bounds the spinner to 8 through 50, so a stored MinimumPasswordLength
            // outside that range makes NumericUpDown throw here.
            this.numericUpDownMinPasswordLength.Value = MinimumPasswordLength;

            // Sets the initial OK state; with both password boxes still empty, validation fails
            // and OK starts disabled.
            EnableDisableOkButton();
        }
        #endregion

        #region control properties
        internal SecuritySettingsDataObject SecuritySettings
        {
            get { return securitySettings; }
        }

        internal bool PasswordComplexityCheckEnabled
        {
            get
            {
                return securitySettings.PasswordComplexityCheckEnabled;
            }

            set
            {
                securitySettings.PasswordComplexityCheckEnabled = value;
            }
        }

        internal short MinimumPasswordLength
        {
            get
            {
                return securitySettings.MinimumPasswordLength;
            }

            set
            {
                securitySettings.MinimumPasswordLength = value;
            }
        }

        internal bool MinimumPasswordLengthEnabled
        {
            get
            {
                return securitySettings.MinimumPasswordLengthEnabled;
            }

            set
            {
                securitySettings.MinimumPasswordLengthEnabled = value;
            }
        }

        internal string UserGroupName
        {
            get
            {
                return userGroupNameTextBox.Text;
            }

            set
            {
                userGroupNameTextBox.Text = value;
            }
        }

        internal string UserGroupDescription
        {
            get
            {
                return userGroupDescriptionTextBox.Text;
            }

            set
            {
                userGroupDescriptionTextBox.Text = value;
            }
        }

        /// <summary>
        /// Exposes only the first password box; the confirmation text is used solely inside
        /// validation.
        /// </summary>
        internal string UserGroupPassword
        {
            get
            {
                return passwordTextBox.Text;
            }

            set
            {
                passwordTextBox.Text = value;
            }
        }
        #endregion control properties

        #region event handler
        private void OnCancelButtonClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void OnOkButtonClick(object sender, EventArgs e)
        {
            // Same checks as the live OK state but with silent set to false; on failure the dialog
            // stays open and DialogResult is left unchanged.
            if (!ValidateNewUserGroup(false))
            {
                return;
            }
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Stops at the first failure: name, then non-empty password, then non-empty confirmation,
        /// and only then the validator with the current policy. The silent flag is forwarded to the
        /// password check only.
        /// </summary>
        private bool ValidateNewUserGroup(bool silent)
        {
            if (!userGroupValidator.ValidateUserGroupName(userGroupNameTextBox.Text))
            {
                return false;
            }

            if (string.IsNullOrEmpty(passwordTextBox.Text))
            {
                return false;
            }

            if (string.IsNullOrEmpty(confirmPasswordTextBox.Text))
            {
                return false;
            }

            // The fourth argument is the MD5 hash PasswordUtility produces for an empty string.
            if (!userGroupValidator.ValidateUserGroupPasswords(passwordTextBox.Text, confirmPasswordTextBox.Text, securitySettings, PasswordUtility.EncryptPasswordMd5(string.Empty), silent))
            {
                return false;
            }
            return true;
        }

        private void OnPasswordTextBoxTextChanged(object sender, EventArgs e)
        {
            EnableDisableOkButton();
        }

        private void OnConfirmPasswordTextBoxTextChanged(object sender, EventArgs e)
        {
            EnableDisableOkButton();
        }

        private void OnNumericUpDownPasswordLengthValueChanged(object sender, EventArgs e)
        {
            // The decimal is cast to short, which fits because the spinner is bounded to 8..50;
            // for example 12 sets MinimumPasswordLength to 12 before the OK state is recomputed.
            this.MinimumPasswordLength = (short)this.numericUpDownMinPasswordLength.Value;
            EnableDisableOkButton();
        }

        private void OnEnforcePasswordComplexityCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            this.PasswordComplexityCheckEnabled = this.strongPasswordPolicy.Checked;
            EnableDisableOkButton();
        }

        private void OnMinPasswordLengthCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            this.MinimumPasswordLengthEnabled = this.checkBoxMinPasswordLength.Checked;
            // The spinner can be changed only while the minimum-length rule is switched on.
            this.numericUpDownMinPasswordLength.Enabled = this.checkBoxMinPasswordLength.Checked;
            EnableDisableOkButton();
        }

        private void EnableDisableOkButton()
        {
            // Runs after every password edit or policy change, passing silent as true, unlike
            // OnOkButtonClick.
            UserGroupOkButton.Enabled = ValidateNewUserGroup(true);
        }

        #endregion
    }
}

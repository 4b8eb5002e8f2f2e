/*
 * Provides the WinForms page for the remote-access settings of the user group picked in the host's
 * selection. OnActivate reads the selected group into the controls and then enables or disables
 * the whole page by permission. From that point the checkbox and numeric handlers write each
 * change straight into the group's SecuritySettings. The Apply button checks the two password
 * fields, reloads the group through the broker, runs the validator, and then stores the new
 * password on the group and its user profile. SelectionAccessor, Broker, UserGroupValidator,
 * ControlInformationData and UserTree must all be set before the page is activated or used.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Ixdalin.Vms.Config.UserAccessManagement;
using Ixdalin.Vms.Config.UserAccessManagement.Common;
using Ixdalin.Vms.Config.UserAccessManagement.Interfaces;
using Ixdalin.Vms.Config.UserAccessManagement.Resources;
using Ixdalin.Vms.Config.UserAccessManagement.UserAccessControlMainTab;
using Infragistics.Win.Misc;
using log4net;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.UserManagement;

namespace Ixdalin.Vms.Config.UserAccessManagement
{
    /// <summary>
    /// OnAccept and OnCancel do nothing, so every edit here reaches the selected group object as
    /// soon as it is made.
    /// </summary>
    internal class RemoteAccessControl : SpecialIxdalinControl, IUserGroupAccessControl, IObjectBrokerControl
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Assigned through the Broker property and read only by the Apply handler, which uses it
        /// to fetch the group again by Id.
        /// </summary>
        private ObjectRepository.ObjectBroker broker;
        /// <summary>
        /// Set through the SelectionAccessor setter; every handler reads the current group from its
        /// SelectedGroup.
        /// </summary>
        private ISelectionAccessor selectionAccessor;
        private UltraLabel generalInformationLabel;
        private UltraGroupBox generalInformationGroupBox;
        private UltraGroupBox propertiesGroupBox;
        private UltraLabel descriptionLabel;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor descriptionTextBox;
        private UltraGroupBox passwordGroupBox;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor confirmPasswordTextField;
        private UltraLabel confirmPasswordLabel;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor passwordTextField;
        private UltraLabel passwordLabel;
        private UltraButton applyButton;
        private UltraLabel passwordInformationLabel;
        private UltraGroupBox ultraGroupBox1;
        private Label labelHeaderPasswordPolicies;
        private CheckBox checkBoxEnforcePasswordComplexity;
        private NumericUpDown numericUpDownPasswordLength;
        private CheckBox checkBoxMinPasswordLength;
        private CheckBox checkBoxMaxInvalidLogonAttempts;
        private NumericUpDown numericUpDownMaxInvalidLogonAttempts;
        private UserAccountEnabledCheckbox checkBoxAccountEnabled;
        private UltraLabel labelAccountEnabledAdditionalInfo;
        private readonly System.ComponentModel.Container components;

        internal RemoteAccessControl()
        {
            InitializeComponent();

            this.generalInformationLabel.Text = Resources.Resources.RemoteAccessControl_generalInformationLabel_Text;
            this.checkBoxEnforcePasswordComplexity.Text = Resources.Resources.RemoteAccessControl_checkBoxEnforceKeyComplexity_Text;
            this.checkBoxMinPasswordLength.Text = Resources.Resources.RemoteAccessControl_checkBoxMinKeyLength_Text;
            this.passwordGroupBox.Text = Resources.Resources.RemoteAccessControl_keyGroupBox_Text;
            this.passwordLabel.Text = Resources.Resources.RemoteAccessControl_keyLabel_Text;
            this.confirmPasswordLabel.Text = Resources.Resources.RemoteAccessControl_confirmKeyLabel_Text;
            // Both password editors mask input with the platform's masking character, which
            // SystemPasswordChar reads at run time.
            this.passwordTextField.PasswordChar = SystemPasswordChar;
            this.confirmPasswordTextField.PasswordChar = SystemPasswordChar;

            // Fix label text alignment
            this.generalInformationLabel.Appearance.TextVAlign = Infragistics.Win.VAlign.Middle;
            // The general information box grows by 20 pixels and the properties box moves down by
            // the same 20, so the two boxes do not overlap.
            this.generalInformationGroupBox.Size = new Size(this.generalInformationGroupBox.Size.Width, this.generalInformationGroupBox.Size.Height + 20);
            this.propertiesGroupBox.Location = new Point(this.propertiesGroupBox.Location.X, this.propertiesGroupBox.Location.Y + 20);
            // Stays empty until the account-enabled checkbox reports text through the callback set
            // up in OnActivate.
            this.labelAccountEnabledAdditionalInfo.Text = string.Empty;
        }

        /// <summary>
        /// Runs the toolkit's group box setup again on three of the boxes each time the host
        /// appearance changes; the general information box is left out.
        /// </summary>
        public override void OnAppearanceChanged(Ixdalin.HostApplication.Api.Appearance appearance)
        {
            Ixdalin.Controls.Toolkit.GroupBoxHelper.Init(this.propertiesGroupBox);
            Ixdalin.Controls.Toolkit.GroupBoxHelper.Init(this.passwordGroupBox);
            Ixdalin.Controls.Toolkit.GroupBoxHelper.Init(this.ultraGroupBox1);
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RemoteAccessControl));
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            this.propertiesGroupBox = new Infragistics.Win.Misc.UltraGroupBox();
            this.labelAccountEnabledAdditionalInfo = new Infragistics.Win.Misc.UltraLabel();
            this.checkBoxAccountEnabled = new Ixdalin.Vms.Config.UserAccessManagement.UserAccountEnabledCheckbox();
            this.descriptionTextBox = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.descriptionLabel = new Infragistics.Win.Misc.UltraLabel();
            this.generalInformationGroupBox = new Infragistics.Win.Misc.UltraGroupBox();
            this.generalInformationLabel = new Infragistics.Win.Misc.UltraLabel();
            this.passwordGroupBox = new Infragistics.Win.Misc.UltraGroupBox();
            this.passwordInformationLabel = new Infragistics.Win.Misc.UltraLabel();
            this.applyButton = new Infragistics.Win.Misc.UltraButton();
            this.confirmPasswordTextField = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.confirmPasswordLabel = new Infragistics.Win.Misc.UltraLabel();
            this.passwordTextField = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.passwordLabel = new Infragistics.Win.Misc.UltraLabel();
            this.ultraGroupBox1 = new Infragistics.Win.Misc.UltraGroupBox();
            this.labelHeaderPasswordPolicies = new System.Windows.Forms.Label();
            this.checkBoxMaxInvalidLogonAttempts = new System.Windows.Forms.CheckBox();
            this.numericUpDownMaxInvalidLogonAttempts = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownPasswordLength = new System.Windows.Forms.NumericUpDown();
            this.checkBoxEnforcePasswordComplexity = new System.Windows.Forms.CheckBox();
            this.checkBoxMinPasswordLength = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.propertiesGroupBox)).BeginInit();
            this.propertiesGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.descriptionTextBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.generalInformationGroupBox)).BeginInit();
            this.generalInformationGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.passwordGroupBox)).BeginInit();
            this.passwordGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.confirmPasswordTextField)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.passwordTextField)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox1)).BeginInit();
            this.ultraGroupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaxInvalidLogonAttempts)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPasswordLength)).BeginInit();
            this.SuspendLayout();
            // 
            // propertiesGroupBox
            // 
            appearance1.BorderColor = System.Drawing.Color.DarkGray;
            this.propertiesGroupBox.Appearance = appearance1;
            this.propertiesGroupBox.Controls.Add(this.labelAccountEnabledAdditionalInfo);
            this.propertiesGroupBox.Controls.Add(this.checkBoxAccountEnabled);
            this.propertiesGroupBox.Controls.Add(this.descriptionTextBox);
            this.propertiesGroupBox.Controls.Add(this.descriptionLabel);
            resources.ApplyResources(this.propertiesGroupBox, "propertiesGroupBox");
            this.propertiesGroupBox.Name = "propertiesGroupBox";
            this.propertiesGroupBox.ViewStyle = Infragistics.Win.Misc.GroupBoxViewStyle.HeaderLikeOffice2003Outlook;
            // 
            // labelAccountEnabledAdditionalInfo
            // 
            resources.ApplyResources(this.labelAccountEnabledAdditionalInfo, "labelAccountEnabledAdditionalInfo");
            this.labelAccountEnabledAdditionalInfo.BackColorInternal = System.Drawing.Color.Transparent;
            this.labelAccountEnabledAdditionalInfo.Name = "labelAccountEnabledAdditionalInfo";
            // 
            // checkBoxAccountEnabled
            // 
            resources.ApplyResources(this.checkBoxAccountEnabled, "checkBoxAccountEnabled");
            this.checkBoxAccountEnabled.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxAccountEnabled.Name = "checkBoxAccountEnabled";
            this.checkBoxAccountEnabled.UseVisualStyleBackColor = false;
            // 
            // descriptionTextBox
            // 
            resources.ApplyResources(this.descriptionTextBox, "descriptionTextBox");
            this.descriptionTextBox.Name = "descriptionTextBox";
            this.descriptionTextBox.ValueChanged += new System.EventHandler(this.OnDescriptionValueChanged);
            // 
            // descriptionLabel
            // 
            this.descriptionLabel.BackColorInternal = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.descriptionLabel, "descriptionLabel");
            this.descriptionLabel.Name = "descriptionLabel";
            // 
            // generalInformationGroupBox
            // 
            this.generalInformationGroupBox.BackColorInternal = System.Drawing.Color.Transparent;
            this.generalInformationGroupBox.Controls.Add(this.generalInformationLabel);
            resources.ApplyResources(this.generalInformationGroupBox, "generalInformationGroupBox");
            this.generalInformationGroupBox.Name = "generalInformationGroupBox";
            // 
            // generalInformationLabel
            // 
            resources.ApplyResources(this.generalInformationLabel, "generalInformationLabel");
            resources.ApplyResources(appearance2, "appearance2");
            this.generalInformationLabel.Appearance = appearance2;
            this.generalInformationLabel.BackColorInternal = System.Drawing.Color.Transparent;
            this.generalInformationLabel.Name = "generalInformationLabel";
            // 
            // passwordGroupBox
            // 
            appearance3.BorderColor = System.Drawing.Color.DarkGray;
            this.passwordGroupBox.Appearance = appearance3;
            this.passwordGroupBox.Controls.Add(this.passwordInformationLabel);
            this.passwordGroupBox.Controls.Add(this.applyButton);
            this.passwordGroupBox.Controls.Add(this.confirmPasswordTextField);
            this.passwordGroupBox.Controls.Add(this.confirmPasswordLabel);
            this.passwordGroupBox.Controls.Add(this.passwordTextField);
            this.passwordGroupBox.Controls.Add(this.passwordLabel);
            resources.ApplyResources(this.passwordGroupBox, "passwordGroupBox");
            this.passwordGroupBox.Name = "passwordGroupBox";
            this.passwordGroupBox.ViewStyle = Infragistics.Win.Misc.GroupBoxViewStyle.HeaderLikeOffice2003Outlook;
            // 
            // passwordInformationLabel
            // 
            this.passwordInformationLabel.BackColorInternal = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.passwordInformationLabel, "passwordInformationLabel");
            this.passwordInformationLabel.Name = "passwordInformationLabel";
            // 
            // applyButton
            // 
            resources.ApplyResources(this.applyButton, "applyButton");
            this.applyButton.Name = "applyButton";
            this.applyButton.Click += new System.EventHandler(this.OnApplyButtonClick);
            // 
            // confirmPasswordTextField
            // 
            resources.ApplyResources(this.confirmPasswordTextField, "confirmPasswordTextField");
            this.confirmPasswordTextField.Name = "confirmPasswordTextField";
            // 
            // confirmPasswordLabel
            // 
            this.confirmPasswordLabel.BackColorInternal = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.confirmPasswordLabel, "confirmPasswordLabel");
            this.confirmPasswordLabel.Name = "confirmPasswordLabel";
            // 
            // passwordTextField
            // 
            resources.ApplyResources(this.passwordTextField, "passwordTextField");
            this.passwordTextField.Name = "passwordTextField";
            // 
            // passwordLabel
            // 
            this.passwordLabel.BackColorInternal = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.passwordLabel, "passwordLabel");
            this.passwordLabel.Name = "passwordLabel";
            // 
            // ultraGroupBox1
            // 
            appearance4.BorderColor = System.Drawing.Color.DarkGray;
            this.ultraGroupBox1.Appearance = appearance4;
            this.ultraGroupBox1.Controls.Add(this.labelHeaderPasswordPolicies);
            this.ultraGroupBox1.Controls.Add(this.checkBoxMaxInvalidLogonAttempts);
            this.ultraGroupBox1.Controls.Add(this.numericUpDownMaxInvalidLogonAttempts);
            this.ultraGroupBox1.Controls.Add(this.numericUpDownPasswordLength);
            this.ultraGroupBox1.Controls.Add(this.checkBoxEnforcePasswordComplexity);
            this.ultraGroupBox1.Controls.Add(this.checkBoxMinPasswordLength);
            resources.ApplyResources(this.ultraGroupBox1, "ultraGroupBox1");
            this.ultraGroupBox1.Name = "ultraGroupBox1";
            this.ultraGroupBox1.ViewStyle = Infragistics.Win.Misc.GroupBoxViewStyle.HeaderLikeOffice2003Outlook;
            // 
            // labelHeaderPasswordPolicies
            // 
            resources.ApplyResources(this.labelHeaderPasswordPolicies, "labelHeaderPasswordPolicies");
            this.labelHeaderPasswordPolicies.BackColor = System.Drawing.Color.Transparent;
            this.labelHeaderPasswordPolicies.Name = "labelHeaderPasswordPolicies";
            // 
            // checkBoxMaxInvalidLogonAttempts
            // 
            this.checkBoxMaxInvalidLogonAttempts.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.checkBoxMaxInvalidLogonAttempts, "checkBoxMaxInvalidLogonAttempts");
            this.checkBoxMaxInvalidLogonAttempts.Name = "checkBoxMaxInvalidLogonAttempts";
            this.checkBoxMaxInvalidLogonAttempts.UseVisualStyleBackColor = false;
            this.checkBoxMaxInvalidLogonAttempts.CheckedChanged += new System.EventHandler(this.CheckBoxLockoutThresholdCheckedChanged);
            // 
            // numericUpDownMaxInvalidLogonAttempts
            // 
            resources.ApplyResources(this.numericUpDownMaxInvalidLogonAttempts, "numericUpDownMaxInvalidLogonAttempts");
            this.numericUpDownMaxInvalidLogonAttempts.Maximum = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.numericUpDownMaxInvalidLogonAttempts.Minimum = new decimal(new int[] {
            3,
            0,
            0,
            0});
            this.numericUpDownMaxInvalidLogonAttempts.Name = "numericUpDownMaxInvalidLogonAttempts";
            this.numericUpDownMaxInvalidLogonAttempts.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numericUpDownMaxInvalidLogonAttempts.ValueChanged += new System.EventHandler(this.NumericUpDownThresholdValueChanged);
            // 
            // numericUpDownPasswordLength
            // 
            resources.ApplyResources(this.numericUpDownPasswordLength, "numericUpDownPasswordLength");
            this.numericUpDownPasswordLength.Maximum = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.numericUpDownPasswordLength.Minimum = new decimal(new int[] {
            8,
            0,
            0,
            0});
            this.numericUpDownPasswordLength.Name = "numericUpDownPasswordLength";
            this.numericUpDownPasswordLength.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numericUpDownPasswordLength.ValueChanged += new System.EventHandler(this.NumericUpDownPwLengthValueChanged);
            // 
            // checkBoxEnforcePasswordComplexity
            // 
            this.checkBoxEnforcePasswordComplexity.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxEnforcePasswordComplexity.Checked = true;
            this.checkBoxEnforcePasswordComplexity.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.checkBoxEnforcePasswordComplexity, "checkBoxEnforcePasswordComplexity");
            this.checkBoxEnforcePasswordComplexity.Name = "checkBoxEnforcePasswordComplexity";
            this.checkBoxEnforcePasswordComplexity.UseVisualStyleBackColor = false;
            this.checkBoxEnforcePasswordComplexity.CheckedChanged += new System.EventHandler(this.CheckBoxPasswordComplexityCheckedChanged);
            // 
            // checkBoxMinPasswordLength
            // 
            this.checkBoxMinPasswordLength.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxMinPasswordLength.Checked = true;
            this.checkBoxMinPasswordLength.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.checkBoxMinPasswordLength, "checkBoxMinPasswordLength");
            this.checkBoxMinPasswordLength.Name = "checkBoxMinPasswordLength";
            this.checkBoxMinPasswordLength.UseVisualStyleBackColor = false;
            this.checkBoxMinPasswordLength.CheckedChanged += new System.EventHandler(this.checkBoxMinPasswordLengthCheckedChanged);
            // 
            // RemoteAccessControl
            // 
            this.Controls.Add(this.ultraGroupBox1);
            this.Controls.Add(this.passwordGroupBox);
            this.Controls.Add(this.generalInformationGroupBox);
            this.Controls.Add(this.propertiesGroupBox);
            resources.ApplyResources(this, "$this");
            this.Name = "RemoteAccessControl";
            ((System.ComponentModel.ISupportInitialize)(this.propertiesGroupBox)).EndInit();
            this.propertiesGroupBox.ResumeLayout(false);
            this.propertiesGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.descriptionTextBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.generalInformationGroupBox)).EndInit();
            this.generalInformationGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.passwordGroupBox)).EndInit();
            this.passwordGroupBox.ResumeLayout(false);
            this.passwordGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.confirmPasswordTextField)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.passwordTextField)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox1)).EndInit();
            this.ultraGroupBox1.ResumeLayout(false);
            this.ultraGroupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaxInvalidLogonAttempts)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPasswordLength)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        #region IUserGroupAccessControl Members

        /// <summary>
        /// The setter discards the value; this page gets its data from the selection accessor
        /// instead.
        /// </summary>
        public IUserAccessModelProvider ModelProvider
        {
            set { /*nothing to do */ }
        }

        public ISelectionAccessor SelectionAccessor
        {
            set
            {
                selectionAccessor = value;
            }
        }

        public void OnCancel()
        {
            //nothing to do
        }

        public Guid HelpId
        {
            get { return new Guid("{D3904D0A-0660-4bab-A589-4F2DEA8EE96E}"); }
        }

        public void OnAccept()
        {
            //nothing to do
        }

        /// <summary>
        /// If there is no selected group, the page keeps its previous values and is not restricted
        /// again.
        /// </summary>
        public void OnActivate()
        {
            logger.InfoFormat(MethodBase.GetCurrentMethod().Name);

            UserGroupBaseDataObject selectedUserGroupBaseDataObject;
            if (!UserGroupTabHelper.TryGetSelectedUserGroup(selectionAccessor, out selectedUserGroupBaseDataObject))
            {
                logger.InfoFormat("ISelectionAccessor provided null for Selected User Group - Swallowed OnActivate.");
                return;
            }

            // Assigning Text raises OnDescriptionValueChanged, which writes the same description
            // back to the group.
            this.descriptionTextBox.Text = this.selectionAccessor.SelectedGroup.Description;
            this.descriptionTextBox.Focus();

            // Empties both password fields and sets the info label from the group's current
            // password state.
            this.ClearPasswordTextFields(this.selectionAccessor.SelectedGroup);

            // The security settings and the account-enabled checkbox are loaded only for a
            // UserGroupDataObject. For other group types these controls keep whatever they showed
            // before.
            var currentDataObject = selectedUserGroupBaseDataObject as UserGroupDataObject;
            if (currentDataObject != null)
            {
                var securitySettings = selectedUserGroupBaseDataObject.SecuritySettings;
                var userAccountViewModel = new UserAccountEnabledModel(selectedUserGroupBaseDataObject.UserProfile, null, null);
                // The checkbox passes its explanatory text to the lambda, which shows it in the
                // extra label. UserTree.UpdateCurrentNode is handed over as the refresh callback,
                // so UserTree must be set first.
                checkBoxAccountEnabled.UpdateControl(userAccountViewModel,
                    info =>
                    {
                        labelAccountEnabledAdditionalInfo.Text = info;
                    }, UserTree.UpdateCurrentNode);

                // Each assignment raises that control's change handler, which writes the value
                // back into the same SecuritySettings. The numeric boxes accept only 8–50 for
                // length and 3–20 for the threshold, so a stored value outside those ranges makes
                // the Value setter throw.
                this.checkBoxEnforcePasswordComplexity.Checked = securitySettings.PasswordComplexityCheckEnabled;
                this.checkBoxMinPasswordLength.Checked = securitySettings.MinimumPasswordLengthEnabled;
                this.numericUpDownPasswordLength.Value = securitySettings.MinimumPasswordLength;
                this.checkBoxMaxInvalidLogonAttempts.Checked = securitySettings.AccountLockoutThresholdEnabled;
                this.numericUpDownMaxInvalidLogonAttempts.Value = securitySettings.AccountLockoutThreshold;
            }

            // Runs last so the page's Enabled state matches the group that was just loaded.
            this.RestrictControls();
        }

        /// <summary>
        /// A logged-on admin always gets an enabled page. Any other user needs permission to
        /// configure user groups, and the selected group must be neither the admin group nor the
        /// user's own login group. If any of these checks fails, the whole control is disabled.
        /// </summary>
        private void RestrictControls()
        {
            var isRemoteAccessEnabled = ControlInformationData.IsLoggedOnUserAdmin ||
                                        (PermissionChecker.CanLoginUserConfigureUserGroups() &&
                                            !PermissionChecker.IsAdminGroupSelected(selectionAccessor) &&
                                            !PermissionChecker.IsLoginUserGroupSelected(selectionAccessor, ControlInformationData.CurrentLoginGroup));
            Enabled = isRemoteAccessEnabled;
        }

        /// <summary>
        /// Each numeric box is usable only while its checkbox is checked. Unchecking "minimum
        /// length" greys out the length box but leaves its value in place.
        /// </summary>
        private void SetControlsEnabledState()
        {
            this.numericUpDownPasswordLength.Enabled = this.checkBoxMinPasswordLength.Checked;
            this.numericUpDownMaxInvalidLogonAttempts.Enabled = this.checkBoxMaxInvalidLogonAttempts.Checked;
        }

        private void OnDescriptionValueChanged(object sender, EventArgs e)
        {
            // The Enabled check stops the description from being written back while the page is
            // restricted.
            if (this.selectionAccessor.SelectedGroup != null && this.descriptionTextBox.Enabled)
            {
                this.selectionAccessor.SelectedGroup.Description = this.descriptionTextBox.Text;
            }
        }

        /// <summary>
        /// The order is: compare the two entries, reload the group, validate, update the profile,
        /// then store or clear the group password. A failure at any step returns before anything is
        /// changed.
        /// </summary>
        private void OnApplyButtonClick(object sender, EventArgs e)
        {
            if (this.selectionAccessor.SelectedGroup != null)
            {
                var password = passwordTextField.Text;
                var passwordConfirmation = confirmPasswordTextField.Text;
                if (password != passwordConfirmation)
                {
                    Ixdalin.HostApplication.GuiHost.MessageBox.Show(Resources.Resources.MESSAGE_KEY_NOT_MATCHING);
                    return;
                }

                // The group is read again from the broker by Id. The checks run against that
                // broker copy, while the changes are written to the selected object.
                var userGroup = broker.GetObjectById(selectionAccessor.SelectedGroup.Id) as UserGroupBaseDataObject;
                if (userGroup == null)
                {
                    Ixdalin.HostApplication.GuiHost.MessageBox.Show(Resources.Resources.MESSAGE_NO_GROUP_AVAILABLE);
                    return;
                }

                // Compares the new password with the group's stored RemoteUserGroupPassword. When
                // it returns false, this handler stops without showing a message of its own.
                var passwordsValid = UserGroupValidator.ValidateUserGroupPasswords(userGroup, password, selectionAccessor.SelectedGroup.RemoteUserGroupPassword, false);
                if (!passwordsValid)
                {
                    return;
                }

                var userProfile = selectionAccessor.SelectedGroup.UserProfile;
                // A successful set also puts the profile's wrong-password counter back to 0.
                userProfile.SetPassword(password);
                userProfile.WrongPasswordCounter = 0;
                // Applying an empty password in both fields removes the stored group password
                // instead of saving an empty value.
                if (string.IsNullOrEmpty(password))
                {
                    selectionAccessor.SelectedGroup.RemoteUserGroupPassword = null;
                    Ixdalin.HostApplication.GuiHost.MessageBox.Show(Resources.Resources.KEY_REMOVED);
                }
                else
                {
                    selectionAccessor.SelectedGroup.RemoteUserGroupPassword = PasswordUtility.EncryptPasswordMd5(password);
                    Ixdalin.HostApplication.GuiHost.MessageBox.Show(Resources.Resources.KEY_CHANGED_SUCCESSFULLY);
                }

                // Clears the fields again so the label now shows the new set or removed state.
                this.ClearPasswordTextFields(this.selectionAccessor.SelectedGroup);
            }
            else
            {
                Ixdalin.HostApplication.GuiHost.MessageBox.Show(Resources.Resources.PROMPT_SELECT_GROUP);
            }
        }

        private void ClearPasswordTextFields(UserGroupBaseDataObject userGroupDataObject)
        {
            this.passwordTextField.Text = string.Empty;
            this.confirmPasswordTextField.Text = string.Empty;
            // The label text depends only on whether RemoteUserGroupPassword is null. In both
            // cases the group's InternalName is put into the resource format string.
            this.passwordInformationLabel.Text = userGroupDataObject.RemoteUserGroupPassword == null
                ? string.Format(Resources.Resources.REMOTEUSERGROUP_KEY_NOT_SET_INFORMATION,
                    userGroupDataObject.InternalName)
                : string.Format(Resources.Resources.REMOTEUSERGROUP_KEY_SET_INFORMATION, userGroupDataObject.InternalName);
        }

        /// <summary>
        /// A new TextBox with UseSystemPasswordChar is created on every read just to ask it for its
        /// PasswordChar.
        /// </summary>
        private static char SystemPasswordChar
        {
            get
            {
                var passwordCharHelper = new TextBox() { UseSystemPasswordChar = true };
                return passwordCharHelper.PasswordChar;
            }
        }

        public ObjectRepository.ObjectBroker Broker
        {
            get
            {
                return this.broker;
            }
            set
            {
                this.broker = value;
            }
        }

        /// <summary>
        /// Must be assigned before Apply is clicked, because the Apply handler calls it without a
        /// null check.
        /// </summary>
        internal IUserGroupValidator UserGroupValidator { get; set; }

        /// <summary>
        /// The explicit interface member passes straight through to the control's own Visible
        /// property.
        /// </summary>
        bool IUserGroupAccessControl.Visible
        {
            get
            {
                return Visible;
            }

            set
            {
                Visible = value;
            }
        }

        #endregion

        private void CheckBoxLockoutThresholdCheckedChanged(object sender, System.EventArgs e)
        {
            // Stores the checkbox state on the group right away, then updates which numeric boxes
            // are enabled.
            this.selectionAccessor.SelectedGroup.SecuritySettings.AccountLockoutThresholdEnabled = this.checkBoxMaxInvalidLogonAttempts.Checked;
            this.numericUpDownMaxInvalidLogonAttempts.Enabled = this.checkBoxMaxInvalidLogonAttempts.Checked;
            SetControlsEnabledState();
        }

        private void CheckBoxPasswordComplexityCheckedChanged(object sender, System.EventArgs e)
        {
            ObjectRepository.Packages.UserManagement.UserGroupBaseDataObject selectedUserGroup2 = selectionAccessor.SelectedGroup;
            // Only the group's complexity flag changes; no other control depends on this checkbox.
            selectedUserGroup2.SecuritySettings.PasswordComplexityCheckEnabled = this.checkBoxEnforcePasswordComplexity.Checked;
        }

        private void checkBoxMinPasswordLengthCheckedChanged(object sender, EventArgs e)
        {
            this.selectionAccessor.SelectedGroup.SecuritySettings.MinimumPasswordLengthEnabled = this.checkBoxMinPasswordLength.Checked;

            this.SetControlsEnabledState();
        }

        private void NumericUpDownPwLengthValueChanged(object sender, EventArgs e)
        {
            // The decimal is cast to short; the allowed range of 8–50 always fits.
            this.selectionAccessor.SelectedGroup.SecuritySettings.MinimumPasswordLength = (short)this.numericUpDownPasswordLength.Value;
        }

        private void NumericUpDownThresholdValueChanged(object sender, EventArgs e)
        {
            // The decimal is cast to short; the allowed range of 3–20 always fits.
            this.selectionAccessor.SelectedGroup.SecuritySettings.AccountLockoutThreshold = (short)this.numericUpDownMaxInvalidLogonAttempts.Value;
        }

        #region Properties

        /// <summary>
        /// RestrictControls reads the logged-on admin flag and the current login group from here.
        /// </summary>
        public ControlInformationData ControlInformationData { get; set; }

        /// <summary>
        /// Passed to the account-enabled checkbox so it can refresh the current tree node.
        /// </summary>
        public UserAccessControl UserTree { get; set; }

        #endregion
    }
}

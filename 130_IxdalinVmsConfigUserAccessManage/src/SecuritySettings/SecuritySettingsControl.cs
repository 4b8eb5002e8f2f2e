/*
 * Edits the password and account-lockout policy of the group chosen through the selection
 * accessor. OnActivate detaches the change handlers, copies the group's SecuritySettings into
 * check boxes and spinners, and then reattaches the handlers. After that, each user edit is
 * written straight into that same settings object by its handler. SetControlsEnabledState enables
 * each spinner only while its check box is checked. RestrictControls then enables or disables the
 * whole page from the logged-on user's rights. The selection accessor and ControlInformationData
 * must be assigned before OnActivate is called.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ixdalin.Vms.Config.UserAccessManagement.UserAccessControlMainTab;
using Ixdalin.Vms.Config.UserAccessManagement.Interfaces;
using ObjectRepository.Packages.UserManagement;
using Infragistics.Win.Misc;
using Ixdalin.Vms.Config.UserAccessManagement.Common;


namespace Ixdalin.Vms.Config.UserAccessManagement.SecuritySettings
{
    class SecuritySettingsControl : SpecialIxdalinControl, IUserGroupAccessControl, IObjectBrokerControl
    {
        /// <summary>
        /// Held only so it can be handed back through the Broker property.
        /// </summary>
        private ObjectRepository.ObjectBroker broker;
        /// <summary>
        /// Source of the group being edited; every change handler reads SelectedGroup through it,
        /// so the handlers assume a group is selected whenever they fire.
        /// </summary>
        private ISelectionAccessor selectionAccessor;
        private IUserAccessModelProvider modelProvider;

        public SecuritySettingsControl()
        {
            InitializeComponent();
            // Handlers are attached once here. OnActivate removes and re-adds them in matching
            // pairs, so each one stays subscribed exactly once.
            RegisterEventHandler(true);
        }

        #region requested interface(s)

        public IUserAccessModelProvider ModelProvider
        {
            set { modelProvider = value; }
        }

        #endregion

        #region provided interface(s)

        public ISelectionAccessor SelectionAccessor
        {
            set { selectionAccessor = value; }
        }

        /// <summary>
        /// Explicit interface mapping onto the control's own Visible property.
        /// </summary>
        bool IUserGroupAccessControl.Visible
        {
            get { return Visible; }
            set { Visible = value; }
        }

        /// <summary>
        /// Edits have already been written into the selected group's settings by the handlers, so
        /// nothing is committed here.
        /// </summary>
        public void OnAccept()
        {
        }

        /// <summary>
        /// Read by RestrictControls for the admin flag and the current login group, so it must be
        /// set before OnActivate.
        /// </summary>
        public ControlInformationData ControlInformationData { get; set; }

        public void OnActivate()
        {
            UserGroupBaseDataObject selectedUserGroup = selectionAccessor.SelectedGroup;
            // With no selection nothing is loaded and RestrictControls is skipped, so the page
            // is disabled until a group is selected.
            if (selectedUserGroup == null)
            {
                Enabled = false;
                return;
            }

            // Detaching first stops the Checked and Value assignments below from firing handlers
            // that would write back and cascade. For example, the threshold handler would
            // overwrite the loaded duration and reset-span check states with its own state.
            RegisterEventHandler(false);

            // Only a UserGroupDataObject is loaded. Any other UserGroupBaseDataObject leaves the
            // previous values in the controls, but RestrictControls still runs for it.
            if (selectedUserGroup is UserGroupDataObject)
            {
                SecuritySettingsDataObject settings = selectedUserGroup.SecuritySettings;

                checkBoxEnforcePasswordComplexity.Checked = settings.PasswordComplexityCheckEnabled;
                checkBoxMinPasswordLength.Checked = settings.MinimumPasswordLengthEnabled;
                // NumericUpDown.Value throws if the setting lies outside the spinner's
                // Minimum–Maximum (8–50 here). This spinner's handler is wired in
                // InitializeComponent and stays attached, so this assignment also writes the value
                // back to MinimumPasswordLength.
                numericUpDownPasswordLength.Value = settings.MinimumPasswordLength;
                checkBoxMaxPasswordAgeInDays.Checked =
                    settings.MaximumPasswordAgeCheckEnabled;
                numericUpDownMaxPasswordAgeInDays.Value = settings.MaximumPasswordAgeInDays;
                checkBoxNumberOfPasswordsInHistory.Checked = settings.PasswordHistoryEnabled;
                numericUpDownNumberOfPasswordsInHistory.Value = settings.PasswordHistoryCapacity;
                checkBoxMaxInvalidLogonAttempts.Checked =
                    settings.AccountLockoutThresholdEnabled;
                numericUpDownMaxInvalidLogonAttempts.Value = settings.AccountLockoutThreshold;
                checkBoxAccountLockoutDuration.Checked = settings.AccountLockoutDurationEnabled;
                numericUpDownAccountLockoutDuration.Value =
                    settings.AccountLockoutDurationInMinutes;
                checkBoxAccountLockoutCounterResetTimeSpanEnabled.Checked =
                    settings.AccountLockoutCounterResetTimeSpanEnabled;
                numericUpDownAccountLockoutCounterResetTimeSpan.Value =
                    settings.AccountLockoutCounterResetTimeSpanInMinutes;
                checkBoxDisableOfflineClientFeature.Checked = settings.OfflineClientDisabled;
                // Needed because no CheckedChanged handler ran during loading, so the enabled
                // states would otherwise still reflect the previous group.
                SetControlsEnabledState();
            }

            RegisterEventHandler(true);
            // Runs last so its decision overrides the Enabled state for the whole page, including
            // the disabled state from an earlier empty selection.
            RestrictControls();
        }

        /// <summary>
        /// An admin may always edit. Any other user needs the right to configure groups, and
        /// neither the admin group nor the user's own login group may be selected. For example, a
        /// non-admin with that right who selects their own login group gets a disabled page.
        /// </summary>
        private void RestrictControls()
        {
            bool enabled = ControlInformationData.IsLoggedOnUserAdmin
                           ||
                           (PermissionChecker.CanLoginUserConfigureUserGroups() && !
                            PermissionChecker.IsAdminGroupSelected(selectionAccessor) &&
                            !PermissionChecker.IsLoginUserGroupSelected(selectionAccessor,
                                                                        ControlInformationData
                                                                            .CurrentLoginGroup));
            Enabled = enabled;
        }

        public void OnCancel()
        {
        }

        public ObjectRepository.ObjectBroker Broker
        {
            get { return broker; }
            set { broker = value; }
        }

        #endregion

        /// <summary>
        /// Adds or removes the same set of handlers in pairs, so a register call and an unregister
        /// call balance each other. The password-length spinner is missing from this set because it
        /// is wired in InitializeComponent.
        /// </summary>
        private void RegisterEventHandler(bool register)
        {
            if (register)
            {
                checkBoxNumberOfPasswordsInHistory.CheckedChanged += 
                    CheckBoxHistoryCheckedChanged;
                numericUpDownNumberOfPasswordsInHistory.ValueChanged += 
                    NumericUpDownPasswordHistoryLengthValueChanged;
                checkBoxMaxPasswordAgeInDays.CheckedChanged += 
                    CheckBoxMaxAgeCheckedChanged;
                numericUpDownMaxPasswordAgeInDays.ValueChanged +=
                    NumericUpDownAgeValueChanged;
                checkBoxMaxInvalidLogonAttempts.CheckedChanged +=
                    CheckBoxLockoutThresholdCheckedChanged;
                numericUpDownMaxInvalidLogonAttempts.ValueChanged +=
                    NumericUpDownThresholdValueChanged;
                checkBoxAccountLockoutDuration.CheckedChanged +=
                    CheckBoxAccountLockoutDurationCheckedChanged;
                numericUpDownAccountLockoutDuration.ValueChanged +=
                    NumericUpDownAccountLockoutDurationValueChanged;
                checkBoxAccountLockoutCounterResetTimeSpanEnabled.CheckedChanged +=
                    CheckBoxAccountLockoutCounterResetTimeSpanEnabledCheckedChanged;
                numericUpDownAccountLockoutCounterResetTimeSpan.ValueChanged +=
                    NumericUpDownAccountLockoutCounterResetTimeSpanValueChanged;
                checkBoxEnforcePasswordComplexity.CheckedChanged +=
                    CheckBoxPasswordComplexityCheckedChanged;
                checkBoxDisableOfflineClientFeature.CheckedChanged +=
                    CheckBoxDisableOfflineClientCheckedChanged;
                checkBoxMinPasswordLength.CheckedChanged +=
                    checkBoxMinPasswordLengthCheckedChanged;
            }
            else
            {
                checkBoxNumberOfPasswordsInHistory.CheckedChanged -= 
                    CheckBoxHistoryCheckedChanged;
                numericUpDownNumberOfPasswordsInHistory.ValueChanged -= 
                    NumericUpDownPasswordHistoryLengthValueChanged;
                checkBoxMaxPasswordAgeInDays.CheckedChanged -= 
                    CheckBoxMaxAgeCheckedChanged;
                numericUpDownMaxPasswordAgeInDays.ValueChanged -=
                    NumericUpDownAgeValueChanged;
                checkBoxMaxInvalidLogonAttempts.CheckedChanged -=
                    CheckBoxLockoutThresholdCheckedChanged;
                numericUpDownMaxInvalidLogonAttempts.ValueChanged -=
                    NumericUpDownThresholdValueChanged;
                checkBoxAccountLockoutDuration.CheckedChanged -=
                    CheckBoxAccountLockoutDurationCheckedChanged;
                numericUpDownAccountLockoutDuration.ValueChanged -=
                    NumericUpDownAccountLockoutDurationValueChanged;
                checkBoxAccountLockoutCounterResetTimeSpanEnabled.CheckedChanged -=
                    CheckBoxAccountLockoutCounterResetTimeSpanEnabledCheckedChanged;
                numericUpDownAccountLockoutCounterResetTimeSpan.ValueChanged -=
                    NumericUpDownAccountLockoutCounterResetTimeSpanValueChanged;
                checkBoxEnforcePasswordComplexity.CheckedChanged -=
                    CheckBoxPasswordComplexityCheckedChanged;
                checkBoxDisableOfflineClientFeature.CheckedChanged -=
                    CheckBoxDisableOfflineClientCheckedChanged;
                checkBoxMinPasswordLength.CheckedChanged -=
                    checkBoxMinPasswordLengthCheckedChanged;
            }
        }

        /// <summary>
        /// Derives each dependent control's Enabled state from the Checked state of its check box.
        /// The lockout duration and reset-span check boxes, and their spinners, therefore become
        /// usable only after the threshold check box is checked.
        /// </summary>
        private void SetControlsEnabledState()
        {
            checkBoxAccountLockoutDuration.Enabled = checkBoxMaxInvalidLogonAttempts.Checked;
            checkBoxAccountLockoutCounterResetTimeSpanEnabled.Enabled =
                checkBoxMaxInvalidLogonAttempts.Checked;
            numericUpDownPasswordLength.Enabled = checkBoxMinPasswordLength.Checked;
            numericUpDownMaxInvalidLogonAttempts.Enabled =
                checkBoxMaxInvalidLogonAttempts.Checked;
            numericUpDownMaxPasswordAgeInDays.Enabled = checkBoxMaxPasswordAgeInDays.Checked;
            numericUpDownNumberOfPasswordsInHistory.Enabled =
                checkBoxNumberOfPasswordsInHistory.Checked;
            numericUpDownAccountLockoutDuration.Enabled =
                checkBoxAccountLockoutDuration.Checked;
            numericUpDownAccountLockoutCounterResetTimeSpan.Enabled =
                checkBoxAccountLockoutCounterResetTimeSpanEnabled.Checked;
        }

        /// <summary>
        /// Returns the same fixed GUID on every call.
        /// </summary>
        public Guid HelpId
        {
            get { return new Guid("{FB5AB7A8-CA97-4986-9CDA-82FB2DBD2259}"); }
        }

        #region Event Handling

        /// <summary>
        /// Besides storing its own flag, this handler forces the duration and reset-span check
        /// boxes to the same state. When that changes their Checked value, their own handlers fire
        /// and store AccountLockoutDurationEnabled and AccountLockoutCounterResetTimeSpanEnabled.
        /// For example, unchecking the threshold clears all three flags.
        /// </summary>
        private void CheckBoxLockoutThresholdCheckedChanged(object sender, EventArgs e)
        {
            selectionAccessor.SelectedGroup.SecuritySettings
                .AccountLockoutThresholdEnabled = checkBoxMaxInvalidLogonAttempts.Checked;
            numericUpDownMaxInvalidLogonAttempts.Enabled =
                checkBoxMaxInvalidLogonAttempts.Checked;
            checkBoxAccountLockoutDuration.Checked = checkBoxMaxInvalidLogonAttempts.Checked;
            checkBoxAccountLockoutCounterResetTimeSpanEnabled.Checked =
                checkBoxMaxInvalidLogonAttempts.Checked;
            SetControlsEnabledState();
        }

        private void CheckBoxMaxAgeCheckedChanged(object sender, EventArgs e)
        {
            selectionAccessor.SelectedGroup.SecuritySettings
                .MaximumPasswordAgeCheckEnabled = checkBoxMaxPasswordAgeInDays.Checked;
            SetControlsEnabledState();
        }

        /// <summary>
        /// The local named settings holds the selected group, not its SecuritySettings.
        /// </summary>
        private void CheckBoxPasswordComplexityCheckedChanged(object sender, EventArgs e)
        {
            UserGroupBaseDataObject settings = selectionAccessor.SelectedGroup;
            settings.SecuritySettings.PasswordComplexityCheckEnabled =
                checkBoxEnforcePasswordComplexity.Checked;
            SetControlsEnabledState();
        }

        private void CheckBoxHistoryCheckedChanged(object sender, EventArgs e)
        {
            selectionAccessor.SelectedGroup.SecuritySettings.PasswordHistoryEnabled =
                checkBoxNumberOfPasswordsInHistory.Checked;
            SetControlsEnabledState();
        }

        /// <summary>
        /// This flag has no spinner, so the SetControlsEnabledState call here changes nothing it
        /// depends on.
        /// </summary>
        private void CheckBoxDisableOfflineClientCheckedChanged(object sender, EventArgs e)
        {
            selectionAccessor.SelectedGroup.SecuritySettings.OfflineClientDisabled =
                checkBoxDisableOfflineClientFeature.Checked;
            SetControlsEnabledState();
        }

        private void checkBoxMinPasswordLengthCheckedChanged(object sender, EventArgs e)
        {
            selectionAccessor.SelectedGroup.SecuritySettings.MinimumPasswordLengthEnabled =
                checkBoxMinPasswordLength.Checked;
            SetControlsEnabledState();
        }

        /// <summary>
        /// Also fires indirectly when the threshold handler sets this check box.
        /// </summary>
        private void CheckBoxAccountLockoutDurationCheckedChanged(object sender, EventArgs e)
        {
            selectionAccessor.SelectedGroup.SecuritySettings
                .AccountLockoutDurationEnabled = checkBoxAccountLockoutDuration.Checked;
            numericUpDownAccountLockoutDuration.Enabled = checkBoxAccountLockoutDuration.Checked;
            SetControlsEnabledState();
        }

        private void CheckBoxAccountLockoutCounterResetTimeSpanEnabledCheckedChanged(object sender, EventArgs e)
        {
            selectionAccessor.SelectedGroup.SecuritySettings
                .AccountLockoutCounterResetTimeSpanEnabled = checkBoxAccountLockoutCounterResetTimeSpanEnabled.Checked;
            numericUpDownAccountLockoutCounterResetTimeSpan.Enabled =
                checkBoxAccountLockoutCounterResetTimeSpanEnabled.Checked;
            SetControlsEnabledState();
        }

        /// <summary>
        /// The decimal-to-short cast fits because the spinner range is 1–999. Any fraction would be
        /// truncated.
        /// </summary>
        private void NumericUpDownAccountLockoutCounterResetTimeSpanValueChanged(object sender, EventArgs e)
        {
            selectionAccessor.SelectedGroup.SecuritySettings
                .AccountLockoutCounterResetTimeSpanInMinutes =
                (short)numericUpDownAccountLockoutCounterResetTimeSpan.Value;
        }

        /// <summary>
        /// Spinner range 1–999, so the short cast cannot overflow.
        /// </summary>
        private void NumericUpDownAccountLockoutDurationValueChanged(object sender, EventArgs e)
        {
            selectionAccessor.SelectedGroup.SecuritySettings
                .AccountLockoutDurationInMinutes =
                (short)numericUpDownAccountLockoutDuration.Value;
        }

        /// <summary>
        /// Subscribed in InitializeComponent rather than RegisterEventHandler, so it also fires
        /// while OnActivate loads values.
        /// </summary>
        private void NumericUpDownPwLengthValueChanged(object sender, EventArgs e)
        {
            selectionAccessor.SelectedGroup.SecuritySettings.MinimumPasswordLength =
                (short)numericUpDownPasswordLength.Value;
        }

        /// <summary>
        /// Range 3–20. The value is stored even while the threshold check box is unchecked and the
        /// spinner is disabled.
        /// </summary>
        private void NumericUpDownThresholdValueChanged(object sender, EventArgs e)
        {
            selectionAccessor.SelectedGroup.SecuritySettings.AccountLockoutThreshold =
                (short)numericUpDownMaxInvalidLogonAttempts.Value;
        }

        /// <summary>
        /// Range 1–999 days, stored as short.
        /// </summary>
        private void NumericUpDownAgeValueChanged(object sender, EventArgs e)
        {
            selectionAccessor.SelectedGroup.SecuritySettings.MaximumPasswordAgeInDays =
                (short)numericUpDownMaxPasswordAgeInDays.Value;
        }

        /// <summary>
        /// Range 1–30, stored as PasswordHistoryCapacity.
        /// </summary>
        private void NumericUpDownPasswordHistoryLengthValueChanged(object sender, EventArgs e)
        {
            selectionAccessor.SelectedGroup.SecuritySettings.PasswordHistoryCapacity =
                (short)numericUpDownNumberOfPasswordsInHistory.Value;
        }

        #endregion

        #region dispose

        /// <summary>
        /// Disposes the designer container only when disposing explicitly and when the container
        /// exists, then lets the base class release the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(typeof(SecuritySettingsControl));
            this.numericUpDownMaxPasswordAgeInDays = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownMaxInvalidLogonAttempts = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownPasswordLength = new System.Windows.Forms.NumericUpDown();
            this.checkBoxNumberOfPasswordsInHistory = new System.Windows.Forms.CheckBox();
            this.checkBoxEnforcePasswordComplexity = new System.Windows.Forms.CheckBox();
            this.checkBoxMaxPasswordAgeInDays = new System.Windows.Forms.CheckBox();
            this.checkBoxMaxInvalidLogonAttempts = new System.Windows.Forms.CheckBox();
            this.groupBoxPasswortSettings = new Infragistics.Win.Misc.UltraGroupBox();
            this.checkBoxAccountLockoutCounterResetTimeSpanEnabled = new System.Windows.Forms.CheckBox();
            this.checkBoxAccountLockoutDuration = new System.Windows.Forms.CheckBox();
            this.checkBoxMinPasswordLength = new System.Windows.Forms.CheckBox();
            this.checkBoxDisableOfflineClientFeature = new System.Windows.Forms.CheckBox();
            this.panelValues = new System.Windows.Forms.Panel();
            this.numericUpDownAccountLockoutCounterResetTimeSpan = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownAccountLockoutDuration = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownNumberOfPasswordsInHistory = new System.Windows.Forms.NumericUpDown();
            this.groupBoxDescription = new Infragistics.Win.Misc.UltraGroupBox();
            this.labelHeaderPasswordPolicies = new System.Windows.Forms.Label();
            this.editAreaPanel = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaxPasswordAgeInDays)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaxInvalidLogonAttempts)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPasswordLength)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBoxPasswortSettings)).BeginInit();
            this.groupBoxPasswortSettings.SuspendLayout();
            this.panelValues.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownAccountLockoutCounterResetTimeSpan)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownAccountLockoutDuration)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownNumberOfPasswordsInHistory)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBoxDescription)).BeginInit();
            this.groupBoxDescription.SuspendLayout();
            this.editAreaPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // numericUpDownMaxPasswordAgeInDays
            // 
            resources.ApplyResources(this.numericUpDownMaxPasswordAgeInDays, "numericUpDownMaxPasswordAgeInDays");
            this.numericUpDownMaxPasswordAgeInDays.Maximum = new decimal(new int[] {
            999,
            0,
            0,
            0});
            this.numericUpDownMaxPasswordAgeInDays.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownMaxPasswordAgeInDays.Name = "numericUpDownMaxPasswordAgeInDays";
            this.numericUpDownMaxPasswordAgeInDays.Value = new decimal(new int[] {
            90,
            0,
            0,
            0});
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
            // checkBoxNumberOfPasswordsInHistory
            // 
            this.checkBoxNumberOfPasswordsInHistory.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.checkBoxNumberOfPasswordsInHistory, "checkBoxNumberOfPasswordsInHistory");
            this.checkBoxNumberOfPasswordsInHistory.Name = "checkBoxNumberOfPasswordsInHistory";
            this.checkBoxNumberOfPasswordsInHistory.UseVisualStyleBackColor = false;
            // 
            // checkBoxEnforcePasswordComplexity
            // 
            this.checkBoxEnforcePasswordComplexity.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxEnforcePasswordComplexity.Checked = true;
            this.checkBoxEnforcePasswordComplexity.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.checkBoxEnforcePasswordComplexity, "checkBoxEnforcePasswordComplexity");
            this.checkBoxEnforcePasswordComplexity.Name = "checkBoxEnforcePasswordComplexity";
            this.checkBoxEnforcePasswordComplexity.UseVisualStyleBackColor = false;
            // 
            // checkBoxMaxPasswordAgeInDays
            // 
            this.checkBoxMaxPasswordAgeInDays.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.checkBoxMaxPasswordAgeInDays, "checkBoxMaxPasswordAgeInDays");
            this.checkBoxMaxPasswordAgeInDays.Name = "checkBoxMaxPasswordAgeInDays";
            this.checkBoxMaxPasswordAgeInDays.UseVisualStyleBackColor = false;
            // 
            // checkBoxMaxInvalidLogonAttempts
            // 
            this.checkBoxMaxInvalidLogonAttempts.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.checkBoxMaxInvalidLogonAttempts, "checkBoxMaxInvalidLogonAttempts");
            this.checkBoxMaxInvalidLogonAttempts.Name = "checkBoxMaxInvalidLogonAttempts";
            this.checkBoxMaxInvalidLogonAttempts.UseVisualStyleBackColor = false;
            // 
            // groupBoxPasswortSettings
            // 
            this.groupBoxPasswortSettings.BackColorInternal = System.Drawing.Color.Transparent;
            this.groupBoxPasswortSettings.Controls.Add(this.checkBoxAccountLockoutCounterResetTimeSpanEnabled);
            this.groupBoxPasswortSettings.Controls.Add(this.checkBoxAccountLockoutDuration);
            this.groupBoxPasswortSettings.Controls.Add(this.checkBoxMinPasswordLength);
            this.groupBoxPasswortSettings.Controls.Add(this.checkBoxDisableOfflineClientFeature);
            this.groupBoxPasswortSettings.Controls.Add(this.checkBoxMaxInvalidLogonAttempts);
            this.groupBoxPasswortSettings.Controls.Add(this.checkBoxMaxPasswordAgeInDays);
            this.groupBoxPasswortSettings.Controls.Add(this.checkBoxEnforcePasswordComplexity);
            this.groupBoxPasswortSettings.Controls.Add(this.checkBoxNumberOfPasswordsInHistory);
            this.groupBoxPasswortSettings.Controls.Add(this.panelValues);
            resources.ApplyResources(this.groupBoxPasswortSettings, "groupBoxPasswortSettings");
            this.groupBoxPasswortSettings.Name = "groupBoxPasswortSettings";
            // 
            // checkBoxAccountLockoutCounterResetTimeSpanEnabled
            // 
            resources.ApplyResources(this.checkBoxAccountLockoutCounterResetTimeSpanEnabled, "checkBoxAccountLockoutCounterResetTimeSpanEnabled");
            this.checkBoxAccountLockoutCounterResetTimeSpanEnabled.Name = "checkBoxAccountLockoutCounterResetTimeSpanEnabled";
            this.checkBoxAccountLockoutCounterResetTimeSpanEnabled.UseVisualStyleBackColor = true;
            // 
            // checkBoxAccountLockoutDuration
            // 
            resources.ApplyResources(this.checkBoxAccountLockoutDuration, "checkBoxAccountLockoutDuration");
            this.checkBoxAccountLockoutDuration.Name = "checkBoxAccountLockoutDuration";
            this.checkBoxAccountLockoutDuration.UseVisualStyleBackColor = true;
            // 
            // checkBoxMinPasswordLength
            // 
            this.checkBoxMinPasswordLength.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxMinPasswordLength.Checked = true;
            this.checkBoxMinPasswordLength.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.checkBoxMinPasswordLength, "checkBoxMinPasswordLength");
            this.checkBoxMinPasswordLength.Name = "checkBoxMinPasswordLength";
            this.checkBoxMinPasswordLength.UseVisualStyleBackColor = false;
            // 
            // checkBoxDisableOfflineClientFeature
            // 
            this.checkBoxDisableOfflineClientFeature.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.checkBoxDisableOfflineClientFeature, "checkBoxDisableOfflineClientFeature");
            this.checkBoxDisableOfflineClientFeature.Name = "checkBoxDisableOfflineClientFeature";
            this.checkBoxDisableOfflineClientFeature.UseVisualStyleBackColor = false;
            // 
            // panelValues
            // 
            this.panelValues.Controls.Add(this.numericUpDownAccountLockoutCounterResetTimeSpan);
            this.panelValues.Controls.Add(this.numericUpDownAccountLockoutDuration);
            this.panelValues.Controls.Add(this.numericUpDownNumberOfPasswordsInHistory);
            this.panelValues.Controls.Add(this.numericUpDownPasswordLength);
            this.panelValues.Controls.Add(this.numericUpDownMaxPasswordAgeInDays);
            this.panelValues.Controls.Add(this.numericUpDownMaxInvalidLogonAttempts);
            resources.ApplyResources(this.panelValues, "panelValues");
            this.panelValues.Name = "panelValues";
            // 
            // numericUpDownAccountLockoutCounterResetTimeSpan
            // 
            resources.ApplyResources(this.numericUpDownAccountLockoutCounterResetTimeSpan, "numericUpDownAccountLockoutCounterResetTimeSpan");
            this.numericUpDownAccountLockoutCounterResetTimeSpan.Maximum = new decimal(new int[] {
            999,
            0,
            0,
            0});
            this.numericUpDownAccountLockoutCounterResetTimeSpan.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownAccountLockoutCounterResetTimeSpan.Name = "numericUpDownAccountLockoutCounterResetTimeSpan";
            this.numericUpDownAccountLockoutCounterResetTimeSpan.Value = new decimal(new int[] {
            15,
            0,
            0,
            0});
            // 
            // numericUpDownAccountLockoutDuration
            // 
            resources.ApplyResources(this.numericUpDownAccountLockoutDuration, "numericUpDownAccountLockoutDuration");
            this.numericUpDownAccountLockoutDuration.Maximum = new decimal(new int[] {
            999,
            0,
            0,
            0});
            this.numericUpDownAccountLockoutDuration.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownAccountLockoutDuration.Name = "numericUpDownAccountLockoutDuration";
            this.numericUpDownAccountLockoutDuration.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // numericUpDownNumberOfPasswordsInHistory
            // 
            resources.ApplyResources(this.numericUpDownNumberOfPasswordsInHistory, "numericUpDownNumberOfPasswordsInHistory");
            this.numericUpDownNumberOfPasswordsInHistory.Maximum = new decimal(new int[] {
            30,
            0,
            0,
            0});
            this.numericUpDownNumberOfPasswordsInHistory.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownNumberOfPasswordsInHistory.Name = "numericUpDownNumberOfPasswordsInHistory";
            this.numericUpDownNumberOfPasswordsInHistory.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // groupBoxDescription
            // 
            this.groupBoxDescription.BackColorInternal = System.Drawing.Color.Transparent;
            this.groupBoxDescription.Controls.Add(this.labelHeaderPasswordPolicies);
            resources.ApplyResources(this.groupBoxDescription, "groupBoxDescription");
            this.groupBoxDescription.Name = "groupBoxDescription";
            // 
            // labelHeaderPasswordPolicies
            // 
            resources.ApplyResources(this.labelHeaderPasswordPolicies, "labelHeaderPasswordPolicies");
            this.labelHeaderPasswordPolicies.Name = "labelHeaderPasswordPolicies";
            // 
            // editAreaPanel
            // 
            this.editAreaPanel.BackColor = System.Drawing.Color.Transparent;
            this.editAreaPanel.Controls.Add(this.groupBoxPasswortSettings);
            resources.ApplyResources(this.editAreaPanel, "editAreaPanel");
            this.editAreaPanel.Name = "editAreaPanel";
            // 
            // SecuritySettingsControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxDescription);
            this.Controls.Add(this.editAreaPanel);
            this.Name = "SecuritySettingsControl";
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaxPasswordAgeInDays)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaxInvalidLogonAttempts)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPasswordLength)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBoxPasswortSettings)).EndInit();
            this.groupBoxPasswortSettings.ResumeLayout(false);
            this.groupBoxPasswortSettings.PerformLayout();
            this.panelValues.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownAccountLockoutCounterResetTimeSpan)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownAccountLockoutDuration)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownNumberOfPasswordsInHistory)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBoxDescription)).EndInit();
            this.groupBoxDescription.ResumeLayout(false);
            this.editAreaPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        private IContainer components;
        private CheckBox checkBoxNumberOfPasswordsInHistory;
        private CheckBox checkBoxEnforcePasswordComplexity;
        private CheckBox checkBoxMaxPasswordAgeInDays;
        private CheckBox checkBoxMaxInvalidLogonAttempts;
        /// <summary>
        /// Maximum password age spinner, bounded 1–999 with a designer default of 90, which
        /// OnActivate replaces with the stored value.
        /// </summary>
        private NumericUpDown numericUpDownMaxPasswordAgeInDays;
        /// <summary>
        /// Invalid logon attempts spinner, bounded 3–20. It is enabled only while
        /// checkBoxMaxInvalidLogonAttempts is checked.
        /// </summary>
        private NumericUpDown numericUpDownMaxInvalidLogonAttempts;
        /// <summary>
        /// Minimum password length spinner, bounded 8–50. Its ValueChanged handler is attached in
        /// InitializeComponent.
        /// </summary>
        private NumericUpDown numericUpDownPasswordLength;
        private UltraGroupBox groupBoxPasswortSettings;
        private UltraGroupBox groupBoxDescription;
        private Label labelHeaderPasswordPolicies;
        private Panel editAreaPanel;
        private Panel panelValues;
        private CheckBox checkBoxDisableOfflineClientFeature;
        /// <summary>
        /// Password history spinner, bounded 1–30 with a designer default of 10.
        /// </summary>
        private NumericUpDown numericUpDownNumberOfPasswordsInHistory;
        private CheckBox checkBoxMinPasswordLength;
        private CheckBox checkBoxAccountLockoutDuration;
        /// <summary>
        /// Lockout duration spinner in minutes, bounded 1–999. It depends on
        /// checkBoxAccountLockoutDuration, which depends in turn on the threshold check box.
        /// </summary>
        private NumericUpDown numericUpDownAccountLockoutDuration;
        private CheckBox checkBoxAccountLockoutCounterResetTimeSpanEnabled;
        /// <summary>
        /// Reset-span spinner in minutes, bounded 1–999 with a designer default of 15.
        /// </summary>
        private NumericUpDown numericUpDownAccountLockoutCounterResetTimeSpan;

        #endregion
    }
}

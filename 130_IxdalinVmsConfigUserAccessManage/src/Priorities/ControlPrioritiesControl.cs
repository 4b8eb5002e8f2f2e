/*
 * Shows and edits, for the user group picked through the selection accessor, the timeout for
 * explicit PTZ blocking and two priority sliders, one for PTZ and one for Allegiant. The host
 * injects SelectionAccessor and ControlInformationData, then calls OnActivate. OnActivate reads
 * the group's UserGroupDirectiveObject from the object repository and loads its timeout into the
 * spinner in minutes. It then hands the group to both sliders and enables or disables the whole
 * control by the logged-on user's rights. Each change of the spinner writes the value straight
 * back to that directive in milliseconds; OnAccept and OnCancel do nothing here.
 */
namespace Ixdalin.Vms.Config.UserAccessManagement.Priorities
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    using Ixdalin.Vms.Config.UserAccessManagement.UserAccessControlMainTab;
    using Ixdalin.Vms.Config.UserAccessManagement.Interfaces;
    using Ixdalin.Vms.Config.UserAccessManagement.Common;
    using Ixdalin.Vms.Config.UserAccessManagement.Resources;

    using Infragistics.Win.Misc;
    using Infragistics.Win.UltraWinEditors;

    using log4net;

    using ObjectRepository.Packages.UserManagement;
    using ObjectRepository.Vms;

    using Ixdalin.Controls.Toolkit;
    using Ixdalin.HostApplication.Api;
    using Ixdalin.Vms.Shared.PowerViewer;

    /// <summary>
    ///     Control for priorities and timeout.
    /// </summary>
    [VisibleInPowerViewer(false)]
    internal class ControlPrioritiesControl : SpecialIxdalinControl, IUserGroupAccessControl
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ControlPrioritiesControl));

        private UltraGroupBox ptzTimeoutGroupBox;
        private Label lblTimeout;
        /// <summary>
        /// Holds the timeout in whole minutes; InitializeComponent limits it to 1 through 1440 and
        /// starts it at 1.
        /// </summary>
        private NumericUpDown nudTimeout;
        private UltraGroupBox ultraGroupBox2;
        private PriorityControl ptzPriorityControl;
        private UltraPictureBox ultraPictureBox2;
        private UltraPictureBox ultraPictureBox1;
        private UltraLabel prioAcquringAllegiantLabel;
        private UltraLabel prioAcquringPtzLabel;
        private PriorityControl allegiantPriorityControl;
        private UltraLabel ultraLabel1;
        private UltraGroupBox ultraGroupBox1;

        /// <summary>
        /// The selection accessor that gives access to the displayed user group.
        /// </summary>
        private ISelectionAccessor selectionAccessor;

        #region priorities

        /// <summary>
        ///     Gets the current selected <see cref="UserGroupBaseDataObject" />.
        /// </summary>
        /// <value>
        ///     The current selected <see cref="UserGroupBaseDataObject" />.
        /// </value>
        private UserGroupBaseDataObject UserGroupDataObject
        {
            get
            {
                // Null while no accessor has been injected or no group is selected; every caller
                // in this class returns early on null, so nothing is read or written then.
                if (selectionAccessor == null || selectionAccessor.SelectedGroup == null)
                {
                    return null;
                }

                return selectionAccessor.SelectedGroup;
            }
        }
        #endregion

        /// <summary>
        ///     Initializes a new instance of the <see cref="ControlPrioritiesControl" /> class.
        /// </summary>
        internal ControlPrioritiesControl()
        {
            InitializeComponent();

            // logik
            ptzTimeoutGroupBox.Text = Resources.Resources.PTZBLOCKINGINFO_TIMEOUT_GROUP;
            lblTimeout.Text = Resources.Resources.PTZBLOCKINGINFO_TIMEOUT;

            ptzTimeoutGroupBox.Text = Resources.Resources.PriorityTimeoutForExplizit;
            lblTimeout.Text = Resources.Resources.PriorityTimeOutInMin;

            ultraGroupBox2.Text = Resources.Resources.PriorityControlPriorities;
            ultraPictureBox1.Image = Resources.Resources.Dome_24;
            ultraPictureBox2.Image = Resources.Resources.Allegiant_24;

            prioAcquringAllegiantLabel.Text = Resources.Resources.PriorityForAcquiringAllegiant;
            prioAcquringPtzLabel.Text = Resources.Resources.PriorityForAcquiringPtz;

            // Set after InitializeComponent, so these names replace the NvrOnly resource text the
            // designer gave both sliders.
            ptzPriorityControl.PropertyName = "PTZPriority";
            allegiantPriorityControl.PropertyName = "AllegiantPriority";

            // Subscribed only after InitializeComponent, so the designer's initial Value of 1 does
            // not fire the handler; later changes, including the one OnActivate makes, reach the
            // directive.
            nudTimeout.ValueChanged += OnNumericUpDown1ValueChanged;
        }

        /// <summary>
        /// Set if the appearance has changed.
        /// </summary>
        /// <param name="appearance">
        /// The new appearance.
        /// </param>
        public override void OnAppearanceChanged(Appearance appearance)
        {
            GroupBoxHelper.Init(ultraGroupBox2);
            GroupBoxHelper.Init(ptzTimeoutGroupBox);
        }

        /// <summary>
        ///     Gets the user group directives.
        /// </summary>
        /// <param name="userGroup">
        ///     The user group.
        /// </param>
        /// <returns>
        ///     a <see cref="UserGroupDirectiveObject" />
        /// </returns>
        private static UserGroupDirectiveObject GetUserGroupDirectives(UserGroupBaseDataObject userGroup)
        {
            // Queries the latest repository for the directive whose Target is the given group and
            // takes the first match; with no match the result is null, which is logged and
            // returned, so callers must check it.
            var objectBroker = ObjectRepositoryAccess.Latest;
            var userGroupDirectiveObject = objectBroker[typeof(UserGroupDirectiveObject)]
                            .Filter("Target", userGroup)
                            .GetFirst() as UserGroupDirectiveObject;
            if (userGroupDirectiveObject == null)
            {
                logger.Error("GetUserGroupDirectives(UserGroupBaseDataObject userGroup) returns null, should not happen...");
            }

            return userGroupDirectiveObject;
        }

        /// <summary>
        ///     The on numeric up down 1 value changed.
        /// </summary>
        /// <param name="sender">
        ///     The sender.
        /// </param>
        /// <param name="e">
        ///     The e.
        /// </param>
        private void OnNumericUpDown1ValueChanged(object sender, EventArgs e)
        {
            // Without a selected group there is no directive to update, so the change only shows
            // in the spinner.
            if (UserGroupDataObject == null)
            {
                return;
            }

            var userGroupDirectiveObject = GetUserGroupDirectives(UserGroupDataObject);
            if (userGroupDirectiveObject != null)
            {
                // Converts minutes to milliseconds: 5 gives 300000, and the maximum 1440 gives
                // 86400000, which still fits in an int.
                userGroupDirectiveObject.PtzBlockingTimeOut = Convert.ToInt32(nudTimeout.Value) * 60000;
                return;
            }

            logger.Error("GetUserGroupDirectives(UserGroupBaseDataObject userGroup) returns null, should not happen...");
        }

        #region IControlPriorities

        /// <summary>
        /// Gets or sets control informations
        /// </summary>
        public ControlInformationData ControlInformationData { get; set; }

        /// <summary>
        ///     Sets the user authentication model.
        /// </summary>
        public IUserAccessModelProvider ModelProvider
        {
            // The value is ignored; this control reaches its data through the selection accessor
            // and the object repository.
            set { }
        }

        /// <summary>
        /// Sets the selection accessor for this control.
        /// </summary>
        public ISelectionAccessor SelectionAccessor
        {
            // Must be set before OnActivate; until then UserGroupDataObject is null and activation
            // does nothing.
            set { selectionAccessor = value; }
        }

        /// <summary>
        ///     Accept the changes.
        /// </summary>
        public void OnAccept()
        {
        }

        /// <summary>
        ///     Activates the control.
        /// </summary>
        public void OnActivate()
        {
            logger.InfoFormat("OnActivate");

            if (UserGroupDataObject == null)
            {
                return;
            }

            // Stays 0 when no directive exists, and the clamp below then raises it to the minimum
            // of 1.
            decimal currentBlockingTimeout = default(decimal);
            UserGroupDirectiveObject userGroupDirectiveObject = GetUserGroupDirectives(UserGroupDataObject);
            if (userGroupDirectiveObject != null)
            {
                // Turns milliseconds back into minutes, the inverse of the write in
                // OnNumericUpDown1ValueChanged; 300000 gives 5.
                currentBlockingTimeout = userGroupDirectiveObject.PtzBlockingTimeOut / 60000;
            }
            else
            {
                logger.Error("GetUserGroupDirectives(UserGroupBaseDataObject userGroup) returns null, should not happen...");
            }
            //// to guarantee the correct range of the deserialized value
            if (currentBlockingTimeout < nudTimeout.Minimum)
            {
                currentBlockingTimeout = nudTimeout.Minimum;
            }
            // NumericUpDown.Value throws ArgumentOutOfRangeException outside Minimum and Maximum,
            // so 2000 minutes is cut to 1440 here.
            if (currentBlockingTimeout > nudTimeout.Maximum)
            {
                currentBlockingTimeout = nudTimeout.Maximum;
            }
            // A value that differs from the one shown raises ValueChanged, so a clamped value is
            // written back to an existing directive at once: a stored 0 shows as 1 and is saved as
            // 60000.
            nudTimeout.Value = currentBlockingTimeout;

            // Both sliders point at the same group; UpdatePrioritySlider skips a null slider.
            UpdatePrioritySlider(ptzPriorityControl, UserGroupDataObject);
            UpdatePrioritySlider(allegiantPriorityControl, UserGroupDataObject);

            RestrictControls();
        }

        private void RestrictControls()
        {
            // Admins may always edit; anyone else needs the right to configure user groups and may
            // not edit the admin group or their own login group. ControlInformationData must be
            // set before this runs, because it is read without a null check.
            bool canBeEdited = ControlInformationData.IsLoggedOnUserAdmin
                               || (PermissionChecker.CanLoginUserConfigureUserGroups()
                                   && !PermissionChecker.IsAdminGroupSelected(selectionAccessor)
                                   && !PermissionChecker.IsLoginUserGroupSelected(selectionAccessor, ControlInformationData.CurrentLoginGroup));
            // Disabling this control disables all of its child controls with it.
            Enabled = canBeEdited;
        }

        /// <summary>
        ///     Update of the priority slider for the given user group.
        /// </summary>
        /// <param name="priorityControl">
        ///     The priority Control.
        /// </param>
        /// <param name="userGroup">
        ///     The user group.
        /// </param>
        private static void UpdatePrioritySlider(PriorityControl priorityControl, UserGroupBaseDataObject userGroup)
        {
            if (priorityControl != null)
            {
                // Gives the slider its group, forces it visible and has it refresh its trackbar
                // from the group.
                priorityControl.SetUserGroupObject(userGroup);
                priorityControl.Visible = true;
                priorityControl.Show();
                priorityControl.UpdateTrackbarProperty();
            }
        }

        /// <summary>
        ///     The cancel event for IBuildConfigControl interface.
        /// </summary>
        public void OnCancel()
        {
        }

        /// <summary>
        /// Gets the Help id.
        /// </summary>
        public Guid HelpId
        {
            // Builds a new Guid on each call, but always from the same string, so every read
            // returns an equal value.
            get { return new Guid("{D3904D0A-0660-4bab-A589-4F2DEA8EE96E}"); }
        }

        /// <summary>
        /// Gets or sets the visibility of the control.
        /// </summary>
        bool IUserGroupAccessControl.Visible
        {
            // Explicit implementation that forwards to the base class's Visible.
            get { return base.Visible; }
            set { base.Visible = value; }
        }
        #endregion

        /// <summary>
        /// Builds the designer layout: the info label on top, the two sliders with icons and
        /// captions in the middle group box, and the timeout spinner below.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ControlPrioritiesControl));
            ptzTimeoutGroupBox = new UltraGroupBox();
            lblTimeout = new Label();
            nudTimeout = new NumericUpDown();
            ultraGroupBox2 = new UltraGroupBox();
            ptzPriorityControl = new PriorityControl();
            ultraPictureBox2 = new UltraPictureBox();
            ultraPictureBox1 = new UltraPictureBox();
            prioAcquringAllegiantLabel = new UltraLabel();
            prioAcquringPtzLabel = new UltraLabel();
            allegiantPriorityControl = new PriorityControl();
            ultraLabel1 = new UltraLabel();
            ultraGroupBox1 = new UltraGroupBox();
            ((ISupportInitialize)ptzTimeoutGroupBox).BeginInit();
            ptzTimeoutGroupBox.SuspendLayout();
            ((ISupportInitialize)nudTimeout).BeginInit();
            ((ISupportInitialize)ultraGroupBox2).BeginInit();
            ultraGroupBox2.SuspendLayout();
            ((ISupportInitialize)ultraGroupBox1).BeginInit();
            ultraGroupBox1.SuspendLayout();
            SuspendLayout();
            //
            // ptzTimeoutGroupBox
            //
            ptzTimeoutGroupBox.Controls.Add(lblTimeout);
            ptzTimeoutGroupBox.Controls.Add(nudTimeout);
            ptzTimeoutGroupBox.Location = new Point(16, 270);
            ptzTimeoutGroupBox.Name = "ptzTimeoutGroupBox";
            ptzTimeoutGroupBox.Size = new Size(339, 74);
            ptzTimeoutGroupBox.TabIndex = 8;
            ptzTimeoutGroupBox.Text = " Timeout for explicit PTZ blocking";
            ptzTimeoutGroupBox.ViewStyle = GroupBoxViewStyle.Office2007;
            //
            // lblTimeout
            //
            lblTimeout.AutoSize = true;
            lblTimeout.BackColor = Color.Transparent;
            lblTimeout.Location = new Point(53, 38);
            lblTimeout.Name = "lblTimeout";
            lblTimeout.Size = new Size(78, 13);
            lblTimeout.TabIndex = 1;
            lblTimeout.Text = "Timeout in min.";
            //
            // nudTimeout
            //
            nudTimeout.Location = new Point(186, 36);
            nudTimeout.Maximum = new decimal(new int[] { 1440, 0, 0, 0 });
            nudTimeout.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            nudTimeout.Name = "nudTimeout";
            nudTimeout.Size = new Size(70, 20);
            nudTimeout.TabIndex = 10;
            nudTimeout.Value = new decimal(new int[] { 1, 0, 0, 0 });
            //
            // ultraGroupBox2
            //
            ultraGroupBox2.Controls.Add(ptzPriorityControl);
            ultraGroupBox2.Controls.Add(ultraPictureBox2);
            ultraGroupBox2.Controls.Add(ultraPictureBox1);
            ultraGroupBox2.Controls.Add(prioAcquringAllegiantLabel);
            ultraGroupBox2.Controls.Add(prioAcquringPtzLabel);
            ultraGroupBox2.Controls.Add(allegiantPriorityControl);
            ultraGroupBox2.Location = new Point(16, 80);
            ultraGroupBox2.Name = "ultraGroupBox2";
            ultraGroupBox2.Size = new Size(339, 184);
            ultraGroupBox2.TabIndex = 1;
            resources.ApplyResources(ultraGroupBox2, "ultraGroupBox2");
            ultraGroupBox2.ViewStyle = GroupBoxViewStyle.Office2007;
            //
            // ptzPriorityControl
            //
            ptzPriorityControl.BackColor = Color.Transparent;
            ptzPriorityControl.ForeColor = Color.Red;
            ptzPriorityControl.Location = new Point(48, 24);
            ptzPriorityControl.Name = "ptzPriorityControl";
            ptzPriorityControl.PropertyName = Resources.Resources.NvrOnly;
            ptzPriorityControl.Size = new Size(208, 32);
            ptzPriorityControl.TabIndex = 2;
            //
            // ultraPictureBox2
            //
            ultraPictureBox2.BackColor = Color.Transparent;
            ultraPictureBox2.BorderShadowColor = Color.Empty;
            ultraPictureBox2.ImeMode = ImeMode.NoControl;
            ultraPictureBox2.Location = new Point(8, 112);
            ultraPictureBox2.Name = "ultraPictureBox2";
            ultraPictureBox2.Size = new Size(32, 24);
            ultraPictureBox2.TabIndex = 5;
            //
            // ultraPictureBox1
            //
            ultraPictureBox1.BackColor = Color.Transparent;
            ultraPictureBox1.BorderShadowColor = Color.Empty;
            ultraPictureBox1.ImeMode = ImeMode.NoControl;
            ultraPictureBox1.Location = new Point(8, 32);
            ultraPictureBox1.Name = "ultraPictureBox1";
            ultraPictureBox1.Size = new Size(32, 24);
            ultraPictureBox1.TabIndex = 4;
            //
            // prioAcquringAllegiantLabel
            //
            appearance1.TextVAlignAsString = "Top";
            prioAcquringAllegiantLabel.Appearance = appearance1;
            prioAcquringAllegiantLabel.BackColorInternal = Color.Transparent;
            prioAcquringAllegiantLabel.ImeMode = ImeMode.NoControl;
            prioAcquringAllegiantLabel.Location = new Point(48, 136);
            prioAcquringAllegiantLabel.Name = "prioAcquringAllegiantLabel";
            prioAcquringAllegiantLabel.Size = new Size(280, 43);
            prioAcquringAllegiantLabel.TabIndex = 3;
            prioAcquringAllegiantLabel.Text = "Priority for acquiring Allegiant trunk lines. (1 = highest priority)";
            //
            // prioAcquringPtzLabel
            //
            appearance2.TextVAlignAsString = "Top";
            prioAcquringPtzLabel.Appearance = appearance2;
            prioAcquringPtzLabel.BackColorInternal = Color.Transparent;
            prioAcquringPtzLabel.ImeMode = ImeMode.NoControl;
            prioAcquringPtzLabel.Location = new Point(48, 56);
            prioAcquringPtzLabel.Name = "prioAcquringPtzLabel";
            prioAcquringPtzLabel.Size = new Size(280, 48);
            prioAcquringPtzLabel.TabIndex = 2;
            prioAcquringPtzLabel.Text = "Priority for acquiring PTZ controls. (1 = highest priority)";
            //
            // allegiantPriorityControl
            //
            allegiantPriorityControl.BackColor = Color.Transparent;
            allegiantPriorityControl.ForeColor = Color.Red;
            allegiantPriorityControl.Location = new Point(48, 104);
            allegiantPriorityControl.Name = "allegiantPriorityControl";
            allegiantPriorityControl.PropertyName = Resources.Resources.NvrOnly;
            allegiantPriorityControl.Size = new Size(208, 32);
            allegiantPriorityControl.TabIndex = 3;
            //
            // ultraLabel1
            //
            ultraLabel1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            appearance3.TextVAlignAsString = "Middle";
            ultraLabel1.Appearance = appearance3;
            ultraLabel1.Location = new Point(16, 8);
            ultraLabel1.Name = "ultraLabel1";
            ultraLabel1.Size = new Size(712, 48);
            ultraLabel1.TabIndex = 9;
            ultraLabel1.Text = resources.GetString("ultraLabel1.Text");
            //
            // ultraGroupBox1
            //
            ultraGroupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            ultraGroupBox1.BackColorInternal = Color.Transparent;
            ultraGroupBox1.Controls.Add(ultraLabel1);
            ultraGroupBox1.Location = new Point(16, 8);
            ultraGroupBox1.Name = "ultraGroupBox1";
            ultraGroupBox1.Size = new Size(744, 64);
            ultraGroupBox1.TabIndex = 3;
            //
            // ControlPrioritiesControl
            //
            Controls.Add(ultraGroupBox1);
            Controls.Add(ultraGroupBox2);
            Controls.Add(ptzTimeoutGroupBox);
            Name = "ControlPrioritiesControl";
            Padding = new Padding(10);
            Size = new Size(772, 491);
            ((ISupportInitialize)ptzTimeoutGroupBox).EndInit();
            ptzTimeoutGroupBox.ResumeLayout(false);
            ptzTimeoutGroupBox.PerformLayout();
            ((ISupportInitialize)nudTimeout).EndInit();
            ((ISupportInitialize)ultraGroupBox2).EndInit();
            ultraGroupBox2.ResumeLayout(false);
            ((ISupportInitialize)ultraGroupBox1).EndInit();
            ultraGroupBox1.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}

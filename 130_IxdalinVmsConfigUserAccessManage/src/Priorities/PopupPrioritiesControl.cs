/*
 * Shows a tab with two PriorityControl sliders, one for the live alarm priority and one for the
 * playback alarm priority of the user group currently selected. The host sets SelectionAccessor
 * and ControlInformationData. OnActivate then hands the selected group to both sliders and enables
 * or disables the whole control according to the logged-on user's rights. Accept and cancel do
 * nothing here, and the ModelProvider setter discards its value.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Ixdalin.Controls.Toolkit;
using Ixdalin.HostApplication.Api;
using Ixdalin.Vms.Config.UserAccessManagement.Common;
using Ixdalin.Vms.Config.UserAccessManagement.Interfaces;
using Ixdalin.Vms.Shared.PowerViewer;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using log4net;
using ObjectRepository.Packages.UserManagement;
using ObjectRepository.Vms;

#pragma warning disable CA1716

namespace Ixdalin.Vms.Config.UserAccessManagement.Priorities
{
    /// <summary>
    /// Control for Popups
    /// </summary>
    [VisibleInPowerViewer(false)]
    internal class PopupPrioritiesControl : SpecialIxdalinControl, IUserGroupAccessControl
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(PopupPrioritiesControl));
        private ISelectionAccessor selectionAccessor;

        private UltraGroupBox ultraGroupBox3;
        private PriorityControl playbackAlarmPriorityControl;
        private PriorityControl liveAlarmPriorityControl;
        private UltraLabel priorityPlaybackModeLabel;
        private UltraPictureBox ultraPictureBox3;
        private UltraPictureBox ultraPictureBox4;
        private UltraLabel priorityLiveModeLabel;
        private UltraLabel ultraLabel1;
        private UltraGroupBox ultraGroupBox1;

        /// <summary>
        /// Null when no accessor has been set or no group is selected; OnActivate returns early in
        /// that case.
        /// </summary>
        private UserGroupBaseDataObject UserGroupDataObject
        {
            get
            {
                if (selectionAccessor == null || selectionAccessor.SelectedGroup == null)
                {
                    return null;
                }

                return selectionAccessor.SelectedGroup;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        internal PopupPrioritiesControl()
            : base()
        {
            InitializeComponent();

            // Resource texts replace the designer defaults, so this must run after
            // InitializeComponent.
            ultraGroupBox3.Text = Resources.Resources.PriorityAutomaticPopup; //RID:37026
            ultraPictureBox3.Image = Resources.Resources.PermissionsPlaybackMode_24;
            ultraPictureBox4.Image = Resources.Resources.Camera_24;
            priorityPlaybackModeLabel.Text = Resources.Resources.PriorityForAcquiringPlaybackMode;
            priorityLiveModeLabel.Text = Resources.Resources.PriorityLiveMode;

            // These names tie each slider to a property of the group. InitializeComponent sets
            // them to empty strings, so they have to be assigned after it.
            liveAlarmPriorityControl.PropertyName = "LiveAlarmPriority";
            playbackAlarmPriorityControl.PropertyName = "PlaybackAlarmPriority";
        }

        /// <summary>
        /// Appearance Changed
        /// </summary>
        /// <param name="appearance">appearance</param>
        public override void OnAppearanceChanged(Appearance appearance)
        {
            // Only the popup group box is re-initialised when the appearance changes.
            GroupBoxHelper.Init(ultraGroupBox3);
        }

        private static UserGroupDirectiveObject GetUserGroupDirectives(UserGroupBaseDataObject userGroup)
        {
            var objectRepository = ObjectRepositoryAccess.Latest;
            // Takes the first directive object whose Target is the given group. When there is
            // none, an error is logged and null is returned.
            var directive = objectRepository[typeof(UserGroupDirectiveObject)].Filter("Target", userGroup).GetFirst() as UserGroupDirectiveObject;
            if (directive == null)
            {
                logger.Error("GetUserGroupDirectives(UserGroupBaseDataObject userGroup) returns null, should not happen...");
            }

            return directive;
        }

        /// <summary>
        /// Model provider
        /// </summary>
        public IUserAccessModelProvider ModelProvider
        {
            set { }
        }

        /// <summary>
        /// Selection accessor
        /// </summary>
        public ISelectionAccessor SelectionAccessor
        {
            set
            {
                selectionAccessor = value;
            }
        }

        /// <summary>
        /// Provides additional status information without exposing the underlying object model. @see @use ControlInformationData
        /// </summary>
        public ControlInformationData ControlInformationData { get; set; }

        /// <summary>
        /// Raises the IUserGroupAccessControl.Accept event.
        /// </summary>
        public void OnAccept()
        {
        }

        /// <summary>
        /// Raises the IUserGroupAccessControl.Activate event.
        /// </summary>
        public void OnActivate()
        {
            logger.InfoFormat("OnActivate");
            if (UserGroupDataObject == null)
            {
                return;
            }

            // A null result is only logged; the sliders below are bound to the group object, not
            // to this directive.
            UserGroupDirectiveObject userGroupDirectives = GetUserGroupDirectives(UserGroupDataObject);

            if (userGroupDirectives == null)
            {
                logger.Error("GetUserGroupDirectives(UserGroupBaseDataObject userGroup) returns null, should not happen...");
            }

            UpdatePrioritySlider(liveAlarmPriorityControl, UserGroupDataObject);
            UpdatePrioritySlider(playbackAlarmPriorityControl, UserGroupDataObject);

            // RestrictControls reads ControlInformationData, so the host must set it before
            // calling OnActivate.
            RestrictControls();
        }

        private void RestrictControls()
        {
            // Admins can always edit. Any other user needs the right to configure user groups, and
            // the selected group must be neither the admin group nor their own login group. For
            // example, a non-admin with that right who selects their own group gets a disabled
            // control.
            bool isEnabled = ControlInformationData.IsLoggedOnUserAdmin ||
                             (
                                UserAccessControlMainTab.PermissionChecker.CanLoginUserConfigureUserGroups() &&
                                !UserAccessControlMainTab.PermissionChecker.IsAdminGroupSelected(selectionAccessor) && // RID 19821
                                !UserAccessControlMainTab.PermissionChecker.IsLoginUserGroupSelected(selectionAccessor, ControlInformationData.CurrentLoginGroup)
                             );

            // Disabling this control also disables every child slider and label inside it.
            Enabled = isEnabled;
        }

        private static void UpdatePrioritySlider(PriorityControl priorityControl, UserGroupBaseDataObject userGroup)
        {
            if (priorityControl != null)
            {
                // The slider gets the new group before its trackbar is refreshed.
                priorityControl.SetUserGroupObject(userGroup);
                priorityControl.Visible = true;
                priorityControl.Show();
                priorityControl.UpdateTrackbarProperty();
            }
        }

        /// <inheritdoc/>
        public void OnCancel() { }

        bool IUserGroupAccessControl.Visible
        {
            // Explicit interface member that forwards to the control's own Visible property.
            set { Visible = value; }
            get { return Visible; }
        }

        /// <inheritdoc/>
        public Guid HelpId
        {
            get
            {
                // A constant help identifier; a new Guid is parsed from the same string on every
                // get.
                return new Guid(@"{D3904D0A-0660-4bab-A589-4F2DEA8EE96E}");
            }
        }

        /// <summary>
        /// Lays out the controls in code; the texts of the popup group box and both mode labels set
        /// here are replaced in the constructor, while ultraLabel1 keeps its text.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.Appearance playbackLabelAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance liveLabelAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance infoLabelAppearance = new Infragistics.Win.Appearance();
            ultraGroupBox3 = new UltraGroupBox();
            playbackAlarmPriorityControl = new PriorityControl();
            liveAlarmPriorityControl = new PriorityControl();
            priorityPlaybackModeLabel = new UltraLabel();
            ultraPictureBox3 = new UltraPictureBox();
            ultraPictureBox4 = new UltraPictureBox();
            priorityLiveModeLabel = new UltraLabel();
            ultraLabel1 = new UltraLabel();
            ultraGroupBox1 = new UltraGroupBox();
            ((System.ComponentModel.ISupportInitialize)ultraGroupBox3).BeginInit();
            ultraGroupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)ultraGroupBox1).BeginInit();
            ultraGroupBox1.SuspendLayout();
            SuspendLayout();
            //
            // ultraGroupBox3
            //
            ultraGroupBox3.Controls.Add(playbackAlarmPriorityControl);
            ultraGroupBox3.Controls.Add(liveAlarmPriorityControl);
            ultraGroupBox3.Controls.Add(priorityPlaybackModeLabel);
            ultraGroupBox3.Controls.Add(ultraPictureBox3);
            ultraGroupBox3.Controls.Add(ultraPictureBox4);
            ultraGroupBox3.Controls.Add(priorityLiveModeLabel);
            ultraGroupBox3.Location = new Point(16, 80);
            ultraGroupBox3.Name = "ultraGroupBox3";
            ultraGroupBox3.Size = new Size(397, 224);
            ultraGroupBox3.TabIndex = 4;
            ultraGroupBox3.Text = "Automatic Popup Behavior";
            ultraGroupBox3.ViewStyle = GroupBoxViewStyle.VisualStudio2005;
            //
            // playbackAlarmPriorityControl
            //
            playbackAlarmPriorityControl.BackColor = Color.Transparent;
            playbackAlarmPriorityControl.ForeColor = Color.Red;
            playbackAlarmPriorityControl.Location = new Point(48, 121);
            playbackAlarmPriorityControl.Name = "playbackAlarmPriorityControl";
            playbackAlarmPriorityControl.PropertyName = "";
            playbackAlarmPriorityControl.Size = new Size(208, 32);
            playbackAlarmPriorityControl.TabIndex = 7;
            //
            // liveAlarmPriorityControl
            //
            liveAlarmPriorityControl.BackColor = Color.Transparent;
            liveAlarmPriorityControl.ForeColor = Color.Red;
            liveAlarmPriorityControl.Location = new Point(48, 24);
            liveAlarmPriorityControl.Name = "liveAlarmPriorityControl";
            liveAlarmPriorityControl.PropertyName = "";
            liveAlarmPriorityControl.Size = new Size(208, 32);
            liveAlarmPriorityControl.TabIndex = 6;
            //
            // priorityPlaybackModeLabel
            //
            playbackLabelAppearance.TextVAlignAsString = "Top";
            priorityPlaybackModeLabel.Appearance = playbackLabelAppearance;
            priorityPlaybackModeLabel.BackColorInternal = Color.Transparent;
            priorityPlaybackModeLabel.ImeMode = ImeMode.NoControl;
            priorityPlaybackModeLabel.Location = new Point(48, 159);
            priorityPlaybackModeLabel.Name = "priorityPlaybackModeLabel";
            priorityPlaybackModeLabel.Size = new Size(344, 59);
            priorityPlaybackModeLabel.TabIndex = 7;
            priorityPlaybackModeLabel.Text = "Priority of Playback Mode. Alarms with a higher priority are automatically displayed in an Alam Image window. (1 = highest priority)";
            //
            // ultraPictureBox3
            //
            ultraPictureBox3.BackColor = Color.Transparent;
            ultraPictureBox3.BorderShadowColor = Color.Empty;
            ultraPictureBox3.ImeMode = ImeMode.NoControl;
            ultraPictureBox3.Location = new Point(8, 129);
            ultraPictureBox3.Name = "ultraPictureBox3";
            ultraPictureBox3.Size = new Size(32, 24);
            ultraPictureBox3.TabIndex = 6;
            //
            // ultraPictureBox4
            //
            ultraPictureBox4.BackColor = Color.Transparent;
            ultraPictureBox4.BorderShadowColor = Color.Empty;
            ultraPictureBox4.ImeMode = ImeMode.NoControl;
            ultraPictureBox4.Location = new Point(8, 32);
            ultraPictureBox4.Name = "ultraPictureBox4";
            ultraPictureBox4.Size = new Size(32, 24);
            ultraPictureBox4.TabIndex = 5;
            //
            // priorityLiveModeLabel
            //
            liveLabelAppearance.TextVAlignAsString = "Top";
            priorityLiveModeLabel.Appearance = liveLabelAppearance;
            priorityLiveModeLabel.BackColorInternal = Color.Transparent;
            priorityLiveModeLabel.ImeMode = ImeMode.NoControl;
            priorityLiveModeLabel.Location = new Point(48, 56);
            priorityLiveModeLabel.Name = "priorityLiveModeLabel";
            priorityLiveModeLabel.Size = new Size(344, 59);
            priorityLiveModeLabel.TabIndex = 3;
            priorityLiveModeLabel.Text = "Priority of Live Mode. Alarms with a higher priority are automatically displayed in an Alarm Image window. (1 = highest priority)";
            //
            // ultraLabel1
            //
            ultraLabel1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            infoLabelAppearance.TextVAlignAsString = "Middle";
            ultraLabel1.Appearance = infoLabelAppearance;
            ultraLabel1.Location = new Point(16, 8);
            ultraLabel1.Name = "ultraLabel1";
            ultraLabel1.Size = new Size(712, 48);
            ultraLabel1.TabIndex = 0;
            ultraLabel1.Text = "Here you can configure the priorities for Live and Playback Mode.";
            //
            // ultraGroupBox1
            //
            ultraGroupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            ultraGroupBox1.BackColorInternal = Color.Transparent;
            ultraGroupBox1.Controls.Add(ultraLabel1);
            ultraGroupBox1.Location = new Point(16, 8);
            ultraGroupBox1.Name = "ultraGroupBox1";
            ultraGroupBox1.Size = new Size(744, 64);
            ultraGroupBox1.TabIndex = 5;
            //
            // PopupPrioritiesControl
            //
            Controls.Add(ultraGroupBox1);
            Controls.Add(ultraGroupBox3);
            Name = "PopupPrioritiesControl";
            Padding = new Padding(10);
            Size = new Size(772, 491);
            ((System.ComponentModel.ISupportInitialize)ultraGroupBox3).EndInit();
            ultraGroupBox3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)ultraGroupBox1).EndInit();
            ultraGroupBox1.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}

/*
 * Edits the monitor setup of the selected user group. It covers which of four monitors is the
 * control monitor and which is the alarm monitor, the layout on each monitor, each monitor's
 * maximum cameo rows, the playback cameo rows and each monitor's image-pane aspect ratio.
 * OnActivate fills every widget from the selected group's MonitorSetup and then enables or
 * disables the whole control according to the user's permissions. While the widgets are being
 * filled their change handlers are detached. Once reattached, each handler writes the user's
 * choice straight back into that same MonitorSetup object, and a change of monitor role also
 * reassigns default layouts and rebuilds the dialog. Layout data comes from a lazily resolved
 * ILayoutInfoProvider, and a PowerViewer configuration ties the alarm monitor to the control
 * monitor and hides the alarm choice.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Ixdalin.HostApplication.Api;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Vms.Client.ConfigClient.LayoutManager;
using Ixdalin.Vms.Config.UserAccessManagement.Common;
using Ixdalin.Vms.Config.UserAccessManagement.Interfaces;

using ObjectRepository;
using ObjectRepository.Packages.UserManagement;

using UserManagement_Resources = Ixdalin.Vms.Config.UserAccessManagement.Resources.Resources;

namespace Ixdalin.Vms.Config.UserAccessManagement
{
    /// <summary>
    /// ControlInformationData and SelectionAccessor must be set before OnActivate runs.
    /// RestrictControls and the PowerViewer checks read controlInformationData without a null
    /// check, and every change handler dereferences selectionAccessor.
    /// </summary>
    internal class UserInterfaceControl : SpecialIxdalinControl, IUserGroupAccessControl, IObjectBrokerControl
    {
        #region Fields
        /// <summary>
        /// Shared by all instances; records activation and the reasons InitializeDialog exits
        /// early.
        /// </summary>
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(UserInterfaceControl));

        /// <summary>
        ///  The broker instance used to save and load the user groups.
        /// </summary>
        private ObjectBroker broker;

        /// <summary>
        /// Every change handler reads SelectedGroup.MonitorSetup through this accessor at the
        /// moment the event fires, so an edit lands in whichever group is selected at that time.
        /// </summary>
        private ISelectionAccessor selectionAccessor;

        /// <summary>
        /// Backing field for LayoutInfoProvider; it stays null until the property is first read.
        /// </summary>
        private ILayoutInfoProvider layoutInfoProvider;

        /// <summary>
        /// Both arrays are ordered by monitor: element i-1 belongs to monitor i. This lets the
        /// 1-based loop in InitializeDialog address them as monitorLayoutCombos[i - 1] and
        /// maxCameoRowsCombos[i - 1].
        /// </summary>
        private readonly ComboBox[] monitorLayoutCombos;
        private readonly ComboBox[] maxCameoRowsCombos;

        /// <summary>
        /// Supplies the admin flag, the current login group and the PowerViewer switch. It decides
        /// the layout defaults, which image is shown and whether the alarm monitor follows the
        /// control monitor.
        /// </summary>
        private ControlInformationData controlInformationData;
        #endregion

        #region Constructors
        /// <summary>
        /// Tags each widget with its monitor so that one shared handler per widget kind can tell
        /// which monitor raised the event. Layout and cameo-row combos get a MonitorNumberTag;
        /// aspect-ratio buttons get an AspectRatioTag that also carries the ratio they stand for.
        /// </summary>
        internal UserInterfaceControl()
        {
            InitializeComponent();
            cbMonitor1.Tag = MonitorNumberTag.Monitor1;
            cbMonitor2.Tag = MonitorNumberTag.Monitor2;
            cbMonitor3.Tag = MonitorNumberTag.Monitor3;
            cbMonitor4.Tag = MonitorNumberTag.Monitor4;

            rbControlMonitorNr1.Tag = MonitorNumberTag.Monitor1;
            rbControlMonitorNr2.Tag = MonitorNumberTag.Monitor2;
            rbControlMonitorNr3.Tag = MonitorNumberTag.Monitor3;
            rbControlMonitorNr4.Tag = MonitorNumberTag.Monitor4;

            rbAlarmMonitorNr1.Tag = MonitorNumberTag.Monitor1;
            rbAlarmMonitorNr2.Tag = MonitorNumberTag.Monitor2;
            rbAlarmMonitorNr3.Tag = MonitorNumberTag.Monitor3;
            rbAlarmMonitorNr4.Tag = MonitorNumberTag.Monitor4;

            // The arrays are built after InitializeComponent so that they hold the created combo
            // boxes rather than null references.
            this.monitorLayoutCombos = new[] { this.cbMonitor1, this.cbMonitor2, this.cbMonitor3, this.cbMonitor4 };
            this.maxCameoRowsCombos = new[] { this.cbMaxCameoRows1, this.cbMaxCameoRows2, this.cbMaxCameoRows3, this.cbMaxCameoRows4 };

            this.cbMaxCameoRows1.Tag = MonitorNumberTag.Monitor1;
            this.cbMaxCameoRows2.Tag = MonitorNumberTag.Monitor2;
            this.cbMaxCameoRows3.Tag = MonitorNumberTag.Monitor3;
            this.cbMaxCameoRows4.Tag = MonitorNumberTag.Monitor4;

            // Here the monitor is a plain int from 1 to 4 rather than a MonitorNumberTag; the
            // switch in OnRadioButtonAspectRatioCheckedChanged matches on it.
            this.rbMon1_16To9.Tag = new AspectRatioTag(1, ImagePaneAspectRatioEnum.SixteenByNine);
            this.rbMon1_4To3.Tag = new AspectRatioTag(1, ImagePaneAspectRatioEnum.FourByThree);
            this.rbMon2_16To9.Tag = new AspectRatioTag(2, ImagePaneAspectRatioEnum.SixteenByNine);
            this.rbMon2_4To3.Tag = new AspectRatioTag(2, ImagePaneAspectRatioEnum.FourByThree);
            this.rbMon3_16To9.Tag = new AspectRatioTag(3, ImagePaneAspectRatioEnum.SixteenByNine);
            this.rbMon3_4To3.Tag = new AspectRatioTag(3, ImagePaneAspectRatioEnum.FourByThree);
            this.rbMon4_16To9.Tag = new AspectRatioTag(4, ImagePaneAspectRatioEnum.SixteenByNine);
            this.rbMon4_4To3.Tag = new AspectRatioTag(4, ImagePaneAspectRatioEnum.FourByThree);
        }
        #endregion

        #region Properties
        /// <summary>
        /// On first use, resolves the provider from the service container by the name
        /// "LayoutInfoProvider" and caches it. If the lookup returns null, it is retried on the
        /// next read.
        /// </summary>
        private ILayoutInfoProvider LayoutInfoProvider
        {
            get
            {
                if (this.layoutInfoProvider == null)
                {
                    this.layoutInfoProvider = ServiceProvider.GetObject<ILayoutInfoProvider>("LayoutInfoProvider");
                }
                return this.layoutInfoProvider;
            }
        }
        #endregion

        #region Minor Public interface
        /// <summary>
        /// Write-only. It rejects null through ArgumentGuard. For a PowerViewer configuration it
        /// then hides the alarm-monitor group, switches to the PowerViewer label texts and closes
        /// the gap the hidden group leaves.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Its is used by the host")]
        internal ControlInformationData ControlInformationData
        {
            set
            {
                Ixdalin.Infrastructure.ArgumentGuard.ArgumentGuard.VerifyNullObject(value, "value");

                this.controlInformationData = value;
                if (this.controlInformationData.IsPowerViewerConfiguration)
                {
                    groupBoxAlarmMonitor.Visible = false;
                    ultraLabelMain.Text = UserManagement_Resources.PowerViewer_OperatingPermissionUiLabel;
                    ultraLabelControlMonitor.Text = UserManagement_Resources.PowerViewer_OperatingPermissionControlMonitorLabel;

                    // The height freed by hiding the alarm group, measured bottom to bottom. For
                    // example, a control group bottom of 220 and an alarm group bottom of 300 give
                    // 80, so every control whose top lies below 220 moves up by 80 pixels.
                    var groupBoxDeltaY = groupBoxAlarmMonitor.Bottom - groupBoxControlMonitor.Bottom;
                    foreach (Control control in Controls)
                    {
                        // Only direct children of this control are checked; widgets inside a group
                        // box move with their group.
                        if (control != null && control.Top > groupBoxControlMonitor.Bottom)
                        {
                            control.Top -= groupBoxDeltaY;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the broker instance used to save the user groups.
        /// </summary>
        public ObjectBroker Broker
        {
            get { return this.broker; }
            set { this.broker = value; }
        }
        #endregion

        #region IUserAccessControl Members
        /// <summary>
        /// Nothing is buffered in this control: the change handlers write each edit into the
        /// selected group's MonitorSetup as it happens, so cancel and accept have no work of their
        /// own.
        /// </summary>
        public void OnCancel()
        {
        }

        #region IUserAccessControl Members
        /// <summary>
        /// Returns the same identifier on every read, parsing a new Guid from the literal on each
        /// call.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations", Justification = "Method is never used.")]
        public Guid HelpId
        {
            get
            {
                return new Guid("{FA04D30B-0135-4C41-8D1D-CE5CE93C2E15}");
            }
        }
        #endregion

        public void OnAccept()
        {
        }

        /// <summary>
        /// Fills the widgets first and only then applies permissions, so the enabled state reflects
        /// the group that was just loaded.
        /// </summary>
        public void OnActivate()
        {
            logger.InfoFormat("OnActivate");
            InitializeDialog();
            RestrictControls();
        }

        /// <summary>
        /// Disables the control unless the logged-on user is admin, or the user may configure user groups
        /// and neither the admin group nor the login user's own group is selected.
        /// </summary>
        private void RestrictControls()
        {
            // An admin user always gets an enabled control. Any other user needs the right to
            // configure user groups and must have neither the admin group nor their own login
            // group selected. For example, a non-admin with that right who selects their own group
            // sees the control disabled.
            bool enabled = this.controlInformationData.IsLoggedOnUserAdmin ||
                (UserAccessControlMainTab.PermissionChecker.CanLoginUserConfigureUserGroups() &&
                 !UserAccessControlMainTab.PermissionChecker.IsAdminGroupSelected(this.selectionAccessor) &&
                 !UserAccessControlMainTab.PermissionChecker.IsLoginUserGroupSelected(this.selectionAccessor, this.controlInformationData.CurrentLoginGroup));

            // Setting Enabled on the whole control disables every child widget at once.
            this.Enabled = enabled;
        }

        /// <summary>
        /// Rebuilds every widget from the selected group's MonitorSetup. It also runs after role
        /// changes and restore-to-default, so it must bring the UI fully in line with the data
        /// object. It returns early, leaving the widgets untouched, when no group is selected or
        /// the group has no monitor setup.
        /// </summary>
        private void InitializeDialog()
        {
            UserGroupBaseDataObject selectedGroup;
            if (UserGroupTabHelper.TryGetSelectedUserGroup(this.selectionAccessor, out selectedGroup) == false)
            {
                logger.InfoFormat("ISelectionAccessor provided null for Selected User Group - Swallowed OnActivate.");
                return;
            }

            MonitorSetupDataObject monitorSetup = selectedGroup.MonitorSetup;
            if (monitorSetup == null)
            {
                logger.WarnFormat("MonitorSetupDataObject is null for Selected User Group '{0}' - Returning.", selectedGroup);
                return;
            }

            // Detaching the handlers stops the programmatic item and selection changes below from
            // writing back into the setup or calling InitializeDialog again; they are reattached
            // at the end.
            EnableUiEvents(false);

            // Important: RestoreToDefaultLayout has to be called after the PowerViewer config setting!
            bool allMonitorLayoutsAreEmpty = monitorSetup.MonitorLayoutNames.All(name => string.IsNullOrEmpty(name));
            // Defaults are written into the setup only when every monitor layout name is null or
            // empty. A setup with at least one named layout is shown exactly as stored.
            if (allMonitorLayoutsAreEmpty)
            {
                // Since Version 6 is the MonitorSetup not stored within the group any more, the MonitorSetupDataObject is initially empty.
                RestoreToDefaultLayouts(monitorSetup);
            }

            // The control number is read before the PowerViewer adjustment. In PowerViewer mode
            // SetAlarmMonitorForPowerViewer copies it into AlarmMonitorNr, so
            // controlAndAlarmAreEqual is then always true.
            var controlMonitorNumber = monitorSetup.ControlMonitorNr;
            SetAlarmMonitorForPowerViewer(monitorSetup);
            var controlAndAlarmAreEqual = controlMonitorNumber == monitorSetup.AlarmMonitorNr;

            InitializeControlMonitorSelection(controlMonitorNumber);
            InitializeAlarmMonitorSelection(monitorSetup.AlarmMonitorNr);

            // The loop is 1-based and picks each monitor's allowed layout list by role. If the
            // control monitor is also the alarm monitor it gets the combined control/alarm list,
            // otherwise the control list; a separate alarm monitor gets the alarm list; any other
            // monitor gets the display list. For example, with control 1 and alarm 2, monitor 1
            // gets the control list, monitor 2 the alarm list, and monitors 3 and 4 the display
            // list.
            for (int i = 1; i <= monitorSetup.Count; ++i)
            {
                ILayoutInfo selectedLayout;
                // A stored name the provider does not know falls back to the None layout, so the
                // combo, image and cameo-row widgets always have a layout object to work with.
                if (!LayoutInfoProvider.TryGet(monitorSetup.GetMonitorLayoutName(i), out selectedLayout))
                {
                    selectedLayout = LayoutInfoProvider.NoneLayout;
                }

                ComboBox metroDropDown = this.monitorLayoutCombos[i - 1];
                if (i == controlMonitorNumber)
                {
                    if (controlAndAlarmAreEqual)
                    {
                        InitializeMonitorLayoutComboBox(metroDropDown, LayoutInfoProvider.GetControlAlarmLayouts(), selectedLayout);
                    }
                    else
                    {
                        InitializeMonitorLayoutComboBox(metroDropDown, LayoutInfoProvider.GetControlLayouts(), selectedLayout);
                    }
                }
                else if (i == monitorSetup.AlarmMonitorNr && !controlAndAlarmAreEqual)
                {
                    InitializeMonitorLayoutComboBox(metroDropDown, LayoutInfoProvider.GetAlarmLayouts(), selectedLayout);
                }
                else
                {
                    InitializeMonitorLayoutComboBox(metroDropDown, LayoutInfoProvider.GetDisplayLayouts(), selectedLayout);
                }

                SetMonitorImage(i, selectedLayout);
                // The cameo-row choice is shown only for layouts whose granularity can change. The
                // combo is filled either way, so it already holds a value if it later becomes
                // visible.
                SetMaxCameoRowsVisibility(i, selectedLayout.IsGranularityChangeable);
                InitializeMaxCameoRowsComboBox(this.maxCameoRowsCombos[i - 1], monitorSetup.GetMaxCameoRows(i));
            }

            // Playback cameo rows are a single setting, not one per monitor.
            InitializeMaxCameoRowsComboBox(this.cbMaxPlaybackCameoRows, monitorSetup.MaxPlaybackCameoRows);

            // Runs after the layout loop; InitMonitorAspectRatio decides whether the ratio buttons
            // are enabled from the stored layout names.
            InitAspectRatios(monitorSetup);
            EnableUiEvents(true);
        }

        /// <summary>
        /// Fills a layout combo and selects the entry whose LayoutName matches selectedLayout,
        /// comparing by name rather than by object identity. If the stored layout is not among the
        /// offered ones, for example a layout not allowed for the monitor's current role, it is
        /// appended so the combo can still show the current value.
        /// </summary>
        private static void InitializeMonitorLayoutComboBox(ComboBox comboBox, ILayoutInfo[] layouts, ILayoutInfo selectedLayout)
        {
            comboBox.Items.Clear();
            comboBox.Items.AddRange(layouts);

            bool layoutsContainsSelected = layouts.Any(li => li.LayoutName == selectedLayout.LayoutName);
            if (!layoutsContainsSelected)
            {
                comboBox.Items.Add(selectedLayout);
            }

            // The longest DisplayName sets the width of the drop-down list so that no entry is
            // clipped.
            var longestName = string.Empty;
            for (int i = 0; i < comboBox.Items.Count; ++i)
            {
                var item = (ILayoutInfo)comboBox.Items[i];
                if (item.LayoutName.Equals(selectedLayout.LayoutName))
                {
                    comboBox.SelectedIndex = i;
                }

                if (item.DisplayName.Length > longestName.Length)
                {
                    longestName = item.DisplayName;
                }
            }

            // Calculate drop down width
            int width = TextRenderer.MeasureText(longestName, comboBox.Font).Width;
            // When the list has more items than MaxDropDownItems, the drop-down shows a vertical
            // scroll bar, so its width is added. For example, text 180 px wide, 12 items with
            // MaxDropDownItems at 8, and a 17 px scroll bar give a DropDownWidth of 197.
            int scrollBarOffset = comboBox.Items.Count > comboBox.MaxDropDownItems ? SystemInformation.VerticalScrollBarWidth : 0;
            comboBox.DropDownWidth = width + scrollBarOffset;
        }

        /// <summary>
        /// Offers the values 1 to 5 and selects selectedValue. The cameo-row handlers later unbox
        /// SelectedItem with (int), which relies on these items being ints.
        /// </summary>
        private static void InitializeMaxCameoRowsComboBox(ComboBox comboBox, int selectedValue)
        {
            const int MaxRows = 5;

            comboBox.Items.Clear();
            // Cast<object> boxes each int so that AddRange receives an object array. Selecting by
            // value then works through boxed Equals: selectedValue 2 matches the second item.
            comboBox.Items.AddRange(Enumerable.Range(1, MaxRows).Cast<object>().ToArray());
            comboBox.SelectedItem = selectedValue;
        }

        /// <summary>
        /// Checks the radio button for monitor 1 to 4; any other number leaves the check state
        /// unchanged. Checking one button unchecks the others in groupBoxControlMonitor, because
        /// they share that container.
        /// </summary>
        private void InitializeControlMonitorSelection(int number)
        {
            switch (number)
            {
                case 1:
                    rbControlMonitorNr1.Checked = true;
                    break;
                case 2:
                    rbControlMonitorNr2.Checked = true;
                    break;
                case 3:
                    rbControlMonitorNr3.Checked = true;
                    break;
                case 4:
                    rbControlMonitorNr4.Checked = true;
                    break;
            }
        }

        /// <summary>
        /// Same as InitializeControlMonitorSelection, but for the alarm group; a number outside 1
        /// to 4 changes nothing.
        /// </summary>
        private void InitializeAlarmMonitorSelection(int number)
        {
            switch (number)
            {
                case 1:
                    rbAlarmMonitorNr1.Checked = true;
                    break;
                case 2:
                    rbAlarmMonitorNr2.Checked = true;
                    break;
                case 3:
                    rbAlarmMonitorNr3.Checked = true;
                    break;
                case 4:
                    rbAlarmMonitorNr4.Checked = true;
                    break;
            }
        }
        #endregion

        #region IUserGroupAccessControl Members

        /// <summary>
        /// Explicit implementation that forwards to the control's own Visible property, so callers
        /// can show or hide the page through the interface.
        /// </summary>
        bool IUserGroupAccessControl.Visible
        {
            get { return base.Visible; }
            set { base.Visible = value; }
        }

        /// <summary>
        /// Monitor identifier stored in widget Tags. Only the four static instances exist, because
        /// the constructor is private. The number is a short, which matches the parameters of
        /// GetDefaultLayout.
        /// </summary>
        private sealed class MonitorNumberTag
        {
            public static readonly MonitorNumberTag Monitor1 = new MonitorNumberTag(1);
            public static readonly MonitorNumberTag Monitor2 = new MonitorNumberTag(2);
            public static readonly MonitorNumberTag Monitor3 = new MonitorNumberTag(3);
            public static readonly MonitorNumberTag Monitor4 = new MonitorNumberTag(4);

            private readonly short monitorNumber;

            private MonitorNumberTag(short monitorNumber)
            {
                this.monitorNumber = monitorNumber;
            }

            internal short MonitorNumber
            {
                get { return this.monitorNumber; }
            }
        }

        /// <summary>
        /// Tag for an aspect-ratio radio button: the monitor it belongs to (1 to 4) and the ratio
        /// that checking it selects.
        /// </summary>
        private sealed class AspectRatioTag
        {
            private readonly int monitorNumber;
            private readonly ImagePaneAspectRatioEnum aspectRatio;

            public AspectRatioTag(int monitorNumber, ImagePaneAspectRatioEnum aspectRatio)
            {
                this.monitorNumber = monitorNumber;
                this.aspectRatio = aspectRatio;
            }

            internal int MonitorNumber
            {
                get { return this.monitorNumber; }
            }

            public ImagePaneAspectRatioEnum AspectRatio
            {
                get { return this.aspectRatio; }
            }
        }

        /// <summary>
        /// Sets <see cref="ISelectionAccessor"/>.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Its is used by the host")]
        public ISelectionAccessor SelectionAccessor
        {
            // Must be set before OnActivate and before any change handler runs, because each
            // handler dereferences it to reach SelectedGroup.
            set
            {
                this.selectionAccessor = value;
            }
        }

        /// <summary>
        /// Sets <see cref="IUserAccessModelProvider"/>.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Its is used by the host")]
        public IUserAccessModelProvider ModelProvider
        {
            // The assigned value is not stored; this control reaches its data through
            // SelectionAccessor.
            set
            {
            }
        }
        #endregion

        #region Button event handler

        /// <summary>
        /// Shows the layout's thumbnail, or the UI_Custom resource image when the layout has none.
        /// In a PowerViewer configuration the default control/alarm layout is shown with the
        /// default control layout's thumbnail instead. A monitor number outside 1 to 4 is ignored.
        /// </summary>
        private void SetMonitorImage(int i, ILayoutInfo layout)
        {
            var image = layout.Thumbnail ?? UserManagement_Resources.UI_Custom;

            if (layout.LayoutName == LayoutInfoProvider.DefaultControlAlarmLayout.LayoutName && this.controlInformationData.IsPowerViewerConfiguration)
            {
                image = LayoutInfoProvider.DefaultControlLayout.Thumbnail ?? UserManagement_Resources.UI_Custom;
            }

            switch (i)
            {
                case 1:
                    imgMonitor1.Image = image;
                    break;

                case 2:
                    imgMonitor2.Image = image;
                    break;

                case 3:
                    imgMonitor3.Image = image;
                    break;

                case 4:
                    imgMonitor4.Image = image;
                    break;
            }
        }

        /// <summary>
        /// Shows or hides one monitor's cameo-row combo and its label together; any other number
        /// changes nothing.
        /// </summary>
        private void SetMaxCameoRowsVisibility(int monitorNb, bool isVisible)
        {
            switch (monitorNb)
            {
                case 1:
                    this.cbMaxCameoRows1.Visible = isVisible;
                    this.labelMaxCameoRows1.Visible = isVisible;
                    break;
                case 2:
                    this.cbMaxCameoRows2.Visible = isVisible;
                    this.labelMaxCameoRows2.Visible = isVisible;
                    break;
                case 3:
                    this.cbMaxCameoRows3.Visible = isVisible;
                    this.labelMaxCameoRows3.Visible = isVisible;
                    break;
                case 4:
                    this.cbMaxCameoRows4.Visible = isVisible;
                    this.labelMaxCameoRows4.Visible = isVisible;
                    break;
            }
        }

        /// <summary>
        /// Applies the stored ratios for all four monitors. Because it reads the layout names from
        /// the setup, it must run after SetMonitorLayoutName whenever a layout changes.
        /// </summary>
        private void InitAspectRatios(MonitorSetupDataObject monitorSetup)
        {
            InitMonitorAspectRatio(monitorSetup.Monitor1AspectRatio, rbMon1_16To9, rbMon1_4To3, monitorSetup.GetMonitorLayoutName(1));
            InitMonitorAspectRatio(monitorSetup.Monitor2AspectRatio, rbMon2_16To9, rbMon2_4To3, monitorSetup.GetMonitorLayoutName(2));
            InitMonitorAspectRatio(monitorSetup.Monitor3AspectRatio, rbMon3_16To9, rbMon3_4To3, monitorSetup.GetMonitorLayoutName(3));
            InitMonitorAspectRatio(monitorSetup.Monitor4AspectRatio, rbMon4_16To9, rbMon4_4To3, monitorSetup.GetMonitorLayoutName(4));
        }

        /// <summary>
        /// Checks the button that matches the stored ratio, and enables both buttons only when the
        /// monitor's layout allows its ratio to change. An unknown layout name falls back to the
        /// None layout. A ratio other than the two handled values leaves the check state as it was.
        /// </summary>
        private void InitMonitorAspectRatio(ImagePaneAspectRatioEnum aspectRatio, RadioButton rBAspectRatio16To9, RadioButton rBAspectRatio4To3, string layoutName)
        {
            ILayoutInfo layout;
            if (!LayoutInfoProvider.TryGet(layoutName, out layout))
            {
                layout = LayoutInfoProvider.NoneLayout;
            }

            switch (aspectRatio)
            {
                case ImagePaneAspectRatioEnum.FourByThree:
                    rBAspectRatio4To3.Checked = true;
                    break;
                case ImagePaneAspectRatioEnum.SixteenByNine:
                    rBAspectRatio16To9.Checked = true;
                    break;
            }

            bool isAspectRatioChangeable = layout.IsAspectRatioChangeable;
            rBAspectRatio16To9.Enabled = isAspectRatioChangeable;
            rBAspectRatio4To3.Enabled = isAspectRatioChangeable;
        }

        /// <summary>
        /// Attaches (true) or detaches (false) the same set of handlers. The two branches must
        /// mirror each other: a handler added to one list needs a matching line in the other.
        /// </summary>
        private void EnableUiEvents(bool enable)
        {
            if (enable)
            {
                cbMonitor1.SelectedIndexChanged += this.OnMonitorLayoutSelectedIndexChanged;
                cbMonitor2.SelectedIndexChanged += this.OnMonitorLayoutSelectedIndexChanged;
                cbMonitor3.SelectedIndexChanged += this.OnMonitorLayoutSelectedIndexChanged;
                cbMonitor4.SelectedIndexChanged += this.OnMonitorLayoutSelectedIndexChanged;
                cbMonitor1.MouseHover += this.OnMonitorLayoutMouseHover;
                cbMonitor2.MouseHover += this.OnMonitorLayoutMouseHover;
                cbMonitor3.MouseHover += this.OnMonitorLayoutMouseHover;
                cbMonitor4.MouseHover += this.OnMonitorLayoutMouseHover;

                rbControlMonitorNr1.CheckedChanged += this.OnControlMonitorCheckedChanged;
                rbControlMonitorNr2.CheckedChanged += this.OnControlMonitorCheckedChanged;
                rbControlMonitorNr3.CheckedChanged += this.OnControlMonitorCheckedChanged;
                rbControlMonitorNr4.CheckedChanged += this.OnControlMonitorCheckedChanged;

                rbAlarmMonitorNr1.CheckedChanged += this.OnAlarmMonitorCheckedChanged;
                rbAlarmMonitorNr2.CheckedChanged += this.OnAlarmMonitorCheckedChanged;
                rbAlarmMonitorNr3.CheckedChanged += this.OnAlarmMonitorCheckedChanged;
                rbAlarmMonitorNr4.CheckedChanged += this.OnAlarmMonitorCheckedChanged;

                this.cbMaxCameoRows1.SelectedIndexChanged += OnMaxCameoRowsSelectedIndexChanged;
                this.cbMaxCameoRows2.SelectedIndexChanged += OnMaxCameoRowsSelectedIndexChanged;
                this.cbMaxCameoRows3.SelectedIndexChanged += OnMaxCameoRowsSelectedIndexChanged;
                this.cbMaxCameoRows4.SelectedIndexChanged += OnMaxCameoRowsSelectedIndexChanged;

                this.cbMaxPlaybackCameoRows.SelectedIndexChanged += this.OnMaxPlaybackCameoRowsSelectedIndexChanged;

                this.rbMon1_16To9.CheckedChanged += this.OnRadioButtonAspectRatioCheckedChanged;
                this.rbMon1_4To3.CheckedChanged += this.OnRadioButtonAspectRatioCheckedChanged;
                this.rbMon2_16To9.CheckedChanged += this.OnRadioButtonAspectRatioCheckedChanged;
                this.rbMon2_4To3.CheckedChanged += this.OnRadioButtonAspectRatioCheckedChanged;
                this.rbMon3_16To9.CheckedChanged += this.OnRadioButtonAspectRatioCheckedChanged;
                this.rbMon3_4To3.CheckedChanged += this.OnRadioButtonAspectRatioCheckedChanged;
                this.rbMon4_16To9.CheckedChanged += this.OnRadioButtonAspectRatioCheckedChanged;
                this.rbMon4_4To3.CheckedChanged += this.OnRadioButtonAspectRatioCheckedChanged;
            }
            else
            {
                cbMonitor1.SelectedIndexChanged -= this.OnMonitorLayoutSelectedIndexChanged;
                cbMonitor2.SelectedIndexChanged -= this.OnMonitorLayoutSelectedIndexChanged;
                cbMonitor3.SelectedIndexChanged -= this.OnMonitorLayoutSelectedIndexChanged;
                cbMonitor4.SelectedIndexChanged -= this.OnMonitorLayoutSelectedIndexChanged;
                cbMonitor1.MouseHover -= this.OnMonitorLayoutMouseHover;
                cbMonitor2.MouseHover -= this.OnMonitorLayoutMouseHover;
                cbMonitor3.MouseHover -= this.OnMonitorLayoutMouseHover;
                cbMonitor4.MouseHover -= this.OnMonitorLayoutMouseHover;

                rbControlMonitorNr1.CheckedChanged -= this.OnControlMonitorCheckedChanged;
                rbControlMonitorNr2.CheckedChanged -= this.OnControlMonitorCheckedChanged;
                rbControlMonitorNr3.CheckedChanged -= this.OnControlMonitorCheckedChanged;
                rbControlMonitorNr4.CheckedChanged -= this.OnControlMonitorCheckedChanged;

                rbAlarmMonitorNr1.CheckedChanged -= this.OnAlarmMonitorCheckedChanged;
                rbAlarmMonitorNr2.CheckedChanged -= this.OnAlarmMonitorCheckedChanged;
                rbAlarmMonitorNr3.CheckedChanged -= this.OnAlarmMonitorCheckedChanged;
                rbAlarmMonitorNr4.CheckedChanged -= this.OnAlarmMonitorCheckedChanged;

                this.cbMaxCameoRows1.SelectedIndexChanged -= OnMaxCameoRowsSelectedIndexChanged;
                this.cbMaxCameoRows2.SelectedIndexChanged -= OnMaxCameoRowsSelectedIndexChanged;
                this.cbMaxCameoRows3.SelectedIndexChanged -= OnMaxCameoRowsSelectedIndexChanged;
                this.cbMaxCameoRows4.SelectedIndexChanged -= OnMaxCameoRowsSelectedIndexChanged;

                this.cbMaxPlaybackCameoRows.SelectedIndexChanged -= this.OnMaxPlaybackCameoRowsSelectedIndexChanged;

                this.rbMon1_16To9.CheckedChanged -= this.OnRadioButtonAspectRatioCheckedChanged;
                this.rbMon1_4To3.CheckedChanged -= this.OnRadioButtonAspectRatioCheckedChanged;
                this.rbMon2_16To9.CheckedChanged -= this.OnRadioButtonAspectRatioCheckedChanged;
                this.rbMon2_4To3.CheckedChanged -= this.OnRadioButtonAspectRatioCheckedChanged;
                this.rbMon3_16To9.CheckedChanged -= this.OnRadioButtonAspectRatioCheckedChanged;
                this.rbMon3_4To3.CheckedChanged -= this.OnRadioButtonAspectRatioCheckedChanged;
                this.rbMon4_16To9.CheckedChanged -= this.OnRadioButtonAspectRatioCheckedChanged;
                this.rbMon4_4To3.CheckedChanged -= this.OnRadioButtonAspectRatioCheckedChanged;
            }
        }

        /// <summary>
        /// Shows the selected layout's display name as the tooltip. A null or empty name leaves the
        /// previous tooltip in place.
        /// </summary>
        private void OnMonitorLayoutMouseHover(object sender, EventArgs e)
        {
            var comboBox = (ComboBox)sender;
            var layoutInfo = (ILayoutInfo)comboBox.SelectedItem;
            if (!string.IsNullOrEmpty(layoutInfo.DisplayName))
            {
                this.toolTip.SetToolTip(comboBox, layoutInfo.DisplayName);
            }
        }

        /// <summary>
        /// Writes a newly chosen layout into the setup. The stored name is resolved first, with an
        /// unknown name counting as the None layout, and compared by LayoutName, so reselecting the
        /// same layout writes nothing. After a change it refreshes the monitor image, the cameo-row
        /// visibility and all aspect-ratio buttons, because the new layout may allow or forbid a
        /// ratio change.
        /// </summary>
        private void OnMonitorLayoutSelectedIndexChanged(object sender, EventArgs e)
        {
            var comboBox = (ComboBox)sender;
            var monitorSetup = this.selectionAccessor.SelectedGroup.MonitorSetup;

            var monitorNumber = ((MonitorNumberTag)comboBox.Tag).MonitorNumber;
            ILayoutInfo oldMonitorNumber;
            if (!LayoutInfoProvider.TryGet(monitorSetup.GetMonitorLayoutName(monitorNumber), out oldMonitorNumber))
            {
                oldMonitorNumber = LayoutInfoProvider.NoneLayout;
            }

            var newMonitorLayout = (ILayoutInfo)comboBox.SelectedItem;
            if (oldMonitorNumber.LayoutName != newMonitorLayout.LayoutName)
            {
                monitorSetup.SetMonitorLayoutName(monitorNumber, newMonitorLayout.LayoutName);
                this.SetMonitorImage(monitorNumber, newMonitorLayout);
                this.SetMaxCameoRowsVisibility(monitorNumber, newMonitorLayout.IsGranularityChangeable);
                this.InitAspectRatios(monitorSetup);
            }
        }

        /// <summary>
        /// Stores the chosen row count for the monitor named by the combo's tag. SelectedItem is
        /// unboxed as int, matching the items added by InitializeMaxCameoRowsComboBox.
        /// </summary>
        private void OnMaxCameoRowsSelectedIndexChanged(object sender, EventArgs e)
        {
            var comboBox = (ComboBox)sender;
            var monitorSetup = this.selectionAccessor.SelectedGroup.MonitorSetup;

            var monitorNumber = ((MonitorNumberTag)comboBox.Tag).MonitorNumber;
            monitorSetup.SetMaxCameoRows(monitorNumber, (int)comboBox.SelectedItem);
        }

        /// <summary>
        /// Stores the shared playback row count from the single playback combo.
        /// </summary>
        private void OnMaxPlaybackCameoRowsSelectedIndexChanged(object sender, EventArgs e)
        {
            var comboBox = (ComboBox)sender;
            var monitorSetup = this.selectionAccessor.SelectedGroup.MonitorSetup;

            monitorSetup.MaxPlaybackCameoRows = (int)comboBox.SelectedItem;
        }

        /// <summary>
        /// Overwrites the selected group's setup with defaults, then rebuilds every widget from it.
        /// </summary>
        private void OnRestoreToDefaultButtonClick(object sender, EventArgs e)
        {
            var monitorSetup = this.selectionAccessor.SelectedGroup.MonitorSetup;
            RestoreToDefaultLayouts(monitorSetup);
            InitializeDialog();
        }

        /// <summary>
        /// Writes the defaults into the setup in place. Layout names come from Helper, using the
        /// PowerViewer or the standard variant. All four monitors get 16:9, monitor 1 becomes both
        /// control and alarm monitor, and each monitor and playback get 2 cameo rows.
        /// </summary>
        private void RestoreToDefaultLayouts(MonitorSetupDataObject monitorSetupDataObject)
        {
            if (this.controlInformationData.IsPowerViewerConfiguration)
            {
                Helper.SetDefaultMonitorsForPowerViewer(monitorSetupDataObject);
            }
            else
            {
                Helper.SetDefaultLayout(monitorSetupDataObject);
            }
            monitorSetupDataObject.Monitor1AspectRatio = ImagePaneAspectRatioEnum.SixteenByNine;
            monitorSetupDataObject.Monitor2AspectRatio = ImagePaneAspectRatioEnum.SixteenByNine;
            monitorSetupDataObject.Monitor3AspectRatio = ImagePaneAspectRatioEnum.SixteenByNine;
            monitorSetupDataObject.Monitor4AspectRatio = ImagePaneAspectRatioEnum.SixteenByNine;

            monitorSetupDataObject.ControlMonitorNr = 1;
            monitorSetupDataObject.AlarmMonitorNr = 1;

            monitorSetupDataObject.Monitor1MaxCameoRows = 2;
            monitorSetupDataObject.Monitor2MaxCameoRows = 2;
            monitorSetupDataObject.Monitor3MaxCameoRows = 2;
            monitorSetupDataObject.Monitor4MaxCameoRows = 2;
            monitorSetupDataObject.MaxPlaybackCameoRows = 2;
        }

        /// <summary>
        /// Handles a new control-monitor choice. It returns early when the raising button's number
        /// already equals the stored control monitor. It ends with InitializeDialog, which
        /// refreshes every widget to match the new roles.
        /// </summary>
        private void OnControlMonitorCheckedChanged(object sender, EventArgs e)
        {
            var radioButton = (RadioButton)sender;
            var newControlMonitorNumber = ((MonitorNumberTag)radioButton.Tag).MonitorNumber;
            var monitorSetup = this.selectionAccessor.SelectedGroup.MonitorSetup;
            var oldControlMonitorNumber = monitorSetup.ControlMonitorNr;
            if (oldControlMonitorNumber == newControlMonitorNumber)
            {
                return;
            }

            // In PowerViewer mode the layouts of the old and new control monitors are swapped, so
            // the control layout moves with the role. For example, with control on monitor 1
            // showing layout C and monitor 3 showing D, choosing 3 leaves monitor 1 with D and
            // monitor 3 with C.
            if (this.controlInformationData.IsPowerViewerConfiguration)
            {
                var monitorLayoutName = monitorSetup.GetMonitorLayoutName(newControlMonitorNumber);
                var controlMonitorLayoutName = monitorSetup.GetMonitorLayoutName(oldControlMonitorNumber);
                monitorSetup.SetMonitorLayoutName(oldControlMonitorNumber, monitorLayoutName);
                monitorSetup.SetMonitorLayoutName(newControlMonitorNumber, controlMonitorLayoutName);
            }
            else
            {
                // Otherwise both affected monitors get role defaults computed against the new
                // control number. For example, with old control 1, new control 2 and alarm 1,
                // monitor 1 gets GetDefaultLayout(1,2,1) = DefaultAlarmLayout and monitor 2 gets
                // GetDefaultLayout(2,2,1) = DefaultControlLayout.
                var oldControlDefaultLayout = GetDefaultLayout(oldControlMonitorNumber, newControlMonitorNumber, monitorSetup.AlarmMonitorNr);
                var newControlDefaultLayout = GetDefaultLayout(newControlMonitorNumber, newControlMonitorNumber, monitorSetup.AlarmMonitorNr);

                monitorSetup.SetMonitorLayoutName(oldControlMonitorNumber, oldControlDefaultLayout.LayoutName);
                monitorSetup.SetMonitorLayoutName(newControlMonitorNumber, newControlDefaultLayout.LayoutName);
            }

            // The number is stored only after the layout names are set; in PowerViewer mode the
            // alarm monitor then follows it.
            monitorSetup.ControlMonitorNr = newControlMonitorNumber;
            SetAlarmMonitorForPowerViewer(monitorSetup);
            this.InitializeDialog();
        }

        /// <summary>
        /// In a PowerViewer configuration, moves the alarm monitor onto the control monitor;
        /// otherwise does nothing.
        /// </summary>
        private void SetAlarmMonitorForPowerViewer(MonitorSetupDataObject monitorSetup)
        {
            if (this.controlInformationData.IsPowerViewerConfiguration)
            {
                monitorSetup.AlarmMonitorNr = monitorSetup.ControlMonitorNr;
            }
        }

        /// <summary>
        /// Handles a new alarm-monitor choice. It always assigns role defaults and has no
        /// PowerViewer branch. For example, with control 1, old alarm 1 and new alarm 3, monitor 3
        /// gets GetDefaultLayout(3,1,3) = DefaultAlarmLayout and monitor 1 gets
        /// GetDefaultLayout(1,1,3) = DefaultControlLayout.
        /// </summary>
        private void OnAlarmMonitorCheckedChanged(object sender, EventArgs e)
        {
            var radioButton = (RadioButton)sender;
            var newAlarmMonitorNumber = ((MonitorNumberTag)radioButton.Tag).MonitorNumber;
            var monitorSetup = this.selectionAccessor.SelectedGroup.MonitorSetup;
            var oldAlarmMonitorNumber = monitorSetup.AlarmMonitorNr;
            if (oldAlarmMonitorNumber == newAlarmMonitorNumber)
            {
                return;
            }

            var oldAlarmDefaultLayout = GetDefaultLayout(oldAlarmMonitorNumber, monitorSetup.ControlMonitorNr, newAlarmMonitorNumber);
            var newAlarmDefaultLayout = GetDefaultLayout(newAlarmMonitorNumber, monitorSetup.ControlMonitorNr, newAlarmMonitorNumber);

            // The new alarm monitor is written before the old one. The early return above
            // guarantees the two numbers differ, so neither write overwrites the other.
            monitorSetup.SetMonitorLayoutName(newAlarmMonitorNumber, newAlarmDefaultLayout.LayoutName);
            monitorSetup.SetMonitorLayoutName(oldAlarmMonitorNumber, oldAlarmDefaultLayout.LayoutName);

            monitorSetup.AlarmMonitorNr = newAlarmMonitorNumber;

            this.InitializeDialog();
        }
        #endregion

        #region Helper

        /// <summary>
        /// Picks the role default for monitor monNr, given the control and alarm numbers. It
        /// returns the combined control/alarm layout when all three match, the control layout when
        /// monNr is only the control monitor, the alarm layout when it is only the alarm monitor,
        /// and the display layout otherwise. For example, (3,1,1) gives the display layout and
        /// (1,1,1) the combined one.
        /// </summary>
        private ILayoutInfo GetDefaultLayout(short monNr, short controlNr, short alarmNr)
        {
            if (monNr == controlNr && controlNr == alarmNr)
            {
                return LayoutInfoProvider.DefaultControlAlarmLayout;
            }

            if (monNr == controlNr && controlNr != alarmNr)
            {
                return LayoutInfoProvider.DefaultControlLayout;
            }

            if (monNr == alarmNr && controlNr != alarmNr)
            {
                return LayoutInfoProvider.DefaultAlarmLayout;
            }

            return LayoutInfoProvider.DefaultDisplayLayout;
        }
        #endregion

        #region Aspect Ratio
        /// <summary>
        /// Stores the ratio for the monitor named in the tag. Each monitor's two buttons share a
        /// panel, so checking one unchecks the other and both raise CheckedChanged; only the
        /// checked button is acted on.
        /// </summary>
        private void OnRadioButtonAspectRatioCheckedChanged(object sender, EventArgs e)
        {
            var rb = (RadioButton)sender;

            if (!rb.Checked)
            {
                return;
            }

            var aspectTag = (AspectRatioTag)rb.Tag;
            var monitorSetup = this.selectionAccessor.SelectedGroup.MonitorSetup;

            switch (aspectTag.MonitorNumber)
            {
                case 1:
                    monitorSetup.Monitor1AspectRatio = aspectTag.AspectRatio;
                    break;
                case 2:
                    monitorSetup.Monitor2AspectRatio = aspectTag.AspectRatio;
                    break;
                case 3:
                    monitorSetup.Monitor3AspectRatio = aspectTag.AspectRatio;
                    break;
                case 4:
                    monitorSetup.Monitor4AspectRatio = aspectTag.AspectRatio;
                    break;
            }
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposing the container also disposes the components created with it, such as the
            // tooltip.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Called when the Metro theme used within the Host changes.
        /// </summary>
        /// <param name="appearance">The new appearance</param>
        public override void OnAppearanceChanged(Appearance appearance)
        {
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserInterfaceControl));
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            this.imgMonitor1 = new Infragistics.Win.UltraWinEditors.UltraPictureBox();
            this.imgMonitor2 = new Infragistics.Win.UltraWinEditors.UltraPictureBox();
            this.imgMonitor3 = new Infragistics.Win.UltraWinEditors.UltraPictureBox();
            this.imgMonitor4 = new Infragistics.Win.UltraWinEditors.UltraPictureBox();
            this.cbMonitor1 = new System.Windows.Forms.ComboBox();
            this.cbMonitor2 = new System.Windows.Forms.ComboBox();
            this.cbMonitor3 = new System.Windows.Forms.ComboBox();
            this.cbMonitor4 = new System.Windows.Forms.ComboBox();
            this.btnSetToDefault = new System.Windows.Forms.Button();
            this.groupBoxMainDescription = new System.Windows.Forms.GroupBox();
            this.ultraLabelMain = new Infragistics.Win.Misc.UltraLabel();
            this.groupBoxControlMonitor = new System.Windows.Forms.GroupBox();
            this.labelMaxPlaybackCameoRows = new System.Windows.Forms.Label();
            this.cbMaxPlaybackCameoRows = new System.Windows.Forms.ComboBox();
            this.rbControlMonitorNr4 = new System.Windows.Forms.RadioButton();
            this.rbControlMonitorNr3 = new System.Windows.Forms.RadioButton();
            this.rbControlMonitorNr2 = new System.Windows.Forms.RadioButton();
            this.rbControlMonitorNr1 = new System.Windows.Forms.RadioButton();
            this.ultraLabelControlMonitor = new Infragistics.Win.Misc.UltraLabel();
            this.groupBoxAlarmMonitor = new System.Windows.Forms.GroupBox();
            this.ultraLabelAlarmMonitor = new Infragistics.Win.Misc.UltraLabel();
            this.rbAlarmMonitorNr4 = new System.Windows.Forms.RadioButton();
            this.rbAlarmMonitorNr3 = new System.Windows.Forms.RadioButton();
            this.rbAlarmMonitorNr2 = new System.Windows.Forms.RadioButton();
            this.rbAlarmMonitorNr1 = new System.Windows.Forms.RadioButton();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.groupBoxImagePanesAspectRatio = new System.Windows.Forms.GroupBox();
            this.panel4 = new System.Windows.Forms.Panel();
            this.rbMon4_4To3 = new System.Windows.Forms.RadioButton();
            this.rbMon4_16To9 = new System.Windows.Forms.RadioButton();
            this.panel3 = new System.Windows.Forms.Panel();
            this.rbMon3_4To3 = new System.Windows.Forms.RadioButton();
            this.rbMon3_16To9 = new System.Windows.Forms.RadioButton();
            this.panel2 = new System.Windows.Forms.Panel();
            this.rbMon2_4To3 = new System.Windows.Forms.RadioButton();
            this.rbMon2_16To9 = new System.Windows.Forms.RadioButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.rbMon1_4To3 = new System.Windows.Forms.RadioButton();
            this.rbMon1_16To9 = new System.Windows.Forms.RadioButton();
            this.labelImagePanesAspectRatio = new System.Windows.Forms.Label();
            this.cbMaxCameoRows1 = new System.Windows.Forms.ComboBox();
            this.labelMaxCameoRows1 = new System.Windows.Forms.Label();
            this.labelMaxCameoRows2 = new System.Windows.Forms.Label();
            this.cbMaxCameoRows2 = new System.Windows.Forms.ComboBox();
            this.labelMaxCameoRows3 = new System.Windows.Forms.Label();
            this.cbMaxCameoRows3 = new System.Windows.Forms.ComboBox();
            this.labelMaxCameoRows4 = new System.Windows.Forms.Label();
            this.cbMaxCameoRows4 = new System.Windows.Forms.ComboBox();
            this.groupBoxMainDescription.SuspendLayout();
            this.groupBoxControlMonitor.SuspendLayout();
            this.groupBoxAlarmMonitor.SuspendLayout();
            this.groupBoxImagePanesAspectRatio.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // imgMonitor1
            // 
            this.imgMonitor1.BackColor = System.Drawing.Color.Transparent;
            this.imgMonitor1.BorderShadowColor = System.Drawing.Color.Empty;
            resources.ApplyResources(this.imgMonitor1, "imgMonitor1");
            this.imgMonitor1.Name = "imgMonitor1";
            // 
            // imgMonitor2
            // 
            this.imgMonitor2.BackColor = System.Drawing.Color.Transparent;
            this.imgMonitor2.BorderShadowColor = System.Drawing.Color.Empty;
            resources.ApplyResources(this.imgMonitor2, "imgMonitor2");
            this.imgMonitor2.Name = "imgMonitor2";
            // 
            // imgMonitor3
            // 
            this.imgMonitor3.BackColor = System.Drawing.Color.Transparent;
            this.imgMonitor3.BorderShadowColor = System.Drawing.Color.Empty;
            resources.ApplyResources(this.imgMonitor3, "imgMonitor3");
            this.imgMonitor3.Name = "imgMonitor3";
            // 
            // imgMonitor4
            // 
            this.imgMonitor4.BackColor = System.Drawing.Color.Transparent;
            this.imgMonitor4.BorderShadowColor = System.Drawing.Color.Empty;
            resources.ApplyResources(this.imgMonitor4, "imgMonitor4");
            this.imgMonitor4.Name = "imgMonitor4";
            // 
            // cbMonitor1
            // 
            this.cbMonitor1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cbMonitor1, "cbMonitor1");
            this.cbMonitor1.Name = "cbMonitor1";
            this.cbMonitor1.SelectedIndexChanged += new System.EventHandler(this.OnMonitorLayoutSelectedIndexChanged);
            // 
            // cbMonitor2
            // 
            this.cbMonitor2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cbMonitor2, "cbMonitor2");
            this.cbMonitor2.Name = "cbMonitor2";
            this.cbMonitor2.SelectedIndexChanged += new System.EventHandler(this.OnMonitorLayoutSelectedIndexChanged);
            // 
            // cbMonitor3
            // 
            this.cbMonitor3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cbMonitor3, "cbMonitor3");
            this.cbMonitor3.Name = "cbMonitor3";
            this.cbMonitor3.SelectedIndexChanged += new System.EventHandler(this.OnMonitorLayoutSelectedIndexChanged);
            // 
            // cbMonitor4
            // 
            this.cbMonitor4.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cbMonitor4, "cbMonitor4");
            this.cbMonitor4.Name = "cbMonitor4";
            this.cbMonitor4.SelectedIndexChanged += new System.EventHandler(this.OnMonitorLayoutSelectedIndexChanged);
            // 
            // btnSetToDefault
            // 
            resources.ApplyResources(this.btnSetToDefault, "btnSetToDefault");
            this.btnSetToDefault.Name = "btnSetToDefault";
            this.btnSetToDefault.Click += new System.EventHandler(this.OnRestoreToDefaultButtonClick);
            // 
            // groupBoxMainDescription
            // 
            this.groupBoxMainDescription.BackColor = System.Drawing.Color.Transparent;
            this.groupBoxMainDescription.Controls.Add(this.ultraLabelMain);
            resources.ApplyResources(this.groupBoxMainDescription, "groupBoxMainDescription");
            this.groupBoxMainDescription.Name = "groupBoxMainDescription";
            this.groupBoxMainDescription.TabStop = false;
            // 
            // ultraLabelMain
            // 
            resources.ApplyResources(appearance1, "appearance1");
            this.ultraLabelMain.Appearance = appearance1;
            this.ultraLabelMain.BackColorInternal = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.ultraLabelMain, "ultraLabelMain");
            this.ultraLabelMain.Name = "ultraLabelMain";
            // 
            // groupBoxControlMonitor
            // 
            this.groupBoxControlMonitor.BackColor = System.Drawing.Color.Transparent;
            this.groupBoxControlMonitor.Controls.Add(this.labelMaxPlaybackCameoRows);
            this.groupBoxControlMonitor.Controls.Add(this.cbMaxPlaybackCameoRows);
            this.groupBoxControlMonitor.Controls.Add(this.rbControlMonitorNr4);
            this.groupBoxControlMonitor.Controls.Add(this.rbControlMonitorNr3);
            this.groupBoxControlMonitor.Controls.Add(this.rbControlMonitorNr2);
            this.groupBoxControlMonitor.Controls.Add(this.rbControlMonitorNr1);
            this.groupBoxControlMonitor.Controls.Add(this.ultraLabelControlMonitor);
            resources.ApplyResources(this.groupBoxControlMonitor, "groupBoxControlMonitor");
            this.groupBoxControlMonitor.Name = "groupBoxControlMonitor";
            this.groupBoxControlMonitor.TabStop = false;
            // 
            // labelMaxPlaybackCameoRows
            // 
            this.labelMaxPlaybackCameoRows.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.labelMaxPlaybackCameoRows, "labelMaxPlaybackCameoRows");
            this.labelMaxPlaybackCameoRows.Name = "labelMaxPlaybackCameoRows";
            // 
            // cbMaxPlaybackCameoRows
            // 
            this.cbMaxPlaybackCameoRows.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cbMaxPlaybackCameoRows, "cbMaxPlaybackCameoRows");
            this.cbMaxPlaybackCameoRows.Name = "cbMaxPlaybackCameoRows";
            // 
            // rbControlMonitorNr4
            // 
            resources.ApplyResources(this.rbControlMonitorNr4, "rbControlMonitorNr4");
            this.rbControlMonitorNr4.Name = "rbControlMonitorNr4";
            this.rbControlMonitorNr4.CheckedChanged += new System.EventHandler(this.OnControlMonitorCheckedChanged);
            // 
            // rbControlMonitorNr3
            // 
            resources.ApplyResources(this.rbControlMonitorNr3, "rbControlMonitorNr3");
            this.rbControlMonitorNr3.Name = "rbControlMonitorNr3";
            this.rbControlMonitorNr3.CheckedChanged += new System.EventHandler(this.OnControlMonitorCheckedChanged);
            // 
            // rbControlMonitorNr2
            // 
            resources.ApplyResources(this.rbControlMonitorNr2, "rbControlMonitorNr2");
            this.rbControlMonitorNr2.Name = "rbControlMonitorNr2";
            this.rbControlMonitorNr2.CheckedChanged += new System.EventHandler(this.OnControlMonitorCheckedChanged);
            // 
            // rbControlMonitorNr1
            // 
            resources.ApplyResources(this.rbControlMonitorNr1, "rbControlMonitorNr1");
            this.rbControlMonitorNr1.Name = "rbControlMonitorNr1";
            this.rbControlMonitorNr1.CheckedChanged += new System.EventHandler(this.OnControlMonitorCheckedChanged);
            // 
            // ultraLabelControlMonitor
            // 
            this.ultraLabelControlMonitor.BackColorInternal = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.ultraLabelControlMonitor, "ultraLabelControlMonitor");
            this.ultraLabelControlMonitor.Name = "ultraLabelControlMonitor";
            // 
            // groupBoxAlarmMonitor
            // 
            this.groupBoxAlarmMonitor.BackColor = System.Drawing.Color.Transparent;
            this.groupBoxAlarmMonitor.Controls.Add(this.ultraLabelAlarmMonitor);
            this.groupBoxAlarmMonitor.Controls.Add(this.rbAlarmMonitorNr4);
            this.groupBoxAlarmMonitor.Controls.Add(this.rbAlarmMonitorNr3);
            this.groupBoxAlarmMonitor.Controls.Add(this.rbAlarmMonitorNr2);
            this.groupBoxAlarmMonitor.Controls.Add(this.rbAlarmMonitorNr1);
            resources.ApplyResources(this.groupBoxAlarmMonitor, "groupBoxAlarmMonitor");
            this.groupBoxAlarmMonitor.Name = "groupBoxAlarmMonitor";
            this.groupBoxAlarmMonitor.TabStop = false;
            // 
            // ultraLabelAlarmMonitor
            // 
            this.ultraLabelAlarmMonitor.BackColorInternal = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.ultraLabelAlarmMonitor, "ultraLabelAlarmMonitor");
            this.ultraLabelAlarmMonitor.Name = "ultraLabelAlarmMonitor";
            // 
            // rbAlarmMonitorNr4
            // 
            resources.ApplyResources(this.rbAlarmMonitorNr4, "rbAlarmMonitorNr4");
            this.rbAlarmMonitorNr4.Name = "rbAlarmMonitorNr4";
            this.rbAlarmMonitorNr4.CheckedChanged += new System.EventHandler(this.OnAlarmMonitorCheckedChanged);
            // 
            // rbAlarmMonitorNr3
            // 
            resources.ApplyResources(this.rbAlarmMonitorNr3, "rbAlarmMonitorNr3");
            this.rbAlarmMonitorNr3.Name = "rbAlarmMonitorNr3";
            this.rbAlarmMonitorNr3.CheckedChanged += new System.EventHandler(this.OnAlarmMonitorCheckedChanged);
            // 
            // rbAlarmMonitorNr2
            // 
            resources.ApplyResources(this.rbAlarmMonitorNr2, "rbAlarmMonitorNr2");
            this.rbAlarmMonitorNr2.Name = "rbAlarmMonitorNr2";
            this.rbAlarmMonitorNr2.CheckedChanged += new System.EventHandler(this.OnAlarmMonitorCheckedChanged);
            // 
            // rbAlarmMonitorNr1
            // 
            this.rbAlarmMonitorNr1.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.rbAlarmMonitorNr1, "rbAlarmMonitorNr1");
            this.rbAlarmMonitorNr1.Name = "rbAlarmMonitorNr1";
            this.rbAlarmMonitorNr1.UseVisualStyleBackColor = false;
            this.rbAlarmMonitorNr1.CheckedChanged += new System.EventHandler(this.OnAlarmMonitorCheckedChanged);
            // 
            // groupBoxImagePanesAspectRatio
            // 
            this.groupBoxImagePanesAspectRatio.BackColor = System.Drawing.Color.Transparent;
            this.groupBoxImagePanesAspectRatio.Controls.Add(this.panel4);
            this.groupBoxImagePanesAspectRatio.Controls.Add(this.panel3);
            this.groupBoxImagePanesAspectRatio.Controls.Add(this.panel2);
            this.groupBoxImagePanesAspectRatio.Controls.Add(this.panel1);
            this.groupBoxImagePanesAspectRatio.Controls.Add(this.labelImagePanesAspectRatio);
            resources.ApplyResources(this.groupBoxImagePanesAspectRatio, "groupBoxImagePanesAspectRatio");
            this.groupBoxImagePanesAspectRatio.Name = "groupBoxImagePanesAspectRatio";
            this.groupBoxImagePanesAspectRatio.TabStop = false;
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.rbMon4_4To3);
            this.panel4.Controls.Add(this.rbMon4_16To9);
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.Name = "panel4";
            // 
            // rbMon4_4To3
            // 
            resources.ApplyResources(this.rbMon4_4To3, "rbMon4_4To3");
            this.rbMon4_4To3.Name = "rbMon4_4To3";
            this.rbMon4_4To3.TabStop = true;
            this.rbMon4_4To3.UseVisualStyleBackColor = true;
            this.rbMon4_4To3.CheckedChanged += new System.EventHandler(this.OnRadioButtonAspectRatioCheckedChanged);
            // 
            // rbMon4_16To9
            // 
            resources.ApplyResources(this.rbMon4_16To9, "rbMon4_16To9");
            this.rbMon4_16To9.Name = "rbMon4_16To9";
            this.rbMon4_16To9.TabStop = true;
            this.rbMon4_16To9.UseVisualStyleBackColor = true;
            this.rbMon4_16To9.CheckedChanged += new System.EventHandler(this.OnRadioButtonAspectRatioCheckedChanged);
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.rbMon3_4To3);
            this.panel3.Controls.Add(this.rbMon3_16To9);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // rbMon3_4To3
            // 
            resources.ApplyResources(this.rbMon3_4To3, "rbMon3_4To3");
            this.rbMon3_4To3.Name = "rbMon3_4To3";
            this.rbMon3_4To3.TabStop = true;
            this.rbMon3_4To3.UseVisualStyleBackColor = true;
            this.rbMon3_4To3.CheckedChanged += new System.EventHandler(this.OnRadioButtonAspectRatioCheckedChanged);
            // 
            // rbMon3_16To9
            // 
            resources.ApplyResources(this.rbMon3_16To9, "rbMon3_16To9");
            this.rbMon3_16To9.Name = "rbMon3_16To9";
            this.rbMon3_16To9.TabStop = true;
            this.rbMon3_16To9.UseVisualStyleBackColor = true;
            this.rbMon3_16To9.CheckedChanged += new System.EventHandler(this.OnRadioButtonAspectRatioCheckedChanged);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.rbMon2_4To3);
            this.panel2.Controls.Add(this.rbMon2_16To9);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // rbMon2_4To3
            // 
            resources.ApplyResources(this.rbMon2_4To3, "rbMon2_4To3");
            this.rbMon2_4To3.Name = "rbMon2_4To3";
            this.rbMon2_4To3.TabStop = true;
            this.rbMon2_4To3.UseVisualStyleBackColor = true;
            this.rbMon2_4To3.CheckedChanged += new System.EventHandler(this.OnRadioButtonAspectRatioCheckedChanged);
            // 
            // rbMon2_16To9
            // 
            resources.ApplyResources(this.rbMon2_16To9, "rbMon2_16To9");
            this.rbMon2_16To9.Name = "rbMon2_16To9";
            this.rbMon2_16To9.TabStop = true;
            this.rbMon2_16To9.UseVisualStyleBackColor = true;
            this.rbMon2_16To9.CheckedChanged += new System.EventHandler(this.OnRadioButtonAspectRatioCheckedChanged);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.rbMon1_4To3);
            this.panel1.Controls.Add(this.rbMon1_16To9);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // rbMon1_4To3
            // 
            resources.ApplyResources(this.rbMon1_4To3, "rbMon1_4To3");
            this.rbMon1_4To3.Name = "rbMon1_4To3";
            this.rbMon1_4To3.TabStop = true;
            this.rbMon1_4To3.UseVisualStyleBackColor = true;
            this.rbMon1_4To3.CheckedChanged += new System.EventHandler(this.OnRadioButtonAspectRatioCheckedChanged);
            // 
            // rbMon1_16To9
            // 
            resources.ApplyResources(this.rbMon1_16To9, "rbMon1_16To9");
            this.rbMon1_16To9.Name = "rbMon1_16To9";
            this.rbMon1_16To9.TabStop = true;
            this.rbMon1_16To9.UseVisualStyleBackColor = true;
            this.rbMon1_16To9.CheckedChanged += new System.EventHandler(this.OnRadioButtonAspectRatioCheckedChanged);
            // 
            // labelImagePanesAspectRatio
            // 
            resources.ApplyResources(this.labelImagePanesAspectRatio, "labelImagePanesAspectRatio");
            this.labelImagePanesAspectRatio.Name = "labelImagePanesAspectRatio";
            // 
            // cbMaxCameoRows1
            // 
            this.cbMaxCameoRows1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cbMaxCameoRows1, "cbMaxCameoRows1");
            this.cbMaxCameoRows1.Name = "cbMaxCameoRows1";
            // 
            // labelMaxCameoRows1
            // 
            this.labelMaxCameoRows1.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.labelMaxCameoRows1, "labelMaxCameoRows1");
            this.labelMaxCameoRows1.Name = "labelMaxCameoRows1";
            // 
            // labelMaxCameoRows2
            // 
            this.labelMaxCameoRows2.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.labelMaxCameoRows2, "labelMaxCameoRows2");
            this.labelMaxCameoRows2.Name = "labelMaxCameoRows2";
            // 
            // cbMaxCameoRows2
            // 
            this.cbMaxCameoRows2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cbMaxCameoRows2, "cbMaxCameoRows2");
            this.cbMaxCameoRows2.Name = "cbMaxCameoRows2";
            // 
            // labelMaxCameoRows3
            // 
            this.labelMaxCameoRows3.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.labelMaxCameoRows3, "labelMaxCameoRows3");
            this.labelMaxCameoRows3.Name = "labelMaxCameoRows3";
            // 
            // cbMaxCameoRows3
            // 
            this.cbMaxCameoRows3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cbMaxCameoRows3, "cbMaxCameoRows3");
            this.cbMaxCameoRows3.Name = "cbMaxCameoRows3";
            // 
            // labelMaxCameoRows4
            // 
            this.labelMaxCameoRows4.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.labelMaxCameoRows4, "labelMaxCameoRows4");
            this.labelMaxCameoRows4.Name = "labelMaxCameoRows4";
            // 
            // cbMaxCameoRows4
            // 
            this.cbMaxCameoRows4.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cbMaxCameoRows4, "cbMaxCameoRows4");
            this.cbMaxCameoRows4.Name = "cbMaxCameoRows4";
            // 
            // UserInterfaceControl
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.labelMaxCameoRows4);
            this.Controls.Add(this.cbMaxCameoRows4);
            this.Controls.Add(this.labelMaxCameoRows3);
            this.Controls.Add(this.cbMaxCameoRows3);
            this.Controls.Add(this.labelMaxCameoRows2);
            this.Controls.Add(this.cbMaxCameoRows2);
            this.Controls.Add(this.labelMaxCameoRows1);
            this.Controls.Add(this.cbMaxCameoRows1);
            this.Controls.Add(this.groupBoxImagePanesAspectRatio);
            this.Controls.Add(this.groupBoxAlarmMonitor);
            this.Controls.Add(this.groupBoxControlMonitor);
            this.Controls.Add(this.groupBoxMainDescription);
            this.Controls.Add(this.btnSetToDefault);
            this.Controls.Add(this.cbMonitor1);
            this.Controls.Add(this.imgMonitor4);
            this.Controls.Add(this.imgMonitor3);
            this.Controls.Add(this.imgMonitor2);
            this.Controls.Add(this.imgMonitor1);
            this.Controls.Add(this.cbMonitor2);
            this.Controls.Add(this.cbMonitor3);
            this.Controls.Add(this.cbMonitor4);
            this.Name = "UserInterfaceControl";
            this.groupBoxMainDescription.ResumeLayout(false);
            this.groupBoxControlMonitor.ResumeLayout(false);
            this.groupBoxAlarmMonitor.ResumeLayout(false);
            this.groupBoxImagePanesAspectRatio.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Monitor thumbnails 1 to 4, set by SetMonitorImage.
        /// </summary>
        private Infragistics.Win.UltraWinEditors.UltraPictureBox imgMonitor1;
        private Infragistics.Win.UltraWinEditors.UltraPictureBox imgMonitor2;
        private Infragistics.Win.UltraWinEditors.UltraPictureBox imgMonitor3;
        private Infragistics.Win.UltraWinEditors.UltraPictureBox imgMonitor4;
        /// <summary>
        /// Layout choice per monitor; collected in monitorLayoutCombos and tagged with a
        /// MonitorNumberTag in the constructor.
        /// </summary>
        private System.Windows.Forms.ComboBox cbMonitor1;
        private System.Windows.Forms.ComboBox cbMonitor2;
        private System.Windows.Forms.ComboBox cbMonitor3;
        private System.Windows.Forms.ComboBox cbMonitor4;
        /// <summary>
        /// Its Click event runs OnRestoreToDefaultButtonClick.
        /// </summary>
        private System.Windows.Forms.Button btnSetToDefault;
        private System.Windows.Forms.GroupBox groupBoxMainDescription;
        private Infragistics.Win.Misc.UltraLabel ultraLabelMain;
        private System.Windows.Forms.GroupBox groupBoxControlMonitor;
        private Infragistics.Win.Misc.UltraLabel ultraLabelControlMonitor;
        private System.Windows.Forms.RadioButton rbControlMonitorNr1;
        private System.Windows.Forms.RadioButton rbControlMonitorNr2;
        private System.Windows.Forms.RadioButton rbControlMonitorNr3;
        private System.Windows.Forms.RadioButton rbControlMonitorNr4;
        /// <summary>
        /// Hidden, and its space reclaimed, by the ControlInformationData setter for a PowerViewer
        /// configuration.
        /// </summary>
        private System.Windows.Forms.GroupBox groupBoxAlarmMonitor;
        private System.Windows.Forms.RadioButton rbAlarmMonitorNr4;
        private System.Windows.Forms.RadioButton rbAlarmMonitorNr3;
        private System.Windows.Forms.RadioButton rbAlarmMonitorNr2;
        private System.Windows.Forms.RadioButton rbAlarmMonitorNr1;
        private Infragistics.Win.Misc.UltraLabel ultraLabelAlarmMonitor;
        /// <summary>
        /// Created with components, so Dispose releases it; its text is set when the mouse hovers
        /// over a layout combo.
        /// </summary>
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.GroupBox groupBoxImagePanesAspectRatio;
        /// <summary>
        /// Each panel holds one monitor's 16:9 and 4:3 buttons, so each pair is mutually exclusive
        /// without affecting the other monitors.
        /// </summary>
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.RadioButton rbMon4_4To3;
        private System.Windows.Forms.RadioButton rbMon4_16To9;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.RadioButton rbMon3_4To3;
        private System.Windows.Forms.RadioButton rbMon3_16To9;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.RadioButton rbMon2_4To3;
        private System.Windows.Forms.RadioButton rbMon2_16To9;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.RadioButton rbMon1_4To3;
        private System.Windows.Forms.RadioButton rbMon1_16To9;
        private System.Windows.Forms.Label labelImagePanesAspectRatio;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Per-monitor cameo-row combos, visible only for layouts whose granularity can change.
        /// </summary>
        private System.Windows.Forms.ComboBox cbMaxCameoRows1;
        private System.Windows.Forms.Label labelMaxCameoRows1;
        private System.Windows.Forms.Label labelMaxCameoRows2;
        private System.Windows.Forms.ComboBox cbMaxCameoRows2;
        private System.Windows.Forms.Label labelMaxCameoRows3;
        private System.Windows.Forms.ComboBox cbMaxCameoRows3;
        private System.Windows.Forms.Label labelMaxCameoRows4;
        private System.Windows.Forms.ComboBox cbMaxCameoRows4;
        private System.Windows.Forms.Label labelMaxPlaybackCameoRows;
        /// <summary>
        /// The single playback cameo-row combo, placed inside the control-monitor group box.
        /// </summary>
        private System.Windows.Forms.ComboBox cbMaxPlaybackCameoRows;
        #endregion
    }
}

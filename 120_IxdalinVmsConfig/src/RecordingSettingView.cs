/*
 * A WinForms user control that pairs a radio-style option set for picking a CameraPageSelection
 * with a tab control whose pages each host one grid view. The constructor copies the
 * designer-built option items into a dictionary and then shows only the All item. EnableOptions
 * later rebuilds the visible items from that dictionary. CreateTabPage adds a tab per
 * TabPageConfig: the config is kept in the tab's Tag, its Id becomes the tab Key, and the page's
 * first control is the grid. Key and Tag are how the lookups find tabs again.
 * HookToInternalControls wires the option set and tab control events, which are then re-raised to
 * observers as the SelectionChanged and ActiveTabChanging interface events.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using System.Windows.Forms;
using Ixdalin.Vms.Config.Controls;
using Ixdalin.Vms.Config.OnvifSetting;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Model;
using Ixdalin.Vms.Frontend.Shared.DomeProtocolProvider;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinTabControl;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Vms;

namespace Ixdalin.Vms.Config
{
    /// <summary>
    /// Every grid is read back through Controls[0] of its tab page, so the single-control-per-page
    /// layout set up by AddControl must hold.
    /// </summary>
    internal class RecordingSettingView : UserControl, IRecordingSettingView
    {
        /// <summary>
        /// Assigned to every created control that implements ICameraAndOnvifBase, together with the
        /// profiles cache.
        /// </summary>
        private readonly IOnvifProfileRetriever onvifProfileRetriever;
        private readonly DomeProtocolProvider domeProtocolProvider;
        /// <summary>
        /// Handed to the builder only for the VrmCamera and AllCameras tab types.
        /// </summary>
        private readonly DomeProtocolProvider onvifDomeProtocolProvider;
        private readonly Frontend.Shared.ConfigurationApi.RecordingSettings.IOnvifVideoProfilesDataCache onvifVideoProfilesDataCache;

        private System.ComponentModel.IContainer components;
        private UltraOptionSet optionSet;
        private UltraTabSharedControlsPage ultraTabSharedControlsPage1;
        private UltraTabControl tabControl;

        /// <summary>
        /// Snapshot of every designer-created option item, keyed by its DataValue. The visible item
        /// list is cleared and refilled from here, so items hidden at the moment are not lost.
        /// </summary>
        private readonly Dictionary<CameraPageSelection, ValueListItem> allAvailableOptionItems =
            new Dictionary<CameraPageSelection, ValueListItem>();

        /// <summary>
        /// One list shared by every NvrRecordingSettingView this control creates; this class only
        /// passes it on and never reads it.
        /// </summary>
        private readonly List<NvrRecordingSettingView> nvrRecordingSettingsViewInstances =
            new List<NvrRecordingSettingView>();

        /// <summary>
        /// Initializes a new instance of the <see cref="RecordingSettingView"/> class.
        /// </summary>
        /// <param name="onvifProfileRetriever">The ONVIF profile retriever.</param>
        /// <param name="domeProtocolProvider">The dome protocol provider.</param>
        /// <param name="onvifDomeProtocolProvider">The ONVIF dome protocol provider.</param>
        /// <param name="onvifVideoProfilesDataCache">The ONVIF video profiles data cache.</param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Is validated in the setter of IVideoProfilesDataCache")]
        public RecordingSettingView(
            IOnvifProfileRetriever onvifProfileRetriever,
            DomeProtocolProvider domeProtocolProvider,
            [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2", Justification = "Is validated in the setter of IVideoProfilesDataCache")]
            DomeProtocolProvider onvifDomeProtocolProvider,
            Frontend.Shared.ConfigurationApi.RecordingSettings.IOnvifVideoProfilesDataCache onvifVideoProfilesDataCache)
        {
            // The dependencies are stored before InitializeComponent; they are used only later,
            // when CreateTabPage builds grids.
            this.onvifProfileRetriever = onvifProfileRetriever;
            this.domeProtocolProvider = domeProtocolProvider;
            this.onvifDomeProtocolProvider = onvifDomeProtocolProvider;
            this.onvifVideoProfilesDataCache = onvifVideoProfilesDataCache;

            InitializeComponent();

            // store all available options for later usage
            foreach (var item in optionSet.Items)
            {
                // The cast requires each item's DataValue to be a CameraPageSelection, and
                // Dictionary.Add throws on a duplicate value. The designer sets ten distinct
                // values.
                this.allAvailableOptionItems.Add((CameraPageSelection)item.DataValue, item);
            }

            // All is mandatory because both this constructor and EnableOptions always re-add it as
            // the first item.
            if (!this.allAvailableOptionItems.ContainsKey(CameraPageSelection.All))
            {
                throw new InvalidOperationException("Option CameraPageSelection.All is not available");
            }

            // show only the sub-option
            this.optionSet.Items.Clear();
            // The ValueChanged handler is not attached yet (HookToInternalControls does that), so
            // this initial selection notifies no observer.
            this.optionSet.Items.Add(this.allAvailableOptionItems[CameraPageSelection.All]);
            this.optionSet.Value = CameraPageSelection.All;

            // Enable HTML formatted tooltips for all tabs.
            Ixdalin.Controls.Toolkit.TabHelper.Init(tabControl);
            // Each read of IsPowerViewerMode queries the latest object repository. In that mode
            // the whole option set is hidden, leaving only the tabs.
            if (this.IsPowerViewerMode)
            {
                optionSet.Visible = false;
            }

            // Registers the tab control under the RecordingSettings permission area.
            Ixdalin.Vms.Client.ConfigClient.ConfigPermissions.AreaServiceAccessor.SetArea(
                Frontend.ConfigClient.Common.If.Interfaces.Permissions.AreasEnum.RecordingSettings,
                this.tabControl);
        }

        void IRecordingSettingView.EnableOptions(IEnumerable<CameraPageSelection> optionsToEnable)
        {
            // Detached so that clearing and refilling the items does not report interim values to
            // observers. It is re-attached before the final selection is set.
            optionSet.ValueChanged -= this.OnOptionSetValueChanged;

            // here we store the current user selection and try to select that after modification of the elements
            var currentValue = CameraPageSelection.All;
            // A null Value, meaning nothing is selected, is treated like All.
            if (optionSet.Value != null)
            {
                currentValue = (CameraPageSelection)optionSet.Value;
            }

            // The previous choice survives only if it is among the options being enabled. For
            // example, with Nvr selected, enabling {Vrm, Nvr} shows All, Vrm and Nvr and keeps
            // Nvr; enabling {Vrm} shows All and Vrm and selects All. Null or empty input leaves
            // only All.
            var valueToSelect = CameraPageSelection.All;

            // always enable enabled option for all selection
            this.optionSet.Items.Clear();
            this.optionSet.Items.Add(this.allAvailableOptionItems[CameraPageSelection.All]);
            if (optionsToEnable != null)
            {
                foreach (var item in optionsToEnable)
                {
                    // All is skipped here because it was already added as the first item.
                    if (item != CameraPageSelection.All)
                    {
                        if (!this.allAvailableOptionItems.ContainsKey(item))
                        {
                            // An option missing from the snapshot throws. At that point the
                            // handler is still detached and the list holds only the items added so
                            // far.
                            throw new InvalidOperationException(string.Format("Option not available: {0}", item));
                        }

                        this.optionSet.Items.Add(this.allAvailableOptionItems[item]);
                        if (currentValue == item)
                        {
                            valueToSelect = item;
                        }
                    }
                }
            }

            // This subscribes the handler even if HookToInternalControls has not run yet.
            optionSet.ValueChanged += this.OnOptionSetValueChanged;
            // Because the handler is attached again, a change of value made here reaches observers
            // through OnOptionSetValueChanged.
            optionSet.Value = valueToSelect;
        }

        /// <summary>
        /// Sets the value and then raises SelectionChanged directly with no grid view, so observers
        /// hear about it even when the value was already selected. The value passed is read back
        /// from the option set.
        /// </summary>
        void IRecordingSettingView.SelectRecorderType(CameraPageSelection selection)
        {
            // force select the given selection without event
            this.optionSet.Value = selection;
            this.OnSelectionChanged((CameraPageSelection)optionSet.Value, null);
        }

        /// <summary>
        /// Gets the current filtered grid.
        /// </summary>
        public IGridView CurrentView
        {
            get
            {
                // Requires an active tab. The result is null when the page's first control is not
                // an IGridView.
                return this.tabControl.ActiveTab.TabPage.Controls[0] as IGridView;
            }
        }

        /// <summary>
        /// Gets the current tab Id.
        /// </summary>
        public string CurrentTabId
        {
            get
            {
                // When no tab is active, this returns an empty string instead of failing.
                if (this.tabControl.ActiveTab == null)
                {
                    return string.Empty;
                }

                return this.tabControl.ActiveTab.Key;
            }
        }

        private void OnOptionSetValueChanged(object sender, EventArgs e)
        {
            // Relays the option set's new value as SelectionChanged; no grid view accompanies
            // option changes.
            this.OnSelectionChanged((CameraPageSelection)optionSet.Value, null);
        }

        /// <summary>
        /// Gets the wrapped control.
        /// </summary>
        public UserControl Control
        {
            get { return this; }
        }

        /// <summary>
        /// Gets all grids
        /// </summary>
        public IEnumerable<IGridView> Views
        {
            get
            {
                // An iterator: tabs are read when the caller enumerates, so tabs added afterwards
                // are included. Pages whose first control is not an IGridView yield null.
                foreach (UltraTab tab in tabControl.Tabs)
                {
                    yield return tab.TabPage.Controls[0] as IGridView;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the Power Viewer license is used.
        /// </summary>
        /// <value>
        /// <c>True</c> if PowerViewer option is checked.
        /// </value>
        public bool IsPowerViewerMode
        {
            get
            {
                // Evaluated on every read, so it reflects the repository's current configuration.
                return PowerViewerInformationProvider
                    .IsPowerViewerConfiguration(ObjectRepositoryAccess.Latest);
            }
        }

        /// <summary>
        /// Returns the first tab whose Key equals the id, or null when none matches. Keys come from
        /// TabPageConfig.Id via SetTabPageProperties.
        /// </summary>
        private UltraTab FindTabPage(string id)
        {
            foreach (UltraTab tab in tabControl.Tabs)
            {
                if (tab.Key.Equals(id))
                {
                    return tab;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the tab page owning this camera type.
        /// </summary>
        /// <param name="tabPageType">camera type</param>
        /// <returns>ultra tab page whith the respective camera type.</returns>
        private UltraTab FindTabPage(TabPageConfig tabPageType)
        {
            // Matches on Tag.Equals, so the result depends on how TabPageConfig defines equality.
            // Returns null when no tab matches.
            foreach (UltraTab tab in tabControl.Tabs)
            {
                if (tab.Tag.Equals(tabPageType))
                {
                    return tab;
                }
            }

            return null;
        }

        void IRecordingSettingView.UpdateTabPageData(TabPageConfig tabPageType)
        {
            var tabPage = this.FindTabPage(tabPageType);
            if (tabPage == null)
            {
                return;
            }

            // The row count and filter flag are read from CurrentView, the active tab's grid, not
            // from the grid of the tab just found. IsFiltered is OR-ed in, so once true it stays
            // true here.
            tabPageType.NumberOfRows = this.CurrentView.Grid.Rows.VisibleRowCount;
            tabPageType.IsFiltered |= CurrentView.IsColumnFiltered;
            // Rewrites the key, text and icon from the updated config.
            SetTabPageProperties(tabPage, tabPageType);
        }

        void IRecordingSettingView.SelectTabPage(TabPageConfig tabPageType)
        {
            // Lookup is by Id; an unknown Id leaves the active tab unchanged.
            var tabPage = this.FindTabPage(tabPageType.Id);
            if (tabPage == null)
            {
                return;
            }

            this.tabControl.ActiveTab = tabPage;
        }

        private static void SetTabPageProperties(UltraTab tabPage, TabPageConfig tabPageType)
        {
            // Setting the Key to the config Id is what the string lookup and CurrentTabId rely on.
            tabPage.Key = tabPageType.Id;
            tabPage.Text = tabPageType.GetTabText();
            tabPage.Appearance.Image = tabPageType.Icon;
        }

        void IRecordingSettingView.SelectTabPage(string displayName, CameraPageSelection selection)
        {
            foreach (UltraTab tab in tabControl.Tabs)
            {
                // The cast assumes every tab's Tag is a TabPageConfig, as CreateTabPage sets it.
                var tabPageConfig = (TabPageConfig)tab.Tag;
                if (tabPageConfig.DisplayName.Equals(displayName)
                    && tabPageConfig.WorksWith(selection))
                {
                    // The first tab matching both the display name and the selection wins. If none
                    // matches, nothing changes.
                    tabControl.ActiveTab = tab;
                    tabControl.SelectedTab = tab;
                    return;
                }
            }
        }

        IGridView IRecordingSettingView.CreateTabPage(TabPageConfig tabPageType, bool visible)
        {
            // The tab is added to the control before its grid exists; the grid is placed on it by
            // AddControl at the end.
            var tabPage = new UltraTab { Tag = tabPageType, Visible = visible };
            SetTabPageProperties(tabPage, tabPageType);

            tabControl.Tabs.Add(tabPage);
            IGridView control = null;

            // A TabPageType with no case below leaves control null.
            switch (tabPageType.TabPageType)
            {
                // VRM is the only tab type with buffered and secondary recording columns. Apart
                // from AllCameras, it is the only one given the ONVIF dome provider.
                case TabPageType.VrmCamera:
                    control = CameraSettingView.Builder.Id(tabPageType.Id)
                        .ShowLiveColumn(true)
                        .ShowCodec(true)
                        .ShowStorageParameter(true)
                        .ShowEncoderFamily(true)
                        .ShowDomeParameter(false)
                        .IsLiveOnly(false)
                        .ShowBufferedRecording(true)
                        .ShowSecondaryRecording(true)
                        .EnableCopyAudio(false)
                        .DomeProtocolProvider(domeProtocolProvider)
                        .OnvifDomeProtocolProvider(onvifDomeProtocolProvider)
                        .IsPowerViewerConfiguration(this.IsPowerViewerMode)
                        .Create();
                    break;

                // Live-only cameras show dome parameters but hide storage, buffered and secondary
                // recording.
                case TabPageType.LiveOnlyCamera:
                    control = CameraSettingView.Builder.Id(tabPageType.Id)
                        .ShowLiveColumn(true)
                        .ShowCodec(true)
                        .ShowStorageParameter(false)
                        .ShowEncoderFamily(true)
                        .ShowDomeParameter(true)
                        .IsLiveOnly(true)
                        .ShowBufferedRecording(false)
                        .ShowSecondaryRecording(false)
                        .EnableCopyAudio(false)
                        .DomeProtocolProvider(domeProtocolProvider)
                        .IsPowerViewerConfiguration(this.IsPowerViewerMode)
                        .Create();
                    break;

                // Local storage matches VRM except that buffered and secondary recording are
                // hidden, and it gets no ONVIF dome provider.
                case TabPageType.LocalStorageCamera:
                    control = CameraSettingView.Builder.Id(tabPageType.Id)
                        .ShowLiveColumn(true)
                        .ShowCodec(true)
                        .ShowStorageParameter(true)
                        .ShowEncoderFamily(true)
                        .ShowDomeParameter(false)
                        .IsLiveOnly(false)
                        .ShowBufferedRecording(false)
                        .ShowSecondaryRecording(false)
                        .EnableCopyAudio(false)
                        .DomeProtocolProvider(domeProtocolProvider)
                        .IsPowerViewerConfiguration(this.IsPowerViewerMode)
                        .Create();
                    break;

                // The Dibos, Vidos, Allegiant and NVR camera tabs use identical flags: only dome
                // parameters are shown, and copy audio is enabled.
                case TabPageType.DibosCamera:
                    control = CameraSettingView.Builder.Id(tabPageType.Id)
                        .ShowLiveColumn(false)
                        .ShowCodec(false)
                        .ShowStorageParameter(false)
                        .ShowEncoderFamily(false)
                        .ShowDomeParameter(true)
                        .IsLiveOnly(false)
                        .ShowBufferedRecording(false)
                        .ShowSecondaryRecording(false)
                        .EnableCopyAudio(true)
                        .DomeProtocolProvider(domeProtocolProvider)
                        .IsPowerViewerConfiguration(this.IsPowerViewerMode)
                        .Create();
                    break;

                case TabPageType.VidosCamera:
                    control = CameraSettingView.Builder.Id(tabPageType.Id)
                        .ShowLiveColumn(false)
                        .ShowCodec(false)
                        .ShowStorageParameter(false)
                        .ShowEncoderFamily(false)
                        .ShowDomeParameter(true)
                        .IsLiveOnly(false)
                        .ShowBufferedRecording(false)
                        .ShowSecondaryRecording(false)
                        .EnableCopyAudio(true)
                        .DomeProtocolProvider(domeProtocolProvider)
                        .IsPowerViewerConfiguration(this.IsPowerViewerMode)
                        .Create();
                    break;

                case TabPageType.AllegiantCamera:
                    control = CameraSettingView.Builder.Id(tabPageType.Id)
                        .ShowLiveColumn(false)
                        .ShowCodec(false)
                        .ShowStorageParameter(false)
                        .ShowEncoderFamily(false)
                        .ShowDomeParameter(true)
                        .IsLiveOnly(false)
                        .ShowBufferedRecording(false)
                        .ShowSecondaryRecording(false)
                        .EnableCopyAudio(true)
                        .DomeProtocolProvider(domeProtocolProvider)
                        .IsPowerViewerConfiguration(this.IsPowerViewerMode)
                        .Create();
                    break;

                // Same flags as the DVR tab, but it also receives the ONVIF dome provider.
                case TabPageType.AllCameras:
                    control = CameraSettingView.Builder.Id(tabPageType.Id)
                        .ShowLiveColumn(false)
                        .ShowCodec(false)
                        .ShowStorageParameter(false)
                        .ShowEncoderFamily(false)
                        .ShowDomeParameter(true)
                        .IsLiveOnly(false)
                        .ShowBufferedRecording(false)
                        .ShowSecondaryRecording(false)
                        .EnableCopyAudio(false)
                        .DomeProtocolProvider(domeProtocolProvider)
                        .OnvifDomeProtocolProvider(onvifDomeProtocolProvider)
                        .IsPowerViewerConfiguration(this.IsPowerViewerMode)
                        .Create();
                    break;

                case TabPageType.NvrCamera:
                    control = CameraSettingView.Builder.Id(tabPageType.Id)
                        .ShowLiveColumn(false)
                        .ShowCodec(false)
                        .ShowStorageParameter(false)
                        .ShowEncoderFamily(false)
                        .ShowDomeParameter(true)
                        .IsLiveOnly(false)
                        .ShowBufferedRecording(false)
                        .ShowSecondaryRecording(false)
                        .EnableCopyAudio(true)
                        .DomeProtocolProvider(domeProtocolProvider)
                        .IsPowerViewerConfiguration(this.IsPowerViewerMode)
                        .Create();
                    break;

                // The NVR recording view is not a builder grid; it receives the tab Id and the
                // shared instance list.
                case TabPageType.NvrRecording:
                    control = new NvrRecordingSettingView(tabPageType.Id, nvrRecordingSettingsViewInstances);
                    break;

                // The ONVIF view gets only its Id here. The retriever and cache are added below if
                // it implements ICameraAndOnvifBase.
                case TabPageType.OnvifCamera:
                    control = new OnvifSettingView(tabPageType.Id);
                    break;

                // Same flags as the Dibos-style tabs except that copy audio stays disabled.
                case TabPageType.DvrCamera:
                    control = CameraSettingView.Builder.Id(tabPageType.Id)
                        .ShowLiveColumn(false)
                        .ShowCodec(false)
                        .ShowStorageParameter(false)
                        .ShowEncoderFamily(false)
                        .ShowDomeParameter(true)
                        .IsLiveOnly(false)
                        .ShowBufferedRecording(false)
                        .ShowSecondaryRecording(false)
                        .EnableCopyAudio(false)
                        .DomeProtocolProvider(domeProtocolProvider)
                        .IsPowerViewerConfiguration(this.IsPowerViewerMode)
                        .Create();
                    break;
            }

            // Set the cache and retriever afterwords, so we only
            // need to set the cache in here.
            var onvifBase = control as ICameraAndOnvifBase;
            // Applied once after the switch to whichever control implements the interface, so no
            // case has to pass these two itself.
            if (onvifBase != null)
            {
                onvifBase.OnvifProfileRetriever = onvifProfileRetriever;
                onvifBase.OnvifVideoProfilesDataCache = onvifVideoProfilesDataCache;
            }

            // The grid must also be a UserControl; otherwise the cast yields null.
            AddControl(tabPage, control as UserControl);

            return control;
        }

        private static void AddControl(UltraTab tabPage, UserControl control)
        {
            // Clearing first guarantees the new grid ends up as Controls[0], which CurrentView,
            // Views and the tab-changing relay read.
            tabPage.TabPage.Controls.Clear();

            control.Dock = DockStyle.Fill;
            tabPage.TabPage.Controls.Add(control);
        }

        void IRecordingSettingView.ShowTabPage(string tabPageKey, bool show)
        {
            // The key must belong to an existing tab; FindTabPage returns null otherwise.
            UltraTab tabSetting = this.FindTabPage(tabPageKey);

            // Only an actual change of visibility touches the tab, so repeated calls with the same
            // state do nothing.
            if (tabSetting.Visible != show)
            {
                tabSetting.Visible = show;
                // Fix to notify state changed.
                tabSetting.Text = ((TabPageConfig)tabSetting.Tag).GetTabText();
            }
        }

        /// <summary>
        /// This event occurs when the selection is changed.
        /// </summary>
        private event EventHandler<SelectionChangeEventArgs> CameraPageSelectionChanged;

        /// <summary>
        /// The interface event maps onto a private event, so only this class can raise it.
        /// </summary>
        event EventHandler<SelectionChangeEventArgs> IRecordingSettingView.SelectionChanged
        {
            add { CameraPageSelectionChanged += value; }
            remove { CameraPageSelectionChanged -= value; }
        }

        /// <summary>
        /// Notify the observers.
        /// </summary>
        private void OnSelectionChanged(CameraPageSelection selection, IGridView gridView)
        {
            // Raised only when at least one observer is subscribed.
            if (CameraPageSelectionChanged != null)
            {
                CameraPageSelectionChanged(this, new SelectionChangeEventArgs(selection, gridView));
            }
        }

        /// <summary>
        /// Backing event for ActiveTabChanging, exposed only through the explicit interface
        /// implementation.
        /// </summary>
        private event EventHandler<TabChangeEventArgs> SelectedTabChanging;

        event EventHandler<TabChangeEventArgs> IRecordingSettingView.ActiveTabChanging
        {
            add { SelectedTabChanging += value; }
            remove { SelectedTabChanging -= value; }
        }

        /// <summary>
        /// Notify the observers.
        /// </summary>
        private void OnSelectedTabChanging(string id, IGridView gridView)
        {
            // Raised only when observers exist. It carries the tab key and its grid.
            if (SelectedTabChanging != null)
            {
                SelectedTabChanging(this, new TabChangeEventArgs(id, gridView));
            }
        }

        /// <summary>
        /// Handler for the tab control's SelectedTabChanging. It forwards the key and first-control
        /// grid of the tab in e.Tab.
        /// </summary>
        private void OnSelectedTabChanging(object sender, SelectedTabChangingEventArgs e)
        {
            // A null tab or tab page is ignored, so observers never see a missing page.
            if (e.Tab != null && e.Tab.TabPage != null)
            {
                OnSelectedTabChanging(e.Tab.Key, e.Tab.TabPage.Controls[0] as IGridView);
            }
        }

        /// <summary>
        /// Hook to internally created control's events.
        /// </summary>
        [SuppressMessage(
            "Design",
            "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable",
            Justification = "There is no other option to hook to internally created controls.")]
        internal void HookToInternalControls()
        {
            // Call this once after construction; each call adds one more subscription to both
            // events.
            optionSet.ValueChanged += this.OnOptionSetValueChanged;

            tabControl.SelectedTabChanging += this.OnSelectedTabChanging;
        }

        public void ClearFilters()
        {
            // Asks every tab's grid, including hidden tabs, to drop its column filters.
            foreach (var view in this.Views)
            {
                view.ClearFilters();
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes only designer-managed components; child controls are disposed by the base
            // class.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer setup: builds ten option items, each with a distinct CameraPageSelection
        /// DataValue and icon, which the constructor then copies into its dictionary.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RecordingSettingView));
            Infragistics.Win.ValueListItem valueListItem1 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.ValueListItem valueListItem2 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.ValueListItem valueListItem3 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.ValueListItem valueListItem4 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.ValueListItem valueListItem5 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.ValueListItem valueListItem6 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.ValueListItem valueListItem7 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.ValueListItem valueListItem8 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.ValueListItem valueListItem9 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.ValueListItem valueListItem10 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
            this.optionSet = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
            this.ultraTabSharedControlsPage1 = new Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage();
            this.tabControl = new Infragistics.Win.UltraWinTabControl.UltraTabControl();
            ((System.ComponentModel.ISupportInitialize)(this.optionSet)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tabControl)).BeginInit();
            this.tabControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // optionSet
            // 
            this.optionSet.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            resources.ApplyResources(this.optionSet, "optionSet");
            this.optionSet.GlyphInfo = Infragistics.Win.UIElementDrawParams.Office2007RadioButtonGlyphInfo;
            this.optionSet.ItemOrigin = new System.Drawing.Point(20, 10);
            appearance1.Image = Resource.CameraTable_24;
            valueListItem1.Appearance = appearance1;
            valueListItem1.DataValue = CameraPageSelection.All;
            resources.ApplyResources(valueListItem1, "valueListItem1");
            appearance2.FontData.BoldAsString = resources.GetString("resource.BoldAsString");
            appearance2.Image = Resource.VRM_24;
            valueListItem2.Appearance = appearance2;
            valueListItem2.DataValue = CameraPageSelection.Vrm;
            resources.ApplyResources(valueListItem2, "valueListItem2");
            appearance3.FontData.BoldAsString = resources.GetString("resource.BoldAsString1");
            appearance3.Image = Resource.LiveOnly_24;
            valueListItem3.Appearance = appearance3;
            valueListItem3.DataValue = CameraPageSelection.LiveOnly;
            resources.ApplyResources(valueListItem3, "valueListItem3");
            appearance4.FontData.BoldAsString = resources.GetString("resource.BoldAsString2");
            appearance4.Image = Resource.ServerNVR_24;
            valueListItem4.Appearance = appearance4;
            valueListItem4.DataValue = CameraPageSelection.Vidos;
            resources.ApplyResources(valueListItem4, "valueListItem4");
            appearance5.Image = Resource.ServerNVR_241;
            valueListItem5.Appearance = appearance5;
            valueListItem5.DataValue = CameraPageSelection.Nvr;
            resources.ApplyResources(valueListItem5, "valueListItem5");
            appearance6.Image = Resource.Dibos_24;
            valueListItem6.Appearance = appearance6;
            valueListItem6.DataValue = CameraPageSelection.Dibos;
            resources.ApplyResources(valueListItem6, "valueListItem6");
            appearance7.Image = Resource.Allegiant_24;
            valueListItem7.Appearance = appearance7;
            valueListItem7.DataValue = CameraPageSelection.Allegiant;
            resources.ApplyResources(valueListItem7, "valueListItem7");
            appearance8.Image = Resource.LocalStorage_24;
            valueListItem8.Appearance = appearance8;
            valueListItem8.DataValue = CameraPageSelection.LocalStorage;
            resources.ApplyResources(valueListItem8, "valueListItem8");
            appearance9.Image = Resource.OnvifEncoder_24;
            valueListItem9.Appearance = appearance9;
            valueListItem9.DataValue = CameraPageSelection.Onvif;
            resources.ApplyResources(valueListItem9, "valueListItem9");
            appearance10.Image = Resource.Divar_24;
            valueListItem10.Appearance = appearance10;
            valueListItem10.DataValue = CameraPageSelection.Dvr;
            resources.ApplyResources(valueListItem10, "valueListItem10");
            this.optionSet.Items.AddRange(new Infragistics.Win.ValueListItem[] {
                valueListItem1,
                valueListItem2,
                valueListItem3,
                valueListItem4,
                valueListItem5,
                valueListItem6,
                valueListItem7,
                valueListItem8,
                valueListItem9,
                valueListItem10});
            this.optionSet.ItemSpacingHorizontal = 10;
            this.optionSet.ItemSpacingVertical = 10;
            this.optionSet.Name = "optionSet";
            this.optionSet.TextIndentation = 10;
            // 
            // ultraTabSharedControlsPage1
            // 
            resources.ApplyResources(this.ultraTabSharedControlsPage1, "ultraTabSharedControlsPage1");
            this.ultraTabSharedControlsPage1.Name = "ultraTabSharedControlsPage1";
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.ultraTabSharedControlsPage1);
            resources.ApplyResources(this.tabControl, "tabControl");
            this.tabControl.ImageSize = new System.Drawing.Size(24, 24);
            this.tabControl.MinimumSize = new System.Drawing.Size(100, 100);
            this.tabControl.MinTabWidth = 100;
            this.tabControl.Name = "tabControl";
            this.tabControl.SharedControlsPage = this.ultraTabSharedControlsPage1;
            this.tabControl.ViewStyle = Infragistics.Win.UltraWinTabControl.ViewStyle.Office2003;
            // 
            // RecordingSettingView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.optionSet);
            this.DoubleBuffered = true;
            this.Name = "RecordingSettingView";
            ((System.ComponentModel.ISupportInitialize)(this.optionSet)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tabControl)).EndInit();
            this.tabControl.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}

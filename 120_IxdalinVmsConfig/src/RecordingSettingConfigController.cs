/*
 * Drives a recording-settings configuration page by connecting a config host control, a tabbed
 * grid view and a set of setting models. The constructor subscribes to the host's lifecycle events
 * and the view's tab and selection events, adds toolbar buttons, and creates one hidden grid per
 * tab page of each model, remembering which model owns each grid. Activation loads a fresh model
 * from the data accessor into the shared model accessor, and grids pull their rows from the owning
 * model when their tab becomes active. Cell edits go to the model for checking before the change
 * and for storing after it. Accept saves the model and reloads it, and Cancel reloads it without
 * saving.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

using Ixdalin.Controls.Toolkit;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Vms.Client.ConfigClient.ConfigPermissions;
using Ixdalin.Vms.Config.Core;
using Ixdalin.Vms.Config.RecordingSettings;
using Ixdalin.Vms.Config.Controls;
using Ixdalin.Vms.Filter;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.Permissions;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Model;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Accessor;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities;
using Ixdalin.Vms.Frontend.Shared.DomeProtocolProvider;

using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinGrid;

using log4net;

using ObjectRepository;
using DataObject = ObjectRepository.DataObject;
using ObjectRepository.Packages.Allegiant;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Packages.RecordingSettings;
using ObjectRepository.Packages.VideoSDK;
using ObjectRepository.Vms;


namespace Ixdalin.Vms.Config
{
    /// <summary>
    /// Holds no data of its own beyond the grid-to-model map and the toolbar tools; every handler
    /// reads the current model through modelAccessor.Model, which ReloadModel replaces as a whole.
    /// </summary>
    internal class RecordingSettingConfigController
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(RecordingSettingConfigController));

        /// <summary>
        /// Filled only in CreateTabPages, with one entry per created grid; the indexer lookups
        /// elsewhere throw KeyNotFoundException for a grid not created there.
        /// </summary>
        private readonly IDictionary<IGridView, ISettingModel> models = new Dictionary<IGridView, ISettingModel>();
        /// <summary>
        /// The quality, copy and scheduled-setting tools are created only outside power-viewer mode
        /// and stay null otherwise, so every use of them is guarded by isPowerViewerMode.
        /// </summary>
        private Tool qualityTool;
        private Tool copyRsTool;
        private Tool settingTool;
        /// <summary>
        /// Created in both modes; its Enabled state is recomputed whenever the active row, a cell
        /// or the tab changes.
        /// </summary>
        private Tool domeTool;
        private readonly IConfigControl configControl;
        private readonly IRecordingSettingView view;
        private readonly IEnumerable<ISettingModel> settingModels;
        private readonly DomeProtocolProvider domeProtocolProvider;
        private readonly RecordingDataAccessor dataAccessor;
        private readonly RecordingModelAccessor modelAccessor;
        private readonly ICapabilitiesReader capabilitiesReaderEncoder;
        /// <summary>
        /// Captured once in the constructor; InvokeUiAction posts dome-settings UI work to it, and
        /// when it is null that work runs inline on the calling thread.
        /// </summary>
        private readonly SynchronizationContext synchronizationContext;
        /// <summary>
        /// Read from the view once, so it cannot change for the controller's lifetime.
        /// </summary>
        private readonly bool isPowerViewerMode;
        private readonly VisualContentController visualContentController;

        public RecordingSettingConfigController(
            IConfigControl configControl,
            IRecordingSettingView view,
            IEnumerable<ISettingModel> settingModels,
            DomeProtocolProvider domeProtocolProvider,
            RecordingDataAccessor dataAccessor,
            RecordingModelAccessor modelAccessor,
            ICapabilitiesReader capabilitiesReaderEncoder,
            VisualContentController visualContentController)
        {
            this.view = view;
            this.isPowerViewerMode = view.IsPowerViewerMode;
            this.settingModels = settingModels;
            this.domeProtocolProvider = domeProtocolProvider;
            this.dataAccessor = dataAccessor;
            this.modelAccessor = modelAccessor;
            this.capabilitiesReaderEncoder = capabilitiesReaderEncoder;
            // The constructor therefore has to run on the UI thread for later posts to reach that
            // thread.
            this.synchronizationContext = SynchronizationContext.Current;
            this.visualContentController = visualContentController;
            this.configControl = configControl;

            this.configControl.Activate += this.OnConfigControlActivate;
            this.configControl.Cancel += this.OnConfigControlCancel;
            this.configControl.BeforeAccept += this.OnConfigControlBeforeAccept;
            this.configControl.AfterAccept += this.OnConfigControlAfterAccept;
            this.configControl.DeActivate += this.OnConfigControlDeActivate;
            this.configControl.FilterChanged += this.OnConfigControlFilterChanged;

            this.view.ActiveTabChanging += this.OnViewActiveTabChanging;
            this.view.SelectionChanged += this.OnViewSelectionChanged;

            // Toolbar tools must exist before any tab event can call EnableToolbarButtons, and the
            // tab pages must exist before a recorder type is selected.
            this.CreateToolbarButtons();
            this.CreateTabPages();
            this.SelectRecorderType(CameraPageSelection.LocalStorageAndVrmCameras);
        }

        private void SelectRecorderType(CameraPageSelection selection)
        {
            this.view.SelectRecorderType(selection);
        }

        /// <summary>
        /// Precondition: currentTabPage is non-null and modelAccessor.Model is loaded, since both
        /// are dereferenced outside power-viewer mode.
        /// </summary>
        private void EnableToolbarButtons(TabPageConfig currentTabPage)
        {
            if (!this.isPowerViewerMode)
            {
                this.qualityTool.Enabled = true;
                // Copying recording settings only makes sense between schedules, so it is offered
                // only on NVR recording tabs.
                this.copyRsTool.Enabled = currentTabPage.TabPageType == TabPageType.NvrRecording;
                this.settingTool.Enabled = modelAccessor.Model.IsSettingDevicesAvailable;
            }

            // Only camera-listing tabs can have a camera in the active row; on any other tab
            // passing null forces the dome tool off.
            if ((currentTabPage.TabPageType == TabPageType.CameraObserver)
                || (currentTabPage.TabPageType == TabPageType.VrmCamera)
                || (currentTabPage.TabPageType == TabPageType.LocalStorageCamera)
                || (currentTabPage.TabPageType == TabPageType.LiveOnlyCamera)
                || (currentTabPage.TabPageType == TabPageType.VidosCamera)
                || (currentTabPage.TabPageType == TabPageType.OnvifCamera)
                || (currentTabPage.TabPageType == TabPageType.AllCameras))
            {
                this.EnableDomeTool(this.view.CurrentView.ActiveRow);
            }
            else
            {
                this.EnableDomeTool(null);
            }
        }

        /// <summary>
        /// Every tool starts disabled except the quality tool; the others are enabled later from
        /// the tab type, the model and the active row.
        /// </summary>
        private void CreateToolbarButtons()
        {
            if (!this.isPowerViewerMode)
            {
                this.copyRsTool = this.configControl.AddToolbarButton(Resource.ToolCopyRecordingSettings, Resource.CopyRecordingSettings_24, this.OnCopyRecordingSettingsClick);
                this.copyRsTool.IsFirstInGroup = true;
                this.copyRsTool.Enabled = false;

                this.qualityTool = this.configControl.AddToolbarButton(Resource.ToolRecordingQuality, Resource.RecordingQualities_24, this.OnQualityClick);

                this.settingTool = this.configControl.AddToolbarButton(Resource.ToolScheduledSettings, Resource.ScheduledRecording_24, this.OnScheduledSettingClick);
                this.settingTool.Enabled = false;
            }

            this.domeTool = this.configControl.AddToolbarButton(Resource.DomeSettings, Resource.DomeSettings_24, this.OnDomeClick);

            // With the other tools absent, the dome tool has to start the toolbar group itself.
            if (this.isPowerViewerMode)
            {
                this.domeTool.IsFirstInGroup = true;
            }

            this.domeTool.Enabled = false;
        }

        /// <summary>
        /// The page config keeps a reference to the grid's data source when the grid provides one,
        /// so the page and the grid work on the same source.
        /// </summary>
        private IGridView CreateTabPage(TabPageConfig page, bool visible)
        {
            IGridView view = this.view.CreateTabPage(page, visible);
            view.RowActivate += this.OnGridViewRowActivate;

            IDataProvider dataProvider = view as IDataProvider;
            if (dataProvider != null)
            {
                page.DataSource = dataProvider.DataSource;
            }

            return view;
        }

        /// <summary>
        /// The map is cleared first so a rebuild starts from an empty set; adding the same grid
        /// twice would throw ArgumentException.
        /// </summary>
        private void CreateTabPages()
        {
            this.models.Clear();

            foreach (ISettingModel model in this.settingModels)
            {
                // Pages must be loaded before TabPages is read on the next line.
                model.LoadPages();

                foreach (TabPageConfig page in model.TabPages)
                {
                    // Pages start hidden; OnViewSelectionChanged decides later which ones to show.
                    IGridView gridView = this.CreateTabPage(page, visible: false);
                    this.models.Add(gridView, model);

                    gridView.AfterCellUpdate += this.OnGridViewAfterCellUpdate;
                    gridView.BeforeCellUpdate += this.OnGridViewBeforeCellUpdate;

                    gridView.ColumnFilterChanged += this.OnViewColumnFilterChanged;
                    gridView.AllFiltersCleared += this.OnViewAllFiltersCleared;

                    // Extra events are wired by runtime interface checks, so one grid can receive
                    // several groups of handlers.
                    IRecordingGridView recordingGridView = gridView as IRecordingGridView;
                    if (recordingGridView != null)
                    {
                        recordingGridView.QualityLevelsClick += this.OnQualityClick;
                    }

                    ICameraGridView cameraGridView = gridView as ICameraGridView;
                    if (cameraGridView != null)
                    {
                        cameraGridView.CalculateMaxAlarmDurations += this.OnCalculateMaxAlarmDurations;
                        cameraGridView.CheckQuality += this.OnCameraGridViewCheckQuality;
                        cameraGridView.CheckSetting += this.OnCameraGridViewCheckSetting;
                        cameraGridView.DeleteAuxCommands += this.OnCameraGridViewDeleteAuxCommands;
                    }

                    ICameraAndOnvifBase cameraAndOnvifBase = gridView as ICameraAndOnvifBase;
                    if (cameraAndOnvifBase != null)
                    {
                        cameraAndOnvifBase.ChangeCameraName += this.OnCameraGridViewChangeCameraName;
                        cameraAndOnvifBase.ChangeCameraComment += this.OnCameraGridViewChangeCameraComment;
                        cameraAndOnvifBase.RecordingProfileChanged += this.OnRecordingProfileChanged;
                        cameraAndOnvifBase.FindCamera += this.OnCameraGridViewFindCamera;
                    }
                }
            }
        }

        private void OnCalculateMaxAlarmDurations(object sender, EventArgs eventArgs)
        {
            this.UpdateMaxAlarmDuration();
        }

        /// <summary>
        /// Accepts the new primary/secondary setting when the distinct qualities the camera would
        /// then need stay within the model's limit: with max 4, a list of 4 is allowed and a list
        /// of 5 refused. When the model returns null, e.Allowed is left unchanged.
        /// </summary>
        private void OnCameraGridViewCheckSetting(object sender, GridCheckSettingArgs e)
        {
            int max = modelAccessor.Model.MaxAllowedQualities();
            List<QualityId> list = modelAccessor.Model.GetEncoderQualities(e.Camera, e.NewPrimarySetting, e.NewSecondarySetting);
            if (list != null)
            {
                e.Allowed = list.Count <= max;
            }
        }

        /// <summary>
        /// Only a quality the camera does not use yet counts against the limit; adding it raises
        /// the count by one, hence the strict comparison: with max 4, a list of 3 is allowed and a
        /// list of 4 refused. A quality already in the list leaves e.Allowed unchanged.
        /// </summary>
        private void OnCameraGridViewCheckQuality(object sender, GridCheckQualityArgs e)
        {
            int max = modelAccessor.Model.MaxAllowedQualities();
            List<QualityId> list = modelAccessor.Model.GetEncoderQualities(e.Camera, e.Stream);
            if (list != null && list.Find(obj => obj.Equals(new QualityId(e.NewQuality, e.Stream))) == null)
            {
                e.Allowed = list.Count < max;
            }
        }

        private void OnCameraGridViewChangeCameraName(object sender, GridCameraArgs e)
        {
            dataAccessor.ChangeCameraName(e.CameraDataObjectId, e.NewName);
        }

        /// <summary>
        /// The new comment text arrives in the NewName property of the shared event args.
        /// </summary>
        private void OnCameraGridViewChangeCameraComment(object sender, GridCameraArgs e)
        {
            dataAccessor.ChangeCameraComment(e.CameraDataObjectId, e.NewName);
        }

        private void OnCameraGridViewDeleteAuxCommands(object sender, GridIxdalinAuxCommandsArgs e)
        {
            dataAccessor.DeleteAuxCommands(e.CameraDataObjectId, e.IsDome);
        }

        private void OnCameraGridViewFindCamera(object sender, GridFindCameraArgs e)
        {
            // The handler fills the result into the event args for the grid to read back.
            e.FoundCamera = modelAccessor.Model.FindCamera(e.Camera, e.LogicalNumber);
        }

        private void OnRecordingProfileChanged(object sender, GridOnvifProfileChangedArgs e)
        {
            this.dataAccessor.UpdateAuxCommands(e.CameraDataObjectId, e.AuxCommands);
        }

        /// <summary>
        /// The owning model validates the value and may replace it; e.Result is written back
        /// whether or not the update is cancelled, and a false check cancels the cell change.
        /// </summary>
        private void OnGridViewBeforeCellUpdate(object sender, GridBeforeCellUpdateEventArgs e)
        {
            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("e.Key={0} e.Value={1}", e.Key, e.Value);
            }

            object result;
            if (!this.models[sender as IGridView].CheckDataValues(e.Row, e.Key, e.Value, out result))
            {
                e.Cancel = true;
            }

            e.Result = result;
        }

        /// <summary>
        /// The model is updated first, then the dome tool is recomputed for the edited row because
        /// the edit may change its dome, ROI or panoramic flags, and finally the host's Accept
        /// button is enabled so the change can be saved.
        /// </summary>
        private void OnGridViewAfterCellUpdate(object sender, GridCellEventArgs e)
        {
            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("e.Key={0} e.Value={1}", e.Key, e.Value);
            }

            IGridView gridView = sender as IGridView;
            
            this.models[gridView].ChangeDataValues(e.Row, e.Key, e.Value);            
            this.EnableDomeTool(e.Row);
            this.configControl.EnableAcceptButton();
        }

        /// <summary>
        /// Enables the tool when the row holds CameraData and at least one holds: the camera can be
        /// configured as a dome and is set as a dome, ROI is enabled while a live-only, VRM or
        /// local-storage tab is shown, or the camera is panoramic. Even then, a restricted
        /// dome-settings area keeps it disabled. For example, a panoramic camera on the all-cameras
        /// tab enables it, while an ROI-only camera on that tab does not.
        /// </summary>
        private void EnableDomeTool(UltraDataRow dataRow)
        {
            if (dataRow != null)
            {
                if (dataRow.Tag is CameraData)
                {
                    CameraData camera = (CameraData)dataRow.Tag;
                    bool ptzCondition = camera.CanConfigureAsDome && camera.PtzSettings.IsDome;
                    // The current tab id must resolve to a config, because the result is
                    // dereferenced directly.
                    TabPageType tabPageType = FindTabConfig(this.view.CurrentTabId).TabPageType;
                    bool roiCondition = camera.IsRoiEnabled && (tabPageType == TabPageType.LiveOnlyCamera || tabPageType == TabPageType.VrmCamera || tabPageType == TabPageType.LocalStorageCamera);
                    if (ptzCondition || roiCondition || camera.IsPanoramicCamera)
                    {
                        this.domeTool.Enabled = !AreaServiceAccessor.IsRestricted(AreasEnum.DomeSettings);
                        if (Logger.IsDebugEnabled)
                        {
                            Logger.DebugFormat("cameraData: {0} / domeTool.Enabled = {1} / ptzCondition={2} / roiCondition={3}", camera.NetworkAddress, domeTool.Enabled, ptzCondition, roiCondition);
                        }

                        return;
                    }
                }
            }

            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("domeTool.Enabled = false");
            }

            this.domeTool.Enabled = false;
        }

        private void OnGridViewRowActivate(object sender, GridRowEventArgs e)
        {
            this.EnableDomeTool(e.Row);
        }

        private void OnCopyRecordingSettingsClick(object sender, EventArgs e)
        {
            this.CopyRecordingSettings();
        }

        private void OnQualityClick(object sender, EventArgs e)
        {
            this.QualityLevels();
        }

        /// <summary>
        /// Loads the model first if none exists yet, because the quality checker is built from the
        /// current model value. The dialog runs inside a repository transaction, which is committed
        /// only on OK, and only then are qualities pushed back into the model and the grids.
        /// </summary>
        internal void QualityLevels()
        {
            if (this.modelAccessor.Model == null)
            {
                this.ReloadModel(null, true);
            }

            QualityProfileForm qualityProfileForm = new QualityProfileForm(
                ObjectRepositoryAccess.Latest,
                new CombinedQualityChecker(this.dataAccessor, this.modelAccessor.Model));
            DialogResult dialogResult = DialogResult.None;
            using (ObjectRepositoryAccess.Latest.Transaction.Begin())
            {
                dialogResult = qualityProfileForm.ShowDialog(view.Control);
                if (dialogResult == DialogResult.OK)
                {
                    ObjectRepositoryAccess.Latest.Transaction.Commit();
                }
            }

            if (dialogResult == DialogResult.OK)
            {
                this.UpdateRecordingQualities();
            }
        }

        /// <summary>
        /// Resolves the active row to its camera data object; VideoSDK cameras go through the dome
        /// settings model's precondition check, Allegiant cameras open their own modal form, and
        /// any other camera type, or a missing row or object, does nothing.
        /// </summary>
        private void OnDomeClick(object sender, EventArgs e)
        {
            CameraData cameraData = this.view.CurrentView.ActiveRow?.Tag as CameraData;
            if (cameraData == null)
            {
                return;
            }

            CameraDataObject cameraDataObject = dataAccessor.GetCameraDataObject(cameraData.DataObjectId);
            if (cameraDataObject == null)
            {
                return;
            }

            VideoSDKCameraDataObject dome = null;
            if (cameraDataObject is VideoSDKCameraDataObject)
            {
                dome = (VideoSDKCameraDataObject)cameraDataObject;
            }

            if (dome != null)
            {
                try
                {
                    DomeSettingsModel domeSettingsModel = new DomeSettingsModel(
                        cameraDataObject,
                        dome,
                        cameraData,
                        capabilitiesReaderEncoder,
                        domeProtocolProvider,
                        visualContentController);

                    // The callback receives the check result; the two actions passed after the
                    // owner control set the tool disabled and re-enable it, the latter subject to
                    // the same area restriction as EnableDomeTool.
                    domeSettingsModel.CheckPreconditions(
                        DomeSettingsPreconditionCheckCallback,
                        this.view.Control,
                        () =>
                        {
                            this.domeTool.Enabled = false;
                        },
                        () =>
                        {
                            this.domeTool.Enabled = !AreaServiceAccessor.IsRestricted(AreasEnum.DomeSettings);
                        });
                }
                catch (Exception exception)
                {
                    System.Windows.Forms.MessageBox.Show(Resource.DOMESETTINGSOPENERROR + exception.Message);
                }
            }
            else
            {
                AllegiantCameraDataObject allegiant = cameraDataObject as AllegiantCameraDataObject;
                if (allegiant != null)
                {
                    AllegiantDomeSettings settingsForm = new AllegiantDomeSettings(allegiant);
                    settingsForm.ShowDialog(view.Control);
                }
            }
        }

        /// <summary>
        /// Both branches go through InvokeUiAction so the message or the modal form is created on
        /// the UI context captured at construction.
        /// </summary>
        private void DomeSettingsPreconditionCheckCallback(DomeSettingsModel domeSettingsModel, string preconditionErrorMessage, CameraDataObject vsdkCamera, CameraData cameraData, UserControl owner)
        {
            if (!string.IsNullOrEmpty(preconditionErrorMessage))
            {
                // Using MessageBox.Show in a non-UI thread will freeze the invoking logic, so we need
                // to use Begin instead of Do.
                InvokeUiAction(() => Ixdalin.HostApplication.GuiHost.MessageBox.BeginInvokeShowExclamation(preconditionErrorMessage), synchronizationContext);
            }
            else
            {
                InvokeUiAction(() =>
                {
                    DomeSettingsForm domeSettingsForm = new DomeSettingsForm(vsdkCamera, cameraData, domeProtocolProvider, domeSettingsModel);
                    domeSettingsForm.ShowDialog(owner);
                }, synchronizationContext);
            }
        }

        /// <summary>
        /// Post is asynchronous, so with a context the caller returns before the action runs;
        /// without one the action runs synchronously on the caller's thread.
        /// </summary>
        private static void InvokeUiAction(Action action, SynchronizationContext synchronizationContext)
        {
            if (synchronizationContext != null)
            {
                synchronizationContext.Post(
                    a => action.Invoke(),
                    null);
            }
            else
            {
                action.Invoke();
            }
        }

        /// <summary>
        /// The dialog works on the scheduled-setting list fetched here, and that list reaches the
        /// model through SetScheduledSettingData only on OK with SomethingChanged set, so Cancel
        /// leaves the model as it was.
        /// </summary>
        private void OnScheduledSettingClick(object sender, EventArgs e)
        {
            List<ScheduledSettingData> scheduleSettingsData = modelAccessor.Model.GetClonedScheduledSettingsData();
            List<ScheduleData> schedules = this.modelAccessor.Model.GetSchedulesData();
            List<QualityData> qualities = this.modelAccessor.Model.GetQualityData();

            // Null qualities sort first and the rest by display name: [B, null, A] becomes [null,
            // A, B].
            qualities.Sort((QualityData a, QualityData b) =>
            {
                return (a.IsNull && b.IsNull) ? 0 : ((a.IsNull) ? -1 : ((b.IsNull) ? 1 : a.DisplayName.CompareTo(b.DisplayName)));
            });

            var recordingPlan = new RecordingPlan(scheduleSettingsData, modelAccessor.Model.GetDeviceFamilyUsage(), schedules, qualities, modelAccessor.Model);

            if (recordingPlan.ShowDialog(view.Control) == DialogResult.OK)
            {
                if (recordingPlan.SomethingChanged)
                {
                    //Data changed, store changes in model.
                    modelAccessor.Model.SetScheduledSettingData(scheduleSettingsData);
                    // The current grid reloads from the changed model first; then every open grid
                    // gets the new schedules, alarm durations and ROI state are recomputed, and
                    // Accept is enabled so the change can be saved.
                    this.ReloadCurrentView();
                    this.UpdateScheduledSettings();
                    this.UpdateMaxAlarmDuration();
                    this.UpdateRoiEnabling();
                    this.configControl.EnableAcceptButton();
                }
            }
        }

        /// <summary>
        /// The model recomputes for all cameras, but only the current grid is refreshed here when
        /// it is a camera grid; other grids show the values on their next LoadData.
        /// </summary>
        private void UpdateMaxAlarmDuration()
        {
            modelAccessor.Model.UpdateMaxAlarmDurations();
            ICameraGridView cameraGridView = this.view.CurrentView as ICameraGridView;
            if (cameraGridView != null)
            {
                cameraGridView.UpdateMaxAlarmDurations();
            }
        }

        private void UpdateRoiEnabling()
        {
            ICameraGridView cameraGridView = this.view.CurrentView as ICameraGridView;
            if (cameraGridView != null)
            {
                cameraGridView.UpdateRoiEnabling();
            }
        }

        /// <summary>
        /// Unlike the alarm-duration and ROI updates, this refreshes every grid in view.Views, not
        /// only the current one.
        /// </summary>
        private void UpdateScheduledSettings()
        {
            IEnumerable<ScheduledSettingData> schedulesData = modelAccessor.Model.GetScheduledSettingsData();
            //update all opened grids
            foreach (IGridView gridView in this.view.Views)
            {
                IQualityConsumer qualityConsumer = gridView as IQualityConsumer;
                if (qualityConsumer != null)
                {
                    qualityConsumer.UpdateQualities();
                }

                ICameraGridView cameraGridView = gridView as ICameraGridView;
                if (cameraGridView != null)
                {
                    cameraGridView.UpdateScheduledSettings(schedulesData);
                }
            }
        }

        /// <summary>
        /// Sorts every tab of every model into visible or hidden according to the new selection and
        /// remembers the display name of the current tab. Tabs are shown before the selection and
        /// hidden after it, so the target tab is already visible when it is selected and the
        /// current tab is hidden only after selection has moved on. If the current id is not found,
        /// the empty string is passed to SelectTabPage.
        /// </summary>
        private void OnViewSelectionChanged(object sender, SelectionChangeEventArgs e)
        {
            CameraPageSelection selection = e.Selection;
            List<string> visibleTabs = new List<string>();
            List<string> hiddenTabs = new List<string>();
            string currentId = view.CurrentTabId;
            string toSelect = string.Empty;

            foreach (ISettingModel model in this.settingModels)
            {
                foreach (TabPageConfig config in model.TabPages)
                {
                    string id = config.Id;

                    if (config.WorksWith(selection))
                    {
                        visibleTabs.Add(id);
                    }
                    else
                    {
                        hiddenTabs.Add(id);
                    }

                    if (id.Equals(currentId))
                    {
                        toSelect = config.DisplayName;
                    }
                }
            }

            foreach (string id in visibleTabs)
            {
                this.view.ShowTabPage(id, true);
            }

            this.view.SelectTabPage(toSelect, selection);

            foreach (string id in hiddenTabs)
            {
                this.view.ShowTabPage(id, false);
            }
        }

        /// <summary>
        /// Throws ArgumentException for a grid that is not an IDataProvider. The owning model takes
        /// the grid's data source, loads the rows for the tab id and becomes the grid's list data;
        /// a model that is not IListData passes null. Column visibility then follows the model's
        /// ONVIF and secondary-recording flags.
        /// </summary>
        private void LoadData(IGridView gridView, string id)
        {
            IDataProvider dataProvider = gridView as IDataProvider;
            if (dataProvider == null)
            {
                throw new ArgumentException("gridView is not of type IDataProvider", nameof(gridView));
            }

            ISettingModel model = this.models[gridView];
            model.DataSource = dataProvider.DataSource;
            model.LoadGridData(id);
            gridView.SetListData(model as IListData);
            gridView.SetColumnVisibilites(model.OnvifCamerasConfigured, model.SecondaryRecordingConfigured);
        }

        /// <summary>
        /// Order matters: toolbar state for the new tab, then its data, then the tab headers (whose
        /// row counts come from the models), and finally the recording-grid refresh.
        /// </summary>
        private void OnViewActiveTabChanging(object sender, TabChangeEventArgs e)
        {
            TabPageConfig tabConfig = this.FindTabConfig(e.Id);
            this.EnableToolbarButtons(tabConfig);
            this.LoadData(e.GridView, e.Id);
            this.UpdateTabPageData();
            UpdateView(e.GridView);
        }

        private static void UpdateView(IGridView gridView)
        {
            IRecordingGridView recordingGridView = gridView as IRecordingGridView;
            if (recordingGridView != null)
            {
                recordingGridView.UpdateView();
            }
        }

        /// <summary>
        /// Linear search over all pages of all models returning the first Id match, or null when
        /// none matches.
        /// </summary>
        private TabPageConfig FindTabConfig(string id)
        {
            foreach (ISettingModel model in this.settingModels)
            {
                foreach (TabPageConfig tabPage in model.TabPages)
                {
                    if (tabPage.Id.Equals(id))
                    {
                        return tabPage;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Every page of a model gets that model's row counts and filter flag; recording models
        /// also take each page's caption and icon from the schedule with the page's id.
        /// </summary>
        private void UpdateTabPageData()
        {
            foreach (ISettingModel model in this.settingModels)
            {
                foreach (TabPageConfig tabPage in model.TabPages)
                {
                    tabPage.NumberOfRows = model.NumberOfRows;
                    tabPage.TotalRows = model.TotalRows;
                    tabPage.IsFiltered = model.IsFiltered;

                    IRecordingSettingModel recordingSettingModel = model as IRecordingSettingModel;
                    if (recordingSettingModel != null)
                    {
                        tabPage.DisplayName = recordingSettingModel.GetSchedule(tabPage.Id).DisplayName;
                        tabPage.Icon = recordingSettingModel.GetRecordingBitmap(recordingSettingModel.GetSchedule(tabPage.Id));
                    }

                    this.view.UpdateTabPageData(tabPage);
                }
            }
        }

        /// <summary>
        /// Copies the schedule's items into a new list ordered by CameraComparer, so the schedule's
        /// own collection is not reordered.
        /// </summary>
        private static List<RecordingSettingsDataItem> GetSortedItems(RecordingScheduleDataObject schedule)
        {
            List<RecordingSettingsDataItem> list = new List<RecordingSettingsDataItem>();
            foreach (RecordingSettingsDataItem item in schedule.RecordingSettings)
            {
                list.Add(item);
            }

            list.Sort(new CameraComparer());
            return list;
        }

        /// <summary>
        /// Works only when the current grid belongs to a recording-setting model; otherwise, or
        /// when the dialog is not confirmed with OK, nothing changes.
        /// </summary>
        private void CopyRecordingSettings()
        {
            IRecordingSettingModel recordingSettingModel = this.models[this.view.CurrentView] as IRecordingSettingModel;
            if (recordingSettingModel == null)
            {
                return;
            }

            RecordingScheduleDataObject currentData = recordingSettingModel.GetSchedule(this.view.CurrentTabId);
            CopyToForm copyToForm = new CopyToForm(recordingSettingModel.Schedules, currentData);
            if (copyToForm.ShowDialog(this.view.Control) != DialogResult.OK)
            {
                return;
            }

            bool selectionOnly = !copyToForm.CopyAll;
            IList<CameraDataObject> selected = new List<CameraDataObject>();
            // Selected rows must wrap an UltraDataRow whose Tag is a RecordingSettingsDataItem;
            // the casts throw otherwise.
            if (!copyToForm.CopyAll)
            {
                foreach (UltraGridRow row in this.view.CurrentView.Grid.Selected.Rows)
                {
                    RecordingSettingsDataItem item = (RecordingSettingsDataItem)((UltraDataRow)row.ListObject).Tag;
                    selected.Add(item.Camera);
                }
            }

            // Source and target items are sorted the same way and walked in step, pairing them by
            // position: source cameras 3, 2, 1 pair with target cameras 3, 2, 1. This requires
            // each target to list at least the same cameras in the same order as the source.
            List<RecordingSettingsDataItem> sourceSettingsDataItems = GetSortedItems(currentData);
            foreach (RecordingScheduleDataObject target in copyToForm.targetSchedules)
            {
                IEnumerator<RecordingSettingsDataItem> enumerator = GetSortedItems(target).GetEnumerator();
                foreach (RecordingSettingsDataItem sourceSettingsDataItem in sourceSettingsDataItems)
                {
                    enumerator.MoveNext();
                    // In selection-only mode the test uses the target item's camera, so only
                    // paired items whose camera was selected are overwritten.
                    if (!selectionOnly || selected.Contains(enumerator.Current.Camera))
                    {
                        // After the value copy, the four quality references are assigned
                        // explicitly from the source item.
                        DataObject.ValueCopy(sourceSettingsDataItem, enumerator.Current);
                        enumerator.Current.NormalQuality = sourceSettingsDataItem.NormalQuality;
                        enumerator.Current.PreeventQuality = sourceSettingsDataItem.PreeventQuality;
                        enumerator.Current.MotionQuality = sourceSettingsDataItem.MotionQuality;
                        enumerator.Current.AlarmQuality = sourceSettingsDataItem.AlarmQuality;
                    }
                }
            }

            // The edits went straight into the data objects, so the providers are reset to show
            // them.
            this.ResetData();
        }

        /// <summary>
        /// Reads the stored qualities from the data accessor, gives them to the model, then pushes
        /// them to every grid, not only the current one.
        /// </summary>
        private void UpdateRecordingQualities()
        {
            List<QualityData> qualitiesData = this.dataAccessor.GetQualityData();
            modelAccessor.Model.SetQualityData(qualitiesData);

            // update all grids
            foreach (IGridView gridView in this.view.Views)
            {
                IQualityConsumer qualityConsumer = gridView as IQualityConsumer;
                if (qualityConsumer != null)
                {
                    qualityConsumer.UpdateQualities();
                }

                ICameraGridView cameraGridView = gridView as ICameraGridView;
                if (cameraGridView != null)
                {
                    cameraGridView.UpdateQualities(qualitiesData);
                }
            }
        }

        /// <summary>
        /// The foreach casts each entry to IDataProvider, so every entry in view.Views must
        /// implement it or be null; null entries are skipped.
        /// </summary>
        private void ResetData()
        {
            // call reset on all data providers
            foreach (IDataProvider dataProvider in this.view.Views)
            {
                if (dataProvider != null)
                {
                    dataProvider.Reset();
                }
            }
        }

        private void ReloadCurrentView()
        {
            this.LoadData(this.view.CurrentView, this.view.CurrentTabId);
        }

        // config events

        private void OnConfigControlActivate(object sender, EventArgs e)
        {
            // A full clear with no filter drops both model and view filters. Providers are reset,
            // the option set is rebuilt outside power-viewer mode, the current grid and tab
            // headers are reloaded, and finally the toolbar state is set for the current tab.
            this.ReloadModel(null, true); 
            this.ResetData();
            if (!isPowerViewerMode)
            {
                UpdateOptionSet();
            }

            this.ReloadCurrentView();
            this.UpdateTabPageData();
            TabPageConfig tabConfig = this.FindTabConfig(this.view.CurrentTabId);
            this.EnableToolbarButtons(tabConfig);
        }

        private void OnConfigControlDeActivate(object sender, EventArgs e)
        { 
            // Ends any pending cell edit so that its value reaches the grid before the page loses
            // focus.
            if (this.view.CurrentView != null)
            {
                GridHelper.EndEditing(view.CurrentView.Grid);
            }
        }

        /// <summary>
        /// The model can still be null before the first activation, so only the view flag is set
        /// then; the current grid and tab headers are reloaded in both cases.
        /// </summary>
        private void OnConfigControlFilterChanged(object sender, FilterChangedEventArgs e)
        {
            IFilter filter;
            if (e.TryGetFilter(out filter))
            {
                this.view.CurrentView.IsGloballyFiltered = true;
                if (modelAccessor.Model != null)
                {
                    modelAccessor.Model.SetFilter(filter);
                }
            }
            else
            {
                this.view.CurrentView.IsGloballyFiltered = false;
                if (modelAccessor.Model != null)
                {
                    modelAccessor.Model.ClearFilter();
                }
            }

            this.ReloadCurrentView();
            this.UpdateTabPageData();
        }

        private void OnViewColumnFilterChanged(object sender, EventArgs e)
        {
            this.UpdateTabPageData();
        }

        private void OnViewAllFiltersCleared(object sender, EventArgs e)
        {
            // Clearing all grid filters also clears the host's global filter, keeping the two in
            // step.
            configControl.ClearFilter();
            this.UpdateTabPageData();
        }

        private void OnConfigControlBeforeAccept(object sender, EventArgs e)
        {
            // The filter is read before saving because ReloadModel replaces the model that holds
            // it; the reload keeps cached data (clearAll false).
            IFilter filter = modelAccessor.Model.GetFilter();

            this.dataAccessor.SaveModel(modelAccessor.Model);
            // filter has to be re-sent after saving
            this.ReloadModel(filter, false);
        }

        private void OnConfigControlAfterAccept(object sender, EventArgs e)
        {
            // Runs after BeforeAccept has already replaced the model, so grids are reset and
            // reloaded against the saved state.
            this.ResetData();
            this.UpdateRecordingQualities();
            this.ReloadCurrentView();
            this.UpdateTabPageData();
        }

        private void OnConfigControlCancel(object sender, EventArgs e)
        {
            // Unsaved edits are discarded by replacing the model with a fresh one from the data
            // accessor; the filter is carried over and qualities are re-read because the dialog
            // may have committed changes.
            IFilter filter = modelAccessor.Model.GetFilter();
            // filter has to be re-sent after reloading because of the model reset 
            this.ReloadModel(filter, false);
            this.ResetData();
            this.UpdateRecordingQualities();
            this.ReloadCurrentView();
        }

        /// <summary>
        /// Replaces the shared model as a whole, so code holding the old model value keeps the old
        /// instance. With a filter it is applied to the new model; with null both the model and the
        /// grids' filters are cleared: Activate passes null and so clears grid filters, while
        /// Cancel passes the current filter and so keeps them.
        /// </summary>
        private void ReloadModel(IFilter filter, bool clearAll)
        {
            this.dataAccessor.Clear(clearAll);
            modelAccessor.Model = this.dataAccessor.GetModel();
            if (filter != null)
            {
                modelAccessor.Model.SetFilter(filter);
            }
            else
            {
                modelAccessor.Model.ClearFilter();
                this.view.ClearFilters();
            }
        }

        /// <summary>
        /// Offers each selection value for which at least one model has data, in the enum's
        /// declared order and without duplicates.
        /// </summary>
        private void UpdateOptionSet()
        {
            List<CameraPageSelection> options = new List<CameraPageSelection>();
            foreach (CameraPageSelection selection in (CameraPageSelection[])Enum.GetValues(typeof(CameraPageSelection)))
            {
                foreach (ISettingModel model in this.settingModels)
                {
                    if (model.DataAvailable(selection))
                    {
                        if (!options.Contains(selection))
                        {
                            options.Add(selection);
                        }
                    }
                }
            }

            view.EnableOptions(options);
        }

        /// <summary>
        /// Orders items by descending camera number: for numbers 2 and 5, Compare(2, 5) returns 3,
        /// so 5 sorts before 2.
        /// </summary>
        private sealed class CameraComparer : IComparer<RecordingSettingsDataItem>
        {
            public int Compare(RecordingSettingsDataItem x, RecordingSettingsDataItem y)
            {
                return y.Camera.Number - x.Camera.Number;
            }
        }
    }
}

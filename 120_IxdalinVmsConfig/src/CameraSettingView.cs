/*
 * Shows and edits per-camera settings in an Infragistics UltraGrid bound to an UltraDataSource,
 * where each row carries a CameraData object in its Tag. A CameraSettingViewBuilder fixes the
 * visibility flags and dome protocol providers. The constructor builds the layout and subscribes
 * the edit handlers, the Load handler sets up columns, value lists and the context menu, and
 * SetListData later fills the shared drop-down lists from an ICameraListData. Each edit is checked
 * by VerifyCellValue, reported through OnAfterCellUpdate, and can spread to dependent cells such
 * as the codec pair, stream 2 quality, ROI, dome settings or the recording targets of every camera
 * on the same encoder. OnCamerasInitializeRow decides per camera kind which cells can be edited,
 * drop-down lists are rebuilt for the clicked row just before they open, and the owner joins in
 * through the CheckQuality, CheckSetting, DeleteAuxCommands and CalculateMaxAlarmDurations events.
 */
using Ixdalin.Controls.Toolkit;
using Ixdalin.Controls.Toolkit.UltraGridTools;
using Ixdalin.Controls.Toolkit.UltraGridTools.DropDownEditors;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Utilities;
using Ixdalin.Vms.Client.ConfigClient.ConfigPermissions;
using Ixdalin.Vms.Config.CameraSetting;
using Ixdalin.Vms.Config.DeviceFactory;
using Ixdalin.Vms.Config.DeviceTree;
using Ixdalin.Vms.Config.Tools;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.Permissions;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Model;
using Ixdalin.Vms.Frontend.Shared.DomeProtocolProvider;
using Ixdalin.Vms.Shared.Dome.Services;
using Ixdalin.Vms.Shared.PowerViewer;
using ObjectRepository.Packages.RecordingSettings;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Packages.Nvr;
using Infragistics.Shared;
using Infragistics.Win;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinGrid;
using log4net;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;
using Port = ObjectRepository.Packages.Vms.Port;
using DevicePlatformEnum = ObjectRepository.Packages.DevicePlatformEnum;
using HostMessageBox = Ixdalin.HostApplication.GuiHost.MessageBox;

namespace Ixdalin.Vms.Config
{
    /// <summary>
    /// Grid view for camera settings. Keys such as ColCamera, ColNumber, ColCameraComment,
    /// ColLiveProfile and ColRecordingProfile are used here but declared elsewhere in the class
    /// hierarchy. Instances are made only through the nested builder, because the constructor is
    /// private.
    /// </summary>
    internal class CameraSettingView : CameraAndOnvifBaseView, ICameraGridView, IGridView
    {
        /// <summary>
        /// Group keys. GridHelper.GetGroup looks groups up by these strings, so each must equal the
        /// key of an UltraGridGroup created in InitializeComponent; a mismatch breaks the lookups
        /// in InitCameraGrid.
        /// </summary>
        private const string GrpCamera = "CameraGroup";
        private const string GrpAudio = "AudioGroup";
        private const string GrpStream1 = "Stream1Group";
        private const string GrpStream2 = "Stream2Group";
        private const string GrpLive = "LiveGroup";
        private const string GrpDome = "DomeGroup";
        private const string GrpRecording = "RecordingGroup";
        private const string GrpSecondaryRecording = "SecondaryRecordingGroup";

        /// <summary>
        /// Key of a value list, not of a column. The AudioDevice column points at this list, and
        /// both SetAudioList and OnBeforeCellListDropDown fetch it by this key.
        /// </summary>
        private const string ColAudioList = "AudioList";
        private const string ColLiveStream = "LiveStream";

        /// <summary>
        /// DefaultQuality holds the stream 1 quality (checked with stream number 1 in
        /// OnCheckQuality) and LiveQuality holds the stream 2 quality (stream number 2), as the two
        /// header tooltips in InitCameraGrid also say.
        /// </summary>
        private const string ColDefaultQuality = "DefaultQuality";
        private const string ColLiveQuality = "LiveQuality";

        /// <summary>
        /// Codec of stream 1 and of stream 2. The two are kept consistent: changing Codec1 can
        /// replace Codec2, and Codec2 decides whether the stream 2 quality can be edited.
        /// </summary>
        private const string ColCodec1 = "Codec1";
        private const string ColCodec2 = "Codec2";

        /// <summary>
        /// Checkbox that cannot be on together with DomeEnabled; SynchronizeRoiDomeEnabling and
        /// SynchronizeRoiEnabling maintain it.
        /// </summary>
        private const string ColRoiEnabled = "RoiEnabled";

        /// <summary>
        /// Read-only columns; the platform column is always hidden, and the family column is shown
        /// only when showEncoderFamily is set.
        /// </summary>
        private const string ColEncoderFamily = "EncoderFamily";
        private const string ColEncoderPlatform = "EncoderPlatform";

        /// <summary>
        /// Read-only location column. The copy/paste helper excludes it, and OnMouseEnterElement
        /// fills its tooltip on first hover.
        /// </summary>
        private const string ColLocation = "Location";

        /// <summary>
        /// Dome and audio column keys. Port, Protocol and DomeAddress only become editable when the
        /// row is configured as a dome and the camera kind allows it.
        /// </summary>
        private const string ColAudioDevice = "AudioDevice";
        private const string ColDomeImageHeader = "DomeImageHeader";
        private const string ColDomeEnabled = "DomeEnabled";
        private const string ColEncoder = "Encoder";
        private const string ColPort = "Port";
        private const string ColProtocol = "Protocol";
        private const string ColDomeAddress = "DomeAddress";

        /// <summary>
        /// Lower-case key that must match the data column name "networkaddress" exactly, because
        /// the lookups by key are string based.
        /// </summary>
        private const string ColNetworkaddress = "networkaddress";

        /// <summary>
        /// The primary storage-time keys start with a lower-case letter and the secondary ones with
        /// an upper-case letter; each must match its data column name as written in
        /// InitializeComponent.
        /// </summary>
        private const string ColMaxstoragetime = "maxStorageTime";
        private const string ColMinstoragetime = "minStorageTime";
        private const string ColMaxStorageTimeSecondary = "MaxStorageTimeSecondary";
        private const string ColMinStorageTimeSecondary = "MinStorageTimeSecondary";
        private const string ColScheduledSetting = "ScheduledSetting";
        private const string ColScheduledSettingSecondary = "ScheduledSettingSecondary";
        private const string ColBufferedRecording = "BufferedRecording";
        private const string ColRecordingTarget = "RecordingTarget";
        private const string ColRecordingTargetSecondary = "RecordingTargetSecondary";

        /// <summary>
        /// Read-only column (set to NoEdit in OnCamerasInitializeRow). It is filled from
        /// CameraData.MaxPreAlarmDuration, or cleared to an empty string when buffered recording is
        /// switched off.
        /// </summary>
        private const string ColMaxPreAlarmDuration = "MaxPreAlarmDuration";
        /// <summary>
        /// Read-only text columns refreshed from CameraData.ActivePlatformStream1String and
        /// ActivePlatformStream2String whenever a codec or quality of that stream changes.
        /// </summary>
        private const string ColActivePlatform1 = "ActivePlatform1";
        private const string ColActivePlatform2 = "ActivePlatform2";

        /// <summary>
        /// Serves three roles. It is the upper bound in storage-time validation, the upper bound of
        /// the Number and DomeAddress integer columns, and the data value of the entry labelled
        /// Resource.Allegiant in both port lists, which OnCamerasCellChange tests for. Changing it
        /// changes all three.
        /// </summary>
        private const int MaxStorageTimeValue = 9999;
        /// <summary>
        /// Codec value given special handling: CompareCodecs sorts it first, and when Codec2 holds
        /// it, SynchronizeCodec2WithStream2Quality marks the stream 2 quality as not modifiable.
        /// </summary>
        private const int ScaledProfile = 0;
        private static readonly ILog Logger = LogManager.GetLogger(typeof(CameraSettingView));

        /// <summary>
        /// Columns shown or hidden together by SetColumnVisibilites and offered as one set in the
        /// column chooser.
        /// </summary>
        private static readonly string[] SecondaryRecordingColumns = {
                                                                         ColScheduledSettingSecondary,
                                                                         ColRecordingTargetSecondary,
                                                                         ColMinStorageTimeSecondary,
                                                                         ColMaxStorageTimeSecondary
                                                                     };

        /// <summary>
        /// The ONVIF profile columns, switched as a pair by SetColumnVisibilites and offered as one
        /// column set.
        /// </summary>
        private static readonly string[] OnvifColumns = {
                                                            ColLiveProfile,
                                                            ColRecordingProfile
                                                        };

        /// <summary>
        /// Dome protocol list filled once on Load from protocolProvider and shared by all rows that
        /// are not DVR cameras. DVR rows get a clone from RecalculateDomeProtocolList, so that
        /// adding entries for them leaves this list untouched.
        /// </summary>
        private readonly ValueList protocolValueList = new ValueList();

        /// <summary>
        /// Port lists for encoders with one or two COM ports. Rows choose between them by
        /// PtzSettings.NumberOfPorts, and LoadComPortValueLists rebuilds both on each SetListData.
        /// </summary>
        private readonly ValueList portList1 = new ValueList();
        private readonly ValueList portList2 = new ValueList();
        /// <summary>
        /// Copy of every entry of the audio value list, taken by SetAudioList. It is needed because
        /// OnBeforeCellListDropDown clears the shared audio list and refills it for a single
        /// camera, and the full set is rebuilt from this copy.
        /// </summary>
        private readonly List<ValueListItem> completeAudioList = new List<ValueListItem>();

        /// <summary>
        /// Context menu and copy/paste helpers, created in InitContextMenu after InitCameraGrid has
        /// made the filter, chooser and export helpers.
        /// </summary>
        private GridContextMenuHelper cm;
        private GridCopyPasteHelper cp;
        /// <summary>
        /// Paste bookkeeping shared with VerifyCellValue. GridUpdateStarted sets updateStarted. The
        /// first cell rejected during a paste sets updateFailed, so the rest of that paste shows no
        /// more messages. Outside a paste, updateFailed stays false and every rejection shows a
        /// message. GridUpdatePerformed resets both flags.
        /// </summary>
        private bool updateFailed;
        private bool updateStarted;
        /// <summary>
        /// Copied from ICameraListData in SetListData; it decides whether the extra port entry is
        /// added to both port lists.
        /// </summary>
        private bool allegiantConfigured;
        /// <summary>
        /// Display options fixed by the builder for the whole life of the view; InitCameraGrid and
        /// SetColumnVisibilites read them to hide groups and columns.
        /// </summary>
        private readonly bool showLiveColumn;
        private readonly bool isLiveOnly;
        private readonly bool showStorageParameter;
        private readonly bool showCodec;
        private readonly bool showEncoderFamily;
        private readonly bool showDomeParameter;
        private readonly bool showBufferedRecording;
        private readonly bool enableCopyAudio;
        private readonly bool showSecondaryRecording;
        private readonly bool isPowerViewerConfiguration;
        /// <summary>
        /// Created in InitializeComponent. Every method that touches it therefore depends on the
        /// constructor having run InitializeComponent first.
        /// </summary>
        private UltraGrid cameraSettingGrid;
        /// <summary>
        /// protocolProvider supplies dome protocols, the ROI protocol and the aux-command sets.
        /// onvifProtocolProvider is used only for the default protocol of ONVIF VSG domes in
        /// EnableDomeCells.
        /// </summary>
        private readonly DomeProtocolProvider protocolProvider;
        private readonly DomeProtocolProvider onvifProtocolProvider;

        /// <summary>
        /// Trees offered by the recording-target drop-downs; SetListData copies them into new lists
        /// with ToList.
        /// </summary>
        private IList<RecordingTargetData> primaryRecordingTargets;
        private IList<RecordingTargetData> secondaryRecordingTargets;
        /// <summary>
        /// Encoders whose owner has already confirmed a recording-loss warning. One set serves both
        /// primary and secondary targets, so each encoder is warned at most once until SetListData
        /// clears the set.
        /// </summary>
        private readonly HashSet<EncoderData> recordingLossWarningShown = new HashSet<EncoderData>();
        private UltraGridColumnFilterHelper columnFilterHelper;
        private UltraGridColumnChooserHelper columnChooserHelper;
        private UltraGridCsvExportHelper exportHelper;
        private IContainer components;
        private UltraDataSource cameraDataSource;

        /// <summary>
        /// Stores the builder's options, builds the controls, subscribes the edit handlers and
        /// defers the rest of the setup to Load.
        /// </summary>
        private CameraSettingView(
            string id,
            bool showLiveColumn,
            bool showCodec,
            bool showStorageParameter,
            bool showEncoderFamily,
            bool showDomeParameter,
            bool isLiveOnly,
            bool showBufferedRecording,
            bool showSecondaryRecording,
            bool enableCopyAudio,
            DomeProtocolProvider domeProtocolProvider,
            DomeProtocolProvider onvifProtocolProvider,
            bool isPowerViewerConfiguration)
            : base(id)
        {
            this.showLiveColumn = showLiveColumn;
            this.isLiveOnly = isLiveOnly;
            this.showStorageParameter = showStorageParameter;
            this.showCodec = showCodec;
            this.showEncoderFamily = showEncoderFamily;
            this.showDomeParameter = showDomeParameter;
            this.showBufferedRecording = showBufferedRecording;
            this.showSecondaryRecording = showSecondaryRecording;
            this.enableCopyAudio = enableCopyAudio;
            protocolProvider = domeProtocolProvider;
            this.onvifProtocolProvider = onvifProtocolProvider;
            this.isPowerViewerConfiguration = isPowerViewerConfiguration;
            // Must run before SetUpGridEvents, because it creates cameraSettingGrid; subscribing
            // earlier would dereference a null grid.
            InitializeComponent();
            SetUpGridEvents(true);
            // Column and menu setup waits until Load, so it is skipped in the designer
            // (OnCameraSettingControlLoad checks DesignMode).
            this.Load += OnCameraSettingControlLoad;

            // Base-class Grid property. GetAllCameraRowsForEncoder and OnAfterCellListCloseUp
            // reach the rows and grid actions through it.
            Grid = cameraSettingGrid;
        }

        /// <summary>
        /// Rebuilds both quality drop-down lists from the new data; the values already in the cells
        /// are not touched.
        /// </summary>
        public void UpdateQualities(List<QualityData> newQualities)
        {
            SetQualityLists(newQualities);
        }

        /// <summary>
        /// Replaces the entries of both scheduled-setting lists with the given settings.
        /// </summary>
        public void UpdateScheduledSettings(IEnumerable<ScheduledSettingData> scheduledSettingsData)
        {
            SetScheduledSettingList(scheduledSettingsData);
        }

        /// <summary>
        /// Copies each row's CameraData.MaxPreAlarmDuration into its read-only cell. Rows whose Tag
        /// is not a CameraData are skipped.
        /// </summary>
        public void UpdateMaxAlarmDurations()
        {
            foreach (UltraGridRow row in cameraSettingGrid.Rows)
            {
                // Assumes every grid row is bound to an UltraDataRow of cameraDataSource; any
                // other list object would throw here.
                var dataRow = (UltraDataRow)row.ListObject;
                var cameraData = dataRow.Tag as CameraData;
                if (cameraData != null)
                {
                    dataRow.SetCellValue(ColMaxPreAlarmDuration, cameraData.MaxPreAlarmDuration);
                }
            }
        }

        /// <summary>
        /// Re-evaluates ROI for every row with onlyActivationState and enableByDefault both false.
        /// ROI can therefore be forced off and locked where it no longer fits, but it is never
        /// switched on by this call.
        /// </summary>
        public void UpdateRoiEnabling()
        {
            foreach (UltraGridRow row in cameraSettingGrid.Rows)
            {
                var dataRow = (UltraDataRow)row.ListObject;
                SynchronizeRoiEnabling(row, dataRow, false, false);
            }
        }

        /// <summary>
        /// Order matters: InitCameraGrid creates the chooser, filter and export helpers that
        /// InitContextMenu then adds to the menu.
        /// </summary>
        private void OnCameraSettingControlLoad(object sender, EventArgs e)
        {
            if (!DesignMode)
            {
                LoadProtocolValueList();
                InitCameraGrid();
                InitContextMenu();
            }
        }

        /// <summary>
        /// Builds the copy/paste helper and the context menu. Pasting matches rows by the camera
        /// column and skips location, number, both profiles and both recording targets; audio is
        /// skipped too unless enableCopyAudio is set.
        /// </summary>
        private void InitContextMenu()
        {
            cp = new GridCopyPasteHelper(cameraSettingGrid);
            // These two events bracket a paste, so VerifyCellValue can show a single message for
            // the whole paste instead of one per rejected cell.
            cp.GridUpdatePerformed += GridUpdatePerformed;
            cp.GridUpdateStarted += GridUpdateStarted;
            cp.SetIdentityColumn(ColCamera);
            cp.ExcludeColumn(ColLocation);
            cp.ExcludeColumn(ColNumber);
            cp.ExcludeColumn(ColLiveProfile);
            cp.ExcludeColumn(ColRecordingProfile);
            cp.ExcludeColumn(ColRecordingTarget);
            cp.ExcludeColumn(ColRecordingTargetSecondary);
            if (!enableCopyAudio)
            {
                cp.ExcludeColumn(ColAudioDevice);
            }

            cm = new GridContextMenuHelper(cameraSettingGrid);
            cm.AddMenuBuilder(columnChooserHelper);
            cm.AddSeparator();
            cm.AddMenuBuilder(columnFilterHelper);
            cm.AddSeparator();
            // Each menu builder is wrapped by AreaServiceAccessor.Decorate for
            // AreasEnum.CameraSettings before it is added; separators group chooser, filter, edit
            // items and export.
            cm.AddMenuBuilder(AreaServiceAccessor.Decorate(AreasEnum.CameraSettings, cp));

            if (showLiveColumn)
            {
                // The view adds its own menu items only when the live column is shown.
                cm.AddMenuBuilder(AreaServiceAccessor.Decorate(AreasEnum.CameraSettings, this));
            }

            cm.AddSeparator();
            cm.AddMenuBuilder(AreaServiceAccessor.Decorate(AreasEnum.CameraSettings, exportHelper));
        }

        /// <summary>
        /// A paste is starting: clear any earlier failure so its first rejection shows a message
        /// again.
        /// </summary>
        private void GridUpdateStarted(object sender, EventArgs e)
        {
            updateStarted = true;
            updateFailed = false;
        }

        /// <summary>
        /// The paste has finished; clearing both flags returns VerifyCellValue to one message per
        /// rejected cell.
        /// </summary>
        private void GridUpdatePerformed(object sender, EventArgs e)
        {
            updateStarted = false;
            updateFailed = false;
        }

        /// <summary>
        /// Sets up every column: data types, editors, captions, tooltips, sort comparers, value
        /// lists and visibility. It then creates the filter, export and chooser helpers and the two
        /// profile drop-downs. Runs once, from the Load handler.
        /// </summary>
        private void InitCameraGrid()
        {
            GridHelper.Init(cameraSettingGrid, false);
            GridHelper.SetAppearance(cameraSettingGrid, GuiHost.Application.Appearance);
            cameraSettingGrid.Dock = DockStyle.Fill;

            // The designer declares these data columns as object; the concrete types are set here.
            // These literal strings must stay equal to the matching Col constants.
            cameraDataSource.Band.Columns["AudioDevice"].DataType = typeof(AudioData);
            cameraDataSource.Band.Columns["Codec1"].DataType = typeof(CodecData);
            cameraDataSource.Band.Columns["Codec2"].DataType = typeof(CodecData);
            cameraDataSource.Band.Columns["LiveStream"].DataType = typeof(LiveStreamData);
            cameraDataSource.Band.Columns["LiveProfile"].DataType = typeof(OnvifProfileData);
            cameraDataSource.Band.Columns["RecordingProfile"].DataType = typeof(OnvifProfileData);
            cameraDataSource.Band.Columns["DefaultQuality"].DataType = typeof(QualityData);
            cameraDataSource.Band.Columns["LiveQuality"].DataType = typeof(StreamQualityData);
            cameraDataSource.Band.Columns["ScheduledSetting"].DataType = typeof(ScheduledSettingData);
            cameraDataSource.Band.Columns["ScheduledSettingSecondary"].DataType = typeof(ScheduledSettingData);
            cameraDataSource.Band.Columns["RecordingTarget"].DataType = typeof(RecordingTargetData);
            cameraDataSource.Band.Columns["RecordingTargetSecondary"].DataType = typeof(RecordingTargetData);

            // Number accepts 1 to 9999 and DomeAddress 0 to 9999; both upper bounds come from
            // MaxStorageTimeValue.
            GridHelper.SetIntCol(cameraSettingGrid, ColNumber, 1, MaxStorageTimeValue);
            GridHelper.SetIntCol(cameraSettingGrid, ColDomeAddress, 0, MaxStorageTimeValue);
            // Camera-name editor that rejects the device-tree forbidden characters. It is
            // installed only when the view is not in PowerViewer configuration.
            var editor = new EditorWithText();
            editor.TextBox.SetInvalidCharacters(DeviceTreeValidationProvider.ForbiddenCharacters, DeviceTreeValidationProvider.ForbiddenCharactersMessage, AllowedCharSet.AllowValidFileName);
            if (isPowerViewerConfiguration)
            {
                // In PowerViewer configuration the name and comment can be focused but not edited.
                GridHelper.GetCol(cameraSettingGrid, ColCamera).CellActivation = Activation.ActivateOnly;
                GridHelper.GetCol(cameraSettingGrid, ColCameraComment).CellActivation = Activation.ActivateOnly;
            }
            else
            {
                GridHelper.GetCol(cameraSettingGrid, ColCamera).Editor = editor;
                // With Nullable.EmptyString, clearing the name or comment stores an empty string
                // instead of a null value.
                GridHelper.GetCol(cameraSettingGrid, ColCamera).Nullable = Infragistics.Win.UltraWinGrid.Nullable.EmptyString;
                GridHelper.GetCol(cameraSettingGrid, ColCameraComment).Nullable = Infragistics.Win.UltraWinGrid.Nullable.EmptyString;
            }

            GridHelper.GetCol(cameraSettingGrid, ColCamera).SortIndicator = SortIndicator.Ascending;

            // The dome column shows an icon header and an empty caption (set further down). Its
            // text caption is registered in ColumnCaptionsForExport so the CSV export still gets a
            // readable header.
            var appearance = cameraSettingGrid.DisplayLayout.Appearances.Add(ColDomeImageHeader);
            appearance.Image = Resource.Dome_16;
            appearance.ImageHAlign = HAlign.Center;
            GridHelper.GetCol(cameraSettingGrid, ColDomeEnabled).Header.Appearance = appearance;
            ColumnCaptionsForExport.Add(ColDomeEnabled, Resource.DomeEnabled);

            GridHelper.SetIpComparer(cameraSettingGrid, ColNetworkaddress);

            // Each drop-down column gets its own named list in DisplayLayout.ValueLists. The
            // set-list methods and OnBeforeCellListDropDown later fetch the lists by these same
            // keys, so the keys must stay unique and unchanged.
            GridHelper.GetCol(cameraSettingGrid, ColAudioDevice).ValueList = cameraSettingGrid.DisplayLayout.ValueLists.Add(ColAudioList);
            GridHelper.GetCol(cameraSettingGrid, ColCodec1).SortComparer = new DisplayNameComparer();
            GridHelper.GetCol(cameraSettingGrid, ColCodec1).ValueList = cameraSettingGrid.DisplayLayout.ValueLists.Add(ColCodec1);
            GridHelper.GetCol(cameraSettingGrid, ColCodec1).Header.Caption = Resource.Codec1;
            GridHelper.GetCol(cameraSettingGrid, ColCodec1).Header.ToolTipText = string.Format(Resource.ToolCodec, Resource.Stream1);
            GridHelper.GetCol(cameraSettingGrid, ColCodec2).SortComparer = new DisplayNameComparer();
            GridHelper.GetCol(cameraSettingGrid, ColCodec2).ValueList = cameraSettingGrid.DisplayLayout.ValueLists.Add(ColCodec2);
            GridHelper.GetCol(cameraSettingGrid, ColCodec2).Header.Caption = Resource.Codec2;
            GridHelper.GetCol(cameraSettingGrid, ColCodec2).Header.ToolTipText = string.Format(Resource.ToolCodec, Resource.Stream2);
            // Group visibility follows the builder flags: both stream groups with showCodec, the
            // live group with showLiveColumn, the dome group with showDomeParameter and both
            // recording groups with showStorageParameter.
            GridHelper.GetGroup(cameraSettingGrid, GrpStream1).Hidden = !showCodec;
            GridHelper.GetGroup(cameraSettingGrid, GrpStream1).Header.Caption = Resource.Stream1;
            GridHelper.GetGroup(cameraSettingGrid, GrpStream2).Hidden = !showCodec;
            GridHelper.GetGroup(cameraSettingGrid, GrpStream2).Header.Caption = Resource.Stream2;
            GridHelper.GetGroup(cameraSettingGrid, GrpLive).Hidden = !showLiveColumn;
            GridHelper.GetGroup(cameraSettingGrid, GrpLive).Header.Caption = Resource.LiveGroup;
            GridHelper.GetCol(cameraSettingGrid, ColLiveStream).SortComparer = new DisplayNameComparer();
            GridHelper.GetCol(cameraSettingGrid, ColLiveStream).Header.Caption = Resource.LiveStream;
            GridHelper.GetCol(cameraSettingGrid, ColLiveStream).Header.ToolTipText = Resource.ToolLiveStream;
            GridHelper.GetCol(cameraSettingGrid, ColLiveStream).ValueList = cameraSettingGrid.DisplayLayout.ValueLists.Add(ColLiveStream);
            GridHelper.GetCol(cameraSettingGrid, ColRoiEnabled).Header.Caption = Resource.RoiEnabled;
            GridHelper.GetCol(cameraSettingGrid, ColRoiEnabled).Header.ToolTipText = Resource.ToolTipTextRoiEnabled;
            // The ROI column follows the live group's visibility; the live profile is hidden when
            // the view is live only.
            GridHelper.GetCol(cameraSettingGrid, ColRoiEnabled).Hidden = !showLiveColumn;
            GridHelper.GetCol(cameraSettingGrid, ColLiveProfile).Hidden = isLiveOnly;
            GridHelper.GetCol(cameraSettingGrid, ColLiveProfile).ValueList = cameraSettingGrid.DisplayLayout.ValueLists.Add(ColLiveProfile);
            GridHelper.GetCol(cameraSettingGrid, ColLiveProfile).Header.Caption = Resource.LiveProfile;
            GridHelper.GetCol(cameraSettingGrid, ColActivePlatform1).Header.Caption = Resource.ActivePlatform;
            GridHelper.GetCol(cameraSettingGrid, ColActivePlatform2).Header.Caption = Resource.ActivePlatform;
            // One appearance with the recording-qualities icon is shared by both quality headers.
            var appearance1 = new Infragistics.Win.Appearance {Image = Resource.RecordingQualities_16};
            GridHelper.GetCol(cameraSettingGrid, ColDefaultQuality).SortComparer = new DisplayNameComparer();
            GridHelper.GetCol(cameraSettingGrid, ColDefaultQuality).Header.Appearance = appearance1;
            GridHelper.GetCol(cameraSettingGrid, ColDefaultQuality).Header.Caption = Resource.Quality;
            GridHelper.GetCol(cameraSettingGrid, ColDefaultQuality).Header.ToolTipText = Resource.QualityOfStream1;
            GridHelper.GetCol(cameraSettingGrid, ColDefaultQuality).ValueList = cameraSettingGrid.DisplayLayout.ValueLists.Add(ColDefaultQuality);
            GridHelper.GetCol(cameraSettingGrid, ColLiveQuality).SortComparer = new DisplayNameComparer();
            GridHelper.GetCol(cameraSettingGrid, ColLiveQuality).Header.Appearance = appearance1;
            GridHelper.GetCol(cameraSettingGrid, ColLiveQuality).Header.Caption = Resource.Quality;
            GridHelper.GetCol(cameraSettingGrid, ColLiveQuality).Header.ToolTipText = Resource.QualityOfStream2;
            GridHelper.GetCol(cameraSettingGrid, ColLiveQuality).ValueList = cameraSettingGrid.DisplayLayout.ValueLists.Add(ColLiveQuality);
            GridHelper.GetGroup(cameraSettingGrid, GrpCamera).Header.Caption = Resource.Camera;
            GridHelper.GetCol(cameraSettingGrid, ColCamera).Header.Caption = Resource.Camera;
            GridHelper.GetCol(cameraSettingGrid, ColEncoder).Header.Caption = Resource.Encoder;
            GridHelper.GetCol(cameraSettingGrid, ColEncoderFamily).Header.Caption = Resource.EncoderFamily;
            GridHelper.GetCol(cameraSettingGrid, ColEncoderFamily).Hidden = !showEncoderFamily;
            GridHelper.GetCol(cameraSettingGrid, ColEncoderPlatform).Header.Caption = Resource.EncoderPlatform;
            // Always hidden; the chooser can still show it, since only the comment column gets an
            // explicit SetPermanentlyHidden call.
            GridHelper.GetCol(cameraSettingGrid, ColEncoderPlatform).Hidden = true;
            GridHelper.GetCol(cameraSettingGrid, ColLocation).Header.Caption = Resource.Location;
            GridHelper.GetCol(cameraSettingGrid, ColNumber).Header.Caption = Resource.Number;
            // A value the integer column cannot accept reverts to the old number instead of
            // staying in the cell.
            GridHelper.GetCol(cameraSettingGrid, ColNumber).InvalidValueBehavior = InvalidValueBehavior.RevertValue;
            GridHelper.GetCol(cameraSettingGrid, ColDomeEnabled).Header.Caption = string.Empty;
            GridHelper.GetGroup(cameraSettingGrid, GrpDome).Hidden = !showDomeParameter;
            GridHelper.GetGroup(cameraSettingGrid, GrpDome).Header.Caption = Resource.DomeGroup;
            GridHelper.GetCol(cameraSettingGrid, ColPort).Header.Caption = Resource.Port;
            GridHelper.GetCol(cameraSettingGrid, ColProtocol).Header.Caption = Resource.Protocol;
            GridHelper.GetCol(cameraSettingGrid, ColDomeAddress).Header.Caption = Resource.DomeAddress;
            GridHelper.GetCol(cameraSettingGrid, ColNetworkaddress).Header.Caption = Resource.NetworkAddress;
            GridHelper.GetCol(cameraSettingGrid, ColNetworkaddress).SortComparer = new NetworkaddressComparer();
            GridHelper.GetGroup(cameraSettingGrid, GrpAudio).Header.Caption = Resource.AudioGroup;
            GridHelper.GetCol(cameraSettingGrid, ColAudioDevice).SortComparer = new DisplayNameComparer();
            GridHelper.GetCol(cameraSettingGrid, ColAudioDevice).Header.Caption = Resource.AudioDevice;
            GridHelper.GetGroup(cameraSettingGrid, GrpRecording).Hidden = !showStorageParameter;
            GridHelper.GetGroup(cameraSettingGrid, GrpRecording).Header.Caption = Resource.RecordingGroup;
            GridHelper.GetGroup(cameraSettingGrid, GrpSecondaryRecording).Hidden = !showStorageParameter;
            GridHelper.GetGroup(cameraSettingGrid, GrpSecondaryRecording).Header.Caption = Resource.RecordingGroupSecondary;
            GridHelper.GetCol(cameraSettingGrid, ColRecordingProfile).Header.Caption = Resource.RecordingProfile;
            GridHelper.GetCol(cameraSettingGrid, ColRecordingProfile).ValueList = cameraSettingGrid.DisplayLayout.ValueLists.Add(ColRecordingProfile);
            GridHelper.GetCol(cameraSettingGrid, ColScheduledSetting).SortComparer = new DisplayNameComparer();
            GridHelper.GetCol(cameraSettingGrid, ColScheduledSetting).Header.Caption = Resource.ScheduledSetting;
            GridHelper.GetCol(cameraSettingGrid, ColScheduledSetting).Header.ToolTipText = Resource.ToolTipScheduledSetting;
            GridHelper.GetCol(cameraSettingGrid, ColScheduledSetting).ValueList = cameraSettingGrid.DisplayLayout.ValueLists.Add(ColScheduledSetting);
            GridHelper.GetCol(cameraSettingGrid, ColScheduledSettingSecondary).SortComparer = new DisplayNameComparer();
            GridHelper.GetCol(cameraSettingGrid, ColScheduledSettingSecondary).Header.Caption = Resource.ScheduledSetting;
            GridHelper.GetCol(cameraSettingGrid, ColScheduledSettingSecondary).Header.ToolTipText = Resource.ToolTipScheduledSetting;
            GridHelper.GetCol(cameraSettingGrid, ColScheduledSettingSecondary).ValueList = cameraSettingGrid.DisplayLayout.ValueLists.Add(ColScheduledSettingSecondary);
            GridHelper.GetCol(cameraSettingGrid, ColRecordingTarget).Header.Caption = Resource.RecordingTarget;
            // Recording targets are picked from a tree drop-down. The callback rebuilds that tree
            // for the clicked row right before it opens.
            GridHelper.GetCol(cameraSettingGrid, ColRecordingTarget).InstallDropDownEditor(new RecordingTargetDropDown(OnBeforePrimaryRecordingTargetTreeDropDown));
            GridHelper.GetCol(cameraSettingGrid, ColRecordingTargetSecondary).Header.Caption = Resource.RecordingTarget;
            GridHelper.GetCol(cameraSettingGrid, ColRecordingTargetSecondary).InstallDropDownEditor(new RecordingTargetDropDown(OnBeforeSecondaryRecordingTargetTreeDropDown));
            GridHelper.GetCol(cameraSettingGrid, ColBufferedRecording).Hidden = !showBufferedRecording;
            GridHelper.GetCol(cameraSettingGrid, ColMaxPreAlarmDuration).Hidden = !showBufferedRecording;
            GridHelper.GetCol(cameraSettingGrid, ColBufferedRecording).Header.Caption = Resource.BufferedRecording;
            GridHelper.GetCol(cameraSettingGrid, ColMaxPreAlarmDuration).Header.Caption = Resource.MaxPreAlarmDuration;
            GridHelper.GetCol(cameraSettingGrid, ColBufferedRecording).Header.ToolTipText = Resource.ToolTipBufferedRecording;
            GridHelper.GetCol(cameraSettingGrid, ColMaxstoragetime).Hidden = !showStorageParameter;
            GridHelper.GetCol(cameraSettingGrid, ColMaxstoragetime).Header.Caption = Resource.MaxStorageTime;
            GridHelper.GetCol(cameraSettingGrid, ColMaxstoragetime).InvalidValueBehavior = InvalidValueBehavior.RevertValue;
            // At start-up every predefined storage time is listed (the filter always returns
            // true). OnBeforeCellListDropDown narrows the list per row. The second argument
            // chooses the minimum or maximum value set and wording.
            GridHelper.GetCol(cameraSettingGrid, ColMaxstoragetime).ValueList = FillStorageTimeList(cameraSettingGrid.DisplayLayout.ValueLists.Add(ColMaxstoragetime), false, _ => true);
            GridHelper.GetCol(cameraSettingGrid, ColMinstoragetime).Hidden = !showStorageParameter;
            GridHelper.GetCol(cameraSettingGrid, ColMinstoragetime).Header.Caption = Resource.MinStorageTime;
            GridHelper.GetCol(cameraSettingGrid, ColMinstoragetime).InvalidValueBehavior = InvalidValueBehavior.RevertValue;
            GridHelper.GetCol(cameraSettingGrid, ColMinstoragetime).ValueList = FillStorageTimeList(cameraSettingGrid.DisplayLayout.ValueLists.Add(ColMinstoragetime), true, _ => true);
            GridHelper.GetCol(cameraSettingGrid, ColMaxStorageTimeSecondary).Hidden = !showStorageParameter;
            GridHelper.GetCol(cameraSettingGrid, ColMaxStorageTimeSecondary).Header.Caption = Resource.MaxStorageTime;
            GridHelper.GetCol(cameraSettingGrid, ColMaxStorageTimeSecondary).InvalidValueBehavior = InvalidValueBehavior.RevertValue;
            GridHelper.GetCol(cameraSettingGrid, ColMaxStorageTimeSecondary).ValueList = FillStorageTimeList(cameraSettingGrid.DisplayLayout.ValueLists.Add(ColMaxStorageTimeSecondary), false, _ => true);
            GridHelper.GetCol(cameraSettingGrid, ColMinStorageTimeSecondary).Hidden = !showStorageParameter;
            GridHelper.GetCol(cameraSettingGrid, ColMinStorageTimeSecondary).Header.Caption = Resource.MinStorageTime;
            GridHelper.GetCol(cameraSettingGrid, ColMinStorageTimeSecondary).InvalidValueBehavior = InvalidValueBehavior.RevertValue;
            GridHelper.GetCol(cameraSettingGrid, ColMinStorageTimeSecondary).ValueList = FillStorageTimeList(cameraSettingGrid.DisplayLayout.ValueLists.Add(ColMinStorageTimeSecondary), true, _ => true);
            GridHelper.GetCol(cameraSettingGrid, ColCameraComment).Header.Caption = Resource.CameraComment;
            GridHelper.GetCol(cameraSettingGrid, ColCameraComment).Header.ToolTipText = Resource.ToolCameraComment;
            // The comment column starts hidden; the chooser call below keeps it available for the
            // user to show.
            GridHelper.GetCol(cameraSettingGrid, ColCameraComment).Hidden = true;

            // The filter helper asks IsGloballyFiltered through a delegate each time, so it always
            // sees the current value.
            columnFilterHelper = new UltraGridColumnFilterHelper(cameraSettingGrid, () => IsGloballyFiltered);
            columnFilterHelper.ColumnFilterChanged += OnColumnFilterChanged;
            columnFilterHelper.AllFiltersCleared += OnAllFiltersCleared;

            // The export uses GetColumnCaptionForExport, so icon-only headers such as the dome
            // column can get a text caption.
            exportHelper = new UltraGridCsvExportHelper(cameraSettingGrid)
            {
                GetColumnCaption = GetColumnCaptionForExport
            };

            columnChooserHelper = new UltraGridColumnChooserHelper(cameraSettingGrid);
            columnChooserHelper.SetPermanentlyHidden(ColCameraComment, false);
            // Named column sets the chooser can show or hide in one step.
            columnChooserHelper.AddColumnSetDefinition(Resource.ColumnSetStreamConfiguration, ColCodec1, ColCodec2, ColDefaultQuality, ColLiveQuality, ColActivePlatform1, ColActivePlatform2);
            columnChooserHelper.AddColumnSetDefinition(Resource.ColumnSetSecondaryRecording, SecondaryRecordingColumns);
            columnChooserHelper.AddColumnSetDefinition(Resource.ColumnSetOnvif, OnvifColumns);

            // Builds the initial live (true) and recording (false) profile drop-downs;
            // OnBeforeCellListDropDown rebuilds them per camera.
            RecreateLiveOrRecordingProfileDropDown(true);
            RecreateLiveOrRecordingProfileDropDown(false);
        }

        /// <summary>
        /// ONVIF columns change only when their group is visible, so a profile column inside a
        /// hidden group stays hidden. Secondary-recording columns are shown only when the builder
        /// allows it and a secondary recording is configured, and they are handled only when the
        /// storage groups exist at all. Both recording-target columns are hidden in every case.
        /// </summary>
        public override void SetColumnVisibilites(bool showOnvif, bool secondaryRecordingConfigured)
        {
            foreach (var colKey in OnvifColumns)
            {
                UltraGridColumn column = GridHelper.GetCol(cameraSettingGrid, colKey);
                if (!column.Group.Hidden)
                {
                    ColumnVisibilityHelper.SetVisible(column, showOnvif);
                    // Marking a column permanently hidden keeps the chooser from offering a column
                    // that has no meaning in this setup.
                    columnChooserHelper.SetPermanentlyHidden(colKey, !showOnvif);
                }
            }

            if (showStorageParameter)
            {
                bool showSecondaryRecordingColumns = showSecondaryRecording && secondaryRecordingConfigured;
                foreach (string colKey in SecondaryRecordingColumns)
                {
                    ColumnVisibilityHelper.SetVisible(GridHelper.GetCol(cameraSettingGrid, colKey), showSecondaryRecordingColumns);
                    columnChooserHelper.SetPermanentlyHidden(colKey, !showSecondaryRecordingColumns);
                }
            }

            GridHelper.GetCol(cameraSettingGrid, ColRecordingTarget).Hidden = true;
            GridHelper.GetCol(cameraSettingGrid, ColRecordingTargetSecondary).Hidden = true;
        }

        /// <summary>
        /// Refills the shared dome protocol list from the provider, with display text from
        /// GetDisplayText, sorted ascending by that text.
        /// </summary>
        private void LoadProtocolValueList()
        {
            protocolValueList.ValueListItems.Clear();
            foreach (string domeProtocol in protocolProvider.Protocols)
            {
                var protocolText = protocolProvider.GetDisplayText(domeProtocol);
                protocolValueList.ValueListItems.Add(domeProtocol, protocolText);
            }

            protocolValueList.SortStyle = ValueListSortStyle.Ascending;
        }

        /// <summary>
        /// Fills the drop-down lists from the camera list data; any other IListData is ignored.
        /// allegiantConfigured must be set before LoadComPortValueLists reads it. The target lists
        /// are copied, and the recording-loss warnings are reset so each encoder can be warned
        /// again.
        /// </summary>
        protected override void SetListData(IListData listData)
        {
            var cameraListData = listData as ICameraListData;
            if (cameraListData == null)
            {
                return;
            }

            if (Logger.IsDebugEnabled)
            {
                Logger.Debug("SetListData");
            }

            allegiantConfigured = cameraListData.AllegiantConfigured;
            LoadComPortValueLists();
            SetAudioList(cameraListData.Audios);
            SetCodecList();
            SetQualityLists(cameraListData.QualityDataList);
            SetLiveStreamList();
            SetScheduledSettingList(cameraListData.ScheduledSettingList);
            primaryRecordingTargets = cameraListData.PrimaryRecordingTargets.ToList();
            secondaryRecordingTargets = cameraListData.SecondaryRecordingTargets.ToList();
            recordingLossWarningShown.Clear();
        }

        /// <summary>
        /// Both scheduled-setting lists receive the same ScheduledSettingData objects, so primary
        /// and secondary offer identical choices.
        /// </summary>
        private void SetScheduledSettingList(IEnumerable<ScheduledSettingData> scheduledSettingList)
        {
            var primaryList = cameraSettingGrid.DisplayLayout.ValueLists[ColScheduledSetting];
            var secondaryList = cameraSettingGrid.DisplayLayout.ValueLists[ColScheduledSettingSecondary];
            primaryList.ValueListItems.Clear();
            secondaryList.ValueListItems.Clear();
            foreach (var setting in scheduledSettingList)
            {
                primaryList.ValueListItems.Add(setting);
                secondaryList.ValueListItems.Add(setting);
            }
        }

        /// <summary>
        /// Returns the first entry marked IsDefault from the list of the given column. It throws
        /// for any other column key, and throws when no default exists, so the lists must contain a
        /// default whenever a recording target can be assigned.
        /// </summary>
        private ScheduledSettingData GetDefaultScheduledSetting(string columnKey)
        {
            if (columnKey != ColScheduledSetting && columnKey != ColScheduledSettingSecondary)
            {
                throw new ArgumentException("column does not contain scheduled settings");
            }

            foreach (ValueListItem item in cameraSettingGrid.DisplayLayout.ValueLists[columnKey].ValueListItems)
            {
                var scheduledSetting = (ScheduledSettingData)item.DataValue;
                if (scheduledSetting.IsDefault)
                {
                    return scheduledSetting;
                }
            }

            throw new InvalidOperationException("no default scheduled setting found.");
        }

        /// <summary>
        /// Stream 1 takes the QualityData objects as they are. Stream 2 wraps each one in a
        /// StreamQualityData marked modifiable; SynchronizeCodec2WithStream2Quality may later
        /// replace that with a non-modifiable copy.
        /// </summary>
        private void SetQualityLists(IEnumerable<QualityData> qualityDataList)
        {
            var defaultQualityList = cameraSettingGrid.DisplayLayout.ValueLists[ColDefaultQuality];
            defaultQualityList.ValueListItems.Clear();
            var liveQualityList = cameraSettingGrid.DisplayLayout.ValueLists[ColLiveQuality];
            liveQualityList.ValueListItems.Clear();
            foreach (var qualityData in qualityDataList)
            {
                defaultQualityList.ValueListItems.Add(qualityData);
                liveQualityList.ValueListItems.Add(new StreamQualityData(qualityData, true));
            }
        }

        /// <summary>
        /// Lists every live-stream value the encoder class knows (null encoder);
        /// OnBeforeCellListDropDown narrows it to one encoder's values.
        /// </summary>
        private void SetLiveStreamList()
        {
            var list = cameraSettingGrid.DisplayLayout.ValueLists[ColLiveStream];
            list.ValueListItems.Clear();

            AddLiveStreamItems(list, null);
        }

        /// <summary>
        /// Each codec list starts with one fixed CodecData entry. The real choices are built per
        /// camera in OnBeforeCellListDropDown.
        /// </summary>
        private void SetCodecList()
        {
            var codec1List = cameraSettingGrid.DisplayLayout.ValueLists[ColCodec1];
            codec1List.ValueListItems.Clear();
            codec1List.ValueListItems.Add(new CodecData(65537, false, false));
            var codec2List = cameraSettingGrid.DisplayLayout.ValueLists[ColCodec2];
            codec2List.ValueListItems.Clear();
            codec2List.ValueListItems.Add(new CodecData(65537, true, false));
        }

        /// <summary>
        /// Puts the no-audio entry first, then all given devices, re-attaches the list to the
        /// AudioDevice column and keeps a full copy in completeAudioList.
        /// </summary>
        private void SetAudioList(IEnumerable<AudioData> audioDevices)
        {
            var audioList = cameraSettingGrid.DisplayLayout.ValueLists[ColAudioList];
            audioList.ValueListItems.Clear();
            audioList.ValueListItems.Add(GetNullAudio());
            foreach (var data in audioDevices)
            {
                audioList.ValueListItems.Add(data);
            }

            GridHelper.GetCol(cameraSettingGrid, ColAudioDevice).ValueList = audioList;
            FillCompleteList(audioList, completeAudioList);
        }

        /// <summary>
        /// A new entry on every call. Its null DataValue means no audio, and SelectAudioItem looks
        /// for exactly that null.
        /// </summary>
        private static ValueListItem GetNullAudio()
        {
            return new ValueListItem(null, Resource.NoAudioAssigned);
        }

        /// <summary>
        /// Clears the target list and copies the items in order; the caller's list is only read.
        /// </summary>
        private void FillCompleteList(ValueList audioList, List<ValueListItem> to)
        {
            to.Clear();
            foreach (ValueListItem item in audioList.ValueListItems)
            {
                to.Add(item);
            }
        }

        protected override UltraDataSource DataSource
        {
            get { return cameraDataSource; }
        }

        protected override UltraGrid DataGrid
        {
            get { return cameraSettingGrid; }
        }

        /// <summary>
        /// After an edit is cancelled, the cell's current value is reported again, so whatever
        /// received the rejected value through earlier CellChange reports gets the kept value back.
        /// </summary>
        private void OnAfterCellCancelUpdate(object sender, CellEventArgs e)
        {
            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("{0} value={1}", e.Cell.Column.Key, e.Cell.Value);
            }

            OnAfterCellUpdate(e.Cell.Column.Key, e.Cell.Value, e.Cell.Row.ListObject as UltraDataRow);
        }

        /// <summary>
        /// Runs after a cell value is committed. It reports the value through OnAfterCellUpdate,
        /// then updates dependent cells for the column that changed. Profile columns and empty
        /// values are ignored, and the handler throws if the row's Tag is not a CameraData.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1502:AvoidExcessiveComplexity")]
        private void OnCamerasAfterCellUpdate(object sender, CellEventArgs e)
        {
            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("{0} value={1}", e.Cell.Column.Key, e.Cell.Value);
            }

            // Profile columns are handled in OnCamerasCellChange through
            // ChangeLiveOrRecordingProfile.
            if (e.Cell.Column.Key == ColLiveProfile || e.Cell.Column.Key == ColRecordingProfile)
            {
                return;
            }

            if (e.Cell.Value == null || e.Cell.Value is DBNull)
            {
                return; // nothing to do
            }

            // The value is reported before the column-specific steps below, which read the
            // camera's model values rather than the cells.
            OnAfterCellUpdate(e.Cell.Column.Key, e.Cell.Value, e.Cell.Row.ListObject as UltraDataRow);

            var row = (UltraDataRow)e.Cell.Row.ListObject;
            var camera = row.Tag as CameraData;
            if (camera == null)
            {
                throw new InvalidOperationException("data row tag could not be casted to CameraDataObject");
            }

            switch (e.Cell.Column.Key)
            {
                // Unlocks or locks the dome cells, then clears ROI if it was on, because dome and
                // ROI cannot both be enabled.
                case ColDomeEnabled:
                    EnableDomeCells(e.Cell.Row, camera);
                    SynchronizeRoiDomeEnabling(ColDomeEnabled, row);
                    break;
                case ColProtocol:
                    // The value before the edit is kept so InspectProtocolAuxCommands can compare
                    // command sets of the old and new protocol.
                    var oldProtocol = e.Cell.OriginalValue as string;
                    camera.PtzSettings.Protocol = e.Cell.Value as string;
                    InspectProtocolAuxCommands(camera, oldProtocol);
                    break;
                // A new stream 1 codec may make the current stream 2 codec invalid. In that case
                // Codec2 is replaced, and the stream 2 quality's modifiability and active platform
                // follow. Otherwise stream 2's platform is refreshed only when Codec2 holds
                // ScaledProfile. ROI is re-evaluated last and may switch on.
                case ColCodec1:
                    if (e.Cell.Value is CodecData)
                    {
                        // Assumes Codec2 already holds a CodecData; an empty Codec2 cell would
                        // throw here.
                        var codec2Value = (CodecData)row.GetCellValue(ColCodec2);
                        var codec1Value = (CodecData)e.Cell.Value;
                        var newCodec2Value = SynchronizeCodec1WithCodec2(row, camera, codec1Value, codec2Value);
                        UpdateActivePlatform1(camera, e.Cell.Row);

                        if (newCodec2Value != null)
                        {
                            var stream2Data = (StreamQualityData)row.GetCellValue(ColLiveQuality);
                            SynchronizeCodec2WithStream2Quality(row, newCodec2Value, stream2Data);
                            UpdateActivePlatform2(camera, e.Cell.Row);
                        }
                        else if (codec2Value.Codec == ScaledProfile)
                        {
                            UpdateActivePlatform2(camera, e.Cell.Row);
                        }

                        SynchronizeRoiEnabling(e.Cell.Row, row, false, true);
                    }

                    break;
                // Stream 2 codec changed: recompute whether the stream 2 quality is modifiable,
                // refresh platform 2, then re-evaluate ROI.
                case ColCodec2:
                    if (e.Cell.Value is CodecData)
                    {
                        var codec2Value = (CodecData)e.Cell.Value;
                        var stream2Data = (StreamQualityData)row.GetCellValue(ColLiveQuality);
                        SynchronizeCodec2WithStream2Quality(row, codec2Value, stream2Data);
                        UpdateActivePlatform2(camera, e.Cell.Row);
                        SynchronizeRoiEnabling(e.Cell.Row, row, false, true);
                    }

                    break;
                case ColDefaultQuality:
                    UpdateActivePlatform1(camera, e.Cell.Row);
                    break;
                case ColLiveQuality:
                    UpdateActivePlatform2(camera, e.Cell.Row);
                    break;
                // Ticking ROI clears DomeEnabled and sets the ROI protocol, see
                // SynchronizeRoiDomeEnabling.
                case ColRoiEnabled:
                    SynchronizeRoiDomeEnabling(ColRoiEnabled, row);
                    break;
                case ColLiveStream:
                    SynchronizeRoiEnabling(e.Cell.Row, row, false, true);
                    break;
                // The recording target belongs to the encoder, so the target read back from the
                // edited camera is copied to every camera on that encoder, the edited row
                // included. Each sibling loses its scheduled setting when the target is cleared,
                // or gets the default setting when a target is assigned and none was set.
                case ColRecordingTarget:
                    var recordingTarget = camera.PrimaryRecordingTarget;
                    // Lazy iterator over the grid rows; each row is written during the
                    // enumeration, and only rows of this encoder are yielded.
                    foreach (var siblingRow in GetAllCameraRowsForEncoder(camera.Encoder))
                    {
                        OnAfterCellUpdate(ColRecordingTarget, recordingTarget, siblingRow.DataRow);
                        siblingRow.DataRow.SetCellValue(ColRecordingTarget, recordingTarget);
                        if (siblingRow.Camera.PrimaryRecordingTarget == null)
                        {
                            siblingRow.Camera.ScheduledSetting = null;
                        }
                        else if (siblingRow.Camera.ScheduledSetting == null)
                        {
                            siblingRow.Camera.ScheduledSetting = GetDefaultScheduledSetting(ColScheduledSetting);
                        }

                        // Reported and written even when unchanged, so every sibling's cell shows
                        // the setting decided above; activation then follows the new recording
                        // state.
                        OnAfterCellUpdate(ColScheduledSetting, siblingRow.Camera.ScheduledSetting, siblingRow.DataRow);
                        siblingRow.DataRow.SetCellValue(ColScheduledSetting, siblingRow.Camera.ScheduledSetting);
                        UpdateRecordingSettingsActivation(siblingRow.GridRow, siblingRow.Camera);
                    }

                    // Mirror coupling: if the secondary target is or lies under a mirror, or the
                    // new primary target has a mirror, the secondary becomes the primary's mirror
                    // (null when the primary was cleared). The handler then calls itself for the
                    // secondary cell so the encoder's other cameras follow.
                    if (IsMirrorRecordingTarget(camera.SecondaryRecordingTarget) || (camera.PrimaryRecordingTarget != null && camera.PrimaryRecordingTarget.Mirror != null))
                    {
                        var recordingTargetSecondary = camera.PrimaryRecordingTarget != null ? camera.PrimaryRecordingTarget.Mirror : null;
                        camera.SecondaryRecordingTarget = recordingTargetSecondary;
                        row.SetCellValue(ColRecordingTargetSecondary, recordingTargetSecondary);
                        OnCamerasAfterCellUpdate(sender, new CellEventArgs(e.Cell.Row.Cells[ColRecordingTargetSecondary]));
                    }

                    break;
                // Same spreading for the secondary target: copied to every camera on the encoder,
                // with its scheduled setting cleared or defaulted to match.
                case ColRecordingTargetSecondary:
                    var recordingTargetSecondary1 = camera.SecondaryRecordingTarget;
                    foreach (var siblingRow in GetAllCameraRowsForEncoder(camera.Encoder))
                    {
                        OnAfterCellUpdate(ColRecordingTargetSecondary, recordingTargetSecondary1, siblingRow.DataRow);
                        siblingRow.DataRow.SetCellValue(ColRecordingTargetSecondary, recordingTargetSecondary1);
                        if (siblingRow.Camera.SecondaryRecordingTarget == null)
                        {
                            siblingRow.Camera.ScheduledSettingSecondary = null;
                        }
                        else if (siblingRow.Camera.ScheduledSettingSecondary == null)
                        {
                            siblingRow.Camera.ScheduledSettingSecondary = GetDefaultScheduledSetting(ColScheduledSettingSecondary);
                        }

                        OnAfterCellUpdate(ColScheduledSettingSecondary, siblingRow.Camera.ScheduledSettingSecondary, siblingRow.DataRow);
                        siblingRow.DataRow.SetCellValue(ColScheduledSettingSecondary, siblingRow.Camera.ScheduledSettingSecondary);
                        UpdateRecordingSettingsActivation(siblingRow.GridRow, siblingRow.Camera);
                    }

                    break;
                // With a mirrored secondary target, the secondary scheduled setting follows the
                // primary one. Then the owner is asked to recompute pre-alarm durations, and ROI
                // is re-evaluated because a schedule that records stream 2 forbids ROI.
                case ColScheduledSetting:
                    if (IsMirrorRecordingTarget(camera.SecondaryRecordingTarget))
                    {
                        OnAfterCellUpdate(ColScheduledSettingSecondary, e.Cell.Value, row);
                        row.SetCellValue(ColScheduledSettingSecondary, e.Cell.Value);
                    }

                    OnCalculateMaxAlarmDurations();
                    SynchronizeRoiEnabling(e.Cell.Row, row, false, true);
                    break;
            }

            // Runs for every column that got past the early returns, since many of the changes
            // above can alter whether the stream 2 quality may be edited.
            ActivateLiveQualityCell(e.Cell);
        }

        /// <summary>
        /// Shows the camera model's current platform text for stream 1.
        /// </summary>
        private void UpdateActivePlatform1(CameraData camera, UltraGridRow gridRow)
        {
            gridRow.Cells[ColActivePlatform1].Value = camera.ActivePlatformStream1String;
        }

        private void UpdateActivePlatform2(CameraData camera, UltraGridRow gridRow)
        {
            gridRow.Cells[ColActivePlatform2].Value = camera.ActivePlatformStream2String;
        }

        /// <summary>
        /// Yields each grid row whose camera has this encoder (compared with ==), with its grid
        /// row, data row and CameraData. The cast of Tag throws if any row lacks a CameraData.
        /// </summary>
        private IEnumerable<RowDataTuple> GetAllCameraRowsForEncoder(EncoderData encoderData)
        {
            foreach (UltraGridRow siblingRow in Grid.Rows)
            {
                var siblingDataRow = (UltraDataRow)siblingRow.ListObject;
                var siblingCamera = (CameraData)siblingDataRow.Tag;
                if (siblingCamera.Encoder == encoderData)
                {
                    yield return new RowDataTuple(siblingRow, siblingDataRow, siblingCamera);
                }
            }
        }

        /// <summary>
        /// Validates an edit before it is committed. Number is handled here: an empty value is
        /// refused, and a number already held by another camera leads to AskToSwitchLogicalNumber
        /// while this edit is cancelled. Every other column goes through VerifyCellValue.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        private void OnCamerasBeforeCellUpdate(object sender, BeforeCellUpdateEventArgs e)
        {
            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("{0} value={1}", e.Cell.Column.Key, e.Cell.Value);
            }

            if (e.Cell.Column.Key == ColNumber)
            {
                if (e.NewValue == null || e.NewValue is DBNull)
                {
                    e.Cancel = true;
                    return; // ignore
                }

                int value = (int)e.NewValue;
                var sourceObject = (CameraData)((UltraDataRow)e.Cell.Row.ListObject).Tag;
                var targetCamera = OnFindCamera(sourceObject, value);
                if (targetCamera != null)
                {
                    // The edit is cancelled in either case; any swap of numbers is left to
                    // AskToSwitchLogicalNumber.
                    AskToSwitchLogicalNumber(sourceObject, targetCamera, value);
                    e.Cancel = true;
                }
                else
                {
                    e.Cancel = false;
                }
            }
            else
            {
                bool cancel = e.Cancel;
                // Starts from the grid's current cancel flag; VerifyCellValue may set it or clear
                // it.
                VerifyCellValue(e.Cell, e.NewValue, ref cancel);

                if (Logger.IsDebugEnabled)
                {
                    Logger.DebugFormat("{0} value={1}-{2} cancel={3}", e.Cell.Column.Key, e.Cell.Value, e.NewValue, cancel);
                }

                e.Cancel = cancel;

                if (e.Cancel)
                {
                    // When a storage-time edit is refused, the kept value is reported again, so
                    // that a value reported earlier by OnCamerasCellChange is replaced.
                    if (e.Cell.Column.Key == ColMinstoragetime || e.Cell.Column.Key == ColMaxstoragetime || e.Cell.Column.Key == ColMinStorageTimeSecondary || e.Cell.Column.Key == ColMaxStorageTimeSecondary)
                    {
                        OnAfterCellUpdate(e.Cell.Column.Key, e.Cell.Value, e.Cell.Row.ListObject as UltraDataRow);
                    }
                }
            }
        }

        /// <summary>
        /// For storage-time cells a data error leaves edit mode without the grid's error message.
        /// Together with InvalidValueBehavior.RevertValue, a bad entry quietly reverts.
        /// </summary>
        private static void OnCamerasCellDataError(object sender, CellDataErrorEventArgs e)
        {
            var key = ((UltraGrid)sender).ActiveCell.Column.Key;
            if (key == ColMinstoragetime || key == ColMaxstoragetime || key == ColMinStorageTimeSecondary || key == ColMaxStorageTimeSecondary)
            {
                e.StayInEditMode = false;
                e.RaiseErrorEvent = false;
            }
        }

        /// <summary>
        /// Runs while a cell is still being edited. Profile changes are applied at once. The other
        /// columns, except those validated in OnCamerasBeforeCellUpdate, are checked and reported
        /// immediately, so checkbox and list choices reach the model before the cell is left.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        private void OnCamerasCellChange(object sender, CellEventArgs e)
        {
            // Reads the editor's pending value when the cell is in edit mode, so the check sees
            // what the user just chose rather than the committed value.
            object cellValue = GridHelper.GetCellValue<object>(e.Cell);
            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("Column '{0}': e.Cell.Value={1} cellValue={2}", e.Cell.Column.Key, e.Cell.Value, cellValue);
            }

            if (e.Cell.Column.Key == ColLiveProfile)
            {
                if (cellValue != null)
                {
                    ChangeLiveOrRecordingProfile(e, cellValue, true);
                }
            }
            else if (e.Cell.Column.Key == ColRecordingProfile)
            {
                if (cellValue != null)
                {
                    ChangeLiveOrRecordingProfile(e, cellValue, false);
                }
            }
            else if (e.Cell.Column.Key != ColNumber && e.Cell.Column.Key != ColCodec1 && e.Cell.Column.Key != ColCodec2 && e.Cell.Column.Key != ColDefaultQuality
                     && e.Cell.Column.Key != ColLiveQuality && e.Cell.Column.Key != ColScheduledSetting && e.Cell.Column.Key != ColScheduledSettingSecondary)
            {
                // These columns are validated only on commit, because their checks show messages
                // or affect other rows.
                bool cancel = false;
                VerifyCellValue(e.Cell, cellValue, ref cancel);

                if (!cancel)
                {
                    OnAfterCellUpdate(e.Cell.Column.Key, cellValue, e.Cell.Row.ListObject as UltraDataRow);
                }
            }

            // Commits the DomeEnabled and RoiEnabled checkboxes to the data source right away
            // instead of waiting for focus loss.
            if (e.Cell.Column.Key == ColDomeEnabled)
            {
                cameraSettingGrid.UpdateData();
            }

            if (e.Cell.Column.Key == ColRoiEnabled)
            {
                cameraSettingGrid.UpdateData();
            }

            // Picking the entry whose value equals MaxStorageTimeValue (the entry labelled
            // Resource.Allegiant) clears and locks the protocol. Any other port sets the
            // provider's default protocol and unlocks the cell. The cast assumes a port entry is
            // selected.
            if (e.Cell.Column.Key == ColPort)
            {
                var gridRow = e.Cell.Row;
                if (gridRow == null)
                {
                    throw new InvalidOperationException("gridRow is null object");
                }

                if ((int)((ValueListItem)((ValueList)e.Cell.ValueList).SelectedItem).DataValue == MaxStorageTimeValue)
                {
                    gridRow.Cells[ColProtocol].Value = null;
                    gridRow.Cells[ColProtocol].Activation = Activation.NoEdit;
                }
                else
                {
                    gridRow.Cells[ColProtocol].Value = protocolProvider.Default;
                    gridRow.Cells[ColProtocol].Activation = Activation.AllowEdit;
                }
            }

            // Toggling buffered recording clears the pre-alarm cell or triggers a new calculation,
            // then refreshes which recording cells may be edited.
            if (e.Cell.Column.Key == ColBufferedRecording)
            {
                var dataRow = (UltraDataRow)e.Cell.Row.ListObject;
                UpdateMaxAlarmDurations(dataRow, (bool)cellValue);
                UpdateRecordingSettingsActivation(e.Cell.Row, (CameraData)dataRow.Tag);
            }
        }

        /// <summary>
        /// Sets up one row when it is first shown: the stream 2 quality lock, dome and pre-alarm
        /// activation, then branch-specific cells by camera kind. The branches are tested in order
        /// and the first match wins. Recording-cell activation and ROI lock come last.
        /// Re-initialisations are skipped, so later changes must update activation themselves.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        private void OnCamerasInitializeRow(object sender, InitializeRowEventArgs e)
        {
            if (e == null || e.Row == null || e.ReInitialize)
            {
                return;
            }

            UltraGridRow gridRow = e.Row;
            var dataRow = (UltraDataRow)gridRow.ListObject;
            var camera = dataRow.Tag as CameraData;
            if (camera == null)
            {
                throw new InvalidOperationException("data row tag could not be casted to CameraData");
            }

            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("camera.CameraName: {0}", camera.CameraName);
            }

            // Done before the branches, since the branches may lock the cell further, as with the
            // VideoJet8000 case below.
            ActivateLiveQualityCell(gridRow.Cells[ColLiveQuality]);

            // A camera that cannot act as a dome keeps its DomeEnabled box locked whatever kind it
            // is; the last branch locks it for every remaining kind as well.
            gridRow.Cells[ColDomeEnabled].Activation = camera.CanConfigureAsDome ? Activation.AllowEdit : Activation.NoEdit;
            gridRow.Cells[ColMaxPreAlarmDuration].Activation = Activation.NoEdit;

            // Recording cameras outside a VSG: audio editable, port list and value set from the
            // PTZ settings, dome cells unlocked only when configured as dome.
            if (camera.IsRecordingAndNoVsgCamera)
            {
                gridRow.Cells[ColAudioDevice].Activation = Activation.AllowEdit;
                // Handlers are detached while the port is written, so this programmatic change is
                // not validated or reported as a user edit. The undo history and pending row
                // update are then discarded, so the row does not start dirty.
                SetUpGridEvents(false);
                gridRow.Cells[ColPort].ValueList = camera.PtzSettings.NumberOfPorts == 1 ? portList1 : portList2;
                // A stored port beyond the list's last index falls back to 0. For example, stored
                // port 1 with a one-port list and no extra entry gives ItemCount 1, and 1 > 0, so
                // the cell shows COM1.
                gridRow.Cells[ColPort].Value = (Port)(camera.PtzSettings.Port > gridRow.Cells[ColPort].ValueList.ItemCount - 1 ? 0 : camera.PtzSettings.Port);
                cameraSettingGrid.ClearUndoHistory();
                gridRow.CancelUpdate();
                if ((bool)dataRow[ColDomeEnabled])
                {
                    gridRow.Cells[ColPort].Activation = Activation.AllowEdit;
                    gridRow.Cells[ColProtocol].ValueList = protocolValueList;
                    gridRow.Cells[ColProtocol].Activation = Activation.AllowEdit;
                    gridRow.Cells[ColDomeAddress].Activation = Activation.AllowEdit;
                }
                else
                {
                    gridRow.Cells[ColPort].Activation = Activation.NoEdit;
                    gridRow.Cells[ColProtocol].Activation = Activation.NoEdit;
                    gridRow.Cells[ColDomeAddress].Activation = Activation.NoEdit;
                }

                SetUpGridEvents(true);
                // Analog cameras on encoders reported by IsVideoJet8000Type cannot change the
                // stream 2 quality.
                if (camera.SelectionType == CameraPageSelection.AnalogCamera &&
                    camera.Encoder.IsVideoJet8000Type())
                {
                    gridRow.Cells[ColLiveQuality].Activation = Activation.NoEdit;
                }
                gridRow.Cells[ColLiveProfile].Activation = Activation.NoEdit;
                gridRow.Cells[ColRecordingProfile].Activation = Activation.NoEdit;
                gridRow.Cells[ColBufferedRecording].Activation = camera.IsBufferedRecordingPossible && camera.SecondaryRecordingTarget == null ? Activation.AllowEdit : Activation.NoEdit;
            }
            else if (camera.IsStreamingGatewayCamera)
            {
                // Streaming-gateway cameras: the name can be edited outside PowerViewer
                // configuration, while codecs, qualities and audio are locked before the
                // live-connect mode decides the rest.
                if (!isPowerViewerConfiguration)
                {
                    gridRow.Cells[ColCamera].Activation = Activation.AllowEdit;
                }
                gridRow.Cells[ColAudioDevice].Activation = Activation.NoEdit;
                gridRow.Cells[ColCodec1].Activation = Activation.NoEdit;
                gridRow.Cells[ColCodec2].Activation = Activation.NoEdit;
                gridRow.Cells[ColDefaultQuality].Activation = Activation.NoEdit;
                gridRow.Cells[ColLiveQuality].Activation = Activation.NoEdit;
                // Vrm mode edits live stream, audio and, if configured as dome, the PTZ cells.
                // Direct mode edits the ONVIF profiles and audio. Any other mode locks all of
                // these, leaving audio at the NoEdit set above.
                switch (camera.LiveConnectMode)
                {
                    case LiveConnectModeEnum.Vrm:
                        gridRow.Cells[ColPort].ValueList = camera.PtzSettings.NumberOfPorts == 1 ? portList1 : portList2;
                        gridRow.Cells[ColLiveStream].Activation = Activation.AllowEdit;
                        gridRow.Cells[ColLiveProfile].Activation = Activation.NoEdit;
                        gridRow.Cells[ColRecordingProfile].Activation = Activation.NoEdit;
                        gridRow.Cells[ColAudioDevice].Activation = Activation.AllowEdit;
                        if ((bool)dataRow[ColDomeEnabled])
                        {
                            gridRow.Cells[ColPort].Activation = Activation.AllowEdit;
                            gridRow.Cells[ColProtocol].Activation = Activation.AllowEdit;
                            gridRow.Cells[ColProtocol].ValueList = protocolValueList;
                            gridRow.Cells[ColDomeAddress].Activation = Activation.AllowEdit;
                        }
                        else
                        {
                            gridRow.Cells[ColPort].Activation = Activation.NoEdit;
                            gridRow.Cells[ColProtocol].Activation = Activation.NoEdit;
                            gridRow.Cells[ColDomeAddress].Activation = Activation.NoEdit;
                        }

                        break;
                    case LiveConnectModeEnum.Direct:
                        gridRow.Cells[ColLiveStream].Activation = Activation.NoEdit;
                        gridRow.Cells[ColLiveProfile].Activation = Activation.AllowEdit;
                        gridRow.Cells[ColRecordingProfile].Activation = Activation.AllowEdit;
                        gridRow.Cells[ColPort].Activation = Activation.NoEdit;
                        gridRow.Cells[ColProtocol].Activation = Activation.NoEdit;
                        gridRow.Cells[ColDomeAddress].Activation = Activation.NoEdit;
                        gridRow.Cells[ColAudioDevice].Activation = Activation.AllowEdit;
                        break;
                    default:
                        gridRow.Cells[ColLiveStream].Activation = Activation.NoEdit;
                        gridRow.Cells[ColLiveProfile].Activation = Activation.NoEdit;
                        gridRow.Cells[ColRecordingProfile].Activation = Activation.NoEdit;
                        gridRow.Cells[ColPort].Activation = Activation.NoEdit;
                        gridRow.Cells[ColProtocol].Activation = Activation.NoEdit;
                        gridRow.Cells[ColDomeAddress].Activation = Activation.NoEdit;
                        break;
                }

                gridRow.Cells[ColBufferedRecording].Activation = camera.IsBufferedRecordingPossible && camera.SecondaryRecordingTarget == null ? Activation.AllowEdit : Activation.NoEdit;
            }
            else if (camera.IsAnyLiveAndNoVsgCamera)
            {
                // Live-only cameras outside a VSG: only the name may change; the live stream can
                // be focused but not changed.
                if (!isPowerViewerConfiguration)
                {
                    gridRow.Cells[ColCamera].Activation = Activation.AllowEdit;
                }
                gridRow.Cells[ColCodec1].Activation = Activation.NoEdit;
                gridRow.Cells[ColLiveQuality].Activation = Activation.NoEdit;
                gridRow.Cells[ColCodec2].Activation = Activation.NoEdit;
                gridRow.Cells[ColDefaultQuality].Activation = Activation.NoEdit;
                gridRow.Cells[ColAudioDevice].Activation = Activation.NoEdit;
                gridRow.Cells[ColPort].Activation = Activation.NoEdit;
                gridRow.Cells[ColProtocol].Activation = Activation.NoEdit;
                gridRow.Cells[ColDomeAddress].Activation = Activation.NoEdit;
                gridRow.Cells[ColLiveProfile].Activation = Activation.NoEdit;
                gridRow.Cells[ColRecordingProfile].Activation = Activation.NoEdit;
                // ActivateOnly lets the user select the cell and read it without changing it.
                gridRow.Cells[ColLiveStream].Activation = Activation.ActivateOnly;
            }
            else if (camera.IsOnvifLiveAndNoVsgCamera)
            {
                // ONVIF live cameras outside a VSG: name and audio can be edited, PTZ and profiles
                // cannot.
                if (!isPowerViewerConfiguration)
                {
                    gridRow.Cells[ColCamera].Activation = Activation.AllowEdit;
                }
                gridRow.Cells[ColAudioDevice].Activation = Activation.AllowEdit;
                gridRow.Cells[ColPort].Activation = Activation.NoEdit;
                gridRow.Cells[ColProtocol].Activation = Activation.NoEdit;
                gridRow.Cells[ColDomeAddress].Activation = Activation.NoEdit;
                gridRow.Cells[ColLiveProfile].Activation = Activation.NoEdit;
                gridRow.Cells[ColRecordingProfile].Activation = Activation.NoEdit;
            }
            else if (camera.IsDvrCamera())
            {
                // DVR cameras: the port is written with the handlers detached, as above. The dome
                // cells stay locked even when configured as dome; in that case the protocol list
                // is rebuilt so the camera's stored protocol can still be displayed.
                SetUpGridEvents(false);

                gridRow.Cells[ColPort].ValueList = camera.PtzSettings.NumberOfPorts == 1 ? portList1 : portList2;
                gridRow.Cells[ColPort].Value = (Port)(camera.PtzSettings.Port > gridRow.Cells[ColPort].ValueList.ItemCount - 1 ? 0 : camera.PtzSettings.Port);
                cameraSettingGrid.ClearUndoHistory();
                gridRow.CancelUpdate();
                if ((bool)dataRow[ColDomeEnabled])
                {
                    gridRow.Cells[ColPort].Activation = Activation.NoEdit;
                    gridRow.Cells[ColProtocol].Activation = Activation.NoEdit;
                    gridRow.Cells[ColDomeAddress].Activation = Activation.NoEdit;
                    gridRow.Cells[ColProtocol].ValueList = RecalculateDomeProtocolList(camera, protocolValueList, protocolProvider);
                }
                else
                {
                    gridRow.Cells[ColPort].Activation = Activation.NoEdit;
                    gridRow.Cells[ColProtocol].Activation = Activation.NoEdit;
                    gridRow.Cells[ColDomeAddress].Activation = Activation.NoEdit;
                }

                SetUpGridEvents(true);

                // The DVR camera's name is read only. Audio is editable unless
                // IsThomsonLineOnvifProxy.
                gridRow.Cells[ColCamera].Activation = Activation.ActivateOnly;
                gridRow.Cells[ColAudioDevice].Activation = camera.IsThomsonLineOnvifProxy ? Activation.NoEdit : Activation.AllowEdit;
                gridRow.Cells[ColLiveProfile].Activation = Activation.NoEdit;
                gridRow.Cells[ColRecordingProfile].Activation = Activation.NoEdit;
            }
            else
            {
                // Any other camera kind: everything camera-specific is locked, including the dome
                // checkbox.
                gridRow.Cells[ColCamera].Activation = Activation.ActivateOnly;
                gridRow.Cells[ColAudioDevice].Activation = Activation.NoEdit;
                gridRow.Cells[ColDomeEnabled].Activation = Activation.NoEdit;
                gridRow.Cells[ColPort].Activation = Activation.NoEdit;
                gridRow.Cells[ColProtocol].Activation = Activation.NoEdit;
                gridRow.Cells[ColDomeAddress].Activation = Activation.NoEdit;
                gridRow.Cells[ColLiveProfile].Activation = Activation.NoEdit;
                gridRow.Cells[ColRecordingProfile].Activation = Activation.NoEdit;
            }

            // Runs for every kind, so recording activation always reflects the camera model. ROI
            // is adjusted here with onlyActivationState true, which changes only whether the box
            // can be edited, never its value.
            UpdateRecordingSettingsActivation(gridRow, camera);
            SynchronizeRoiEnabling(gridRow, dataRow, true, false);
        }

        /// <summary>
        /// Sets which recording cells may be edited from the camera's state. Both target cells are
        /// ActivateOnly. Primary schedule and storage times need IsPrimaryRecordingPossible, and
        /// the secondary ones need IsSecondaryRecordingPossible. The secondary schedule is also
        /// locked under a mirror target, because it then follows the primary one.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        private static void UpdateRecordingSettingsActivation(UltraGridRow gridRow, CameraData camera)
        {
            gridRow.Cells[ColRecordingTarget].Activation = Activation.ActivateOnly;
            gridRow.Cells[ColRecordingTargetSecondary].Activation = Activation.ActivateOnly;
            var settingsActivation = camera.IsPrimaryRecordingPossible ? Activation.AllowEdit : Activation.NoEdit;
            gridRow.Cells[ColScheduledSetting].Activation = settingsActivation;
            gridRow.Cells[ColMinstoragetime].Activation = settingsActivation;
            gridRow.Cells[ColMaxstoragetime].Activation = settingsActivation;
            var settingsActivationSecondary = camera.IsSecondaryRecordingPossible ? Activation.AllowEdit : Activation.NoEdit;
            gridRow.Cells[ColScheduledSettingSecondary].Activation = camera.IsSecondaryRecordingPossible && !IsMirrorRecordingTarget(camera.SecondaryRecordingTarget) ? Activation.AllowEdit : Activation.NoEdit;
            gridRow.Cells[ColMinStorageTimeSecondary].Activation = settingsActivationSecondary;
            gridRow.Cells[ColMaxStorageTimeSecondary].Activation = settingsActivationSecondary;
            gridRow.Cells[ColBufferedRecording].Activation = camera.IsBufferedRecordingEnabled ? Activation.AllowEdit : Activation.NoEdit;
        }

        /// <summary>
        /// True when the target or any of its parents has type Mirror. For example, a target whose
        /// parent is a Mirror target counts as mirrored. A null target returns false.
        /// </summary>
        private static bool IsMirrorRecordingTarget(RecordingTargetData target)
        {
            for (var targetToCheck = target; targetToCheck != null; targetToCheck = targetToCheck.Parent)
            {
                if (targetToCheck.TargetType == RecordingTargetType.Mirror)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns a clone of the shared protocol list, so DVR-specific entries never reach other
        /// rows. With no stored protocol, an empty entry is added. Otherwise the stored protocol is
        /// added if missing, and an empty entry too when the camera had no initial dome protocol.
        /// </summary>
        private static ValueList RecalculateDomeProtocolList(CameraData dvrCameraData, ValueList originalProtocolList, DomeProtocolProvider domeProtocolProvider)
        {
            ValueList newProtcolList = originalProtocolList.Clone();

            string cameraProtocol = dvrCameraData.PtzSettings.Protocol;
            if (string.IsNullOrEmpty(cameraProtocol))
            {
                if (newProtcolList.FindByDataValue(null) == null)
                {
                    newProtcolList.ValueListItems.Add(new ValueListItem(null, string.Empty));
                }
            }
            else
            {
                if (newProtcolList.FindByDataValue(cameraProtocol) == null)
                {
                    newProtcolList.ValueListItems.Add(new ValueListItem(cameraProtocol, domeProtocolProvider.GetDisplayText(cameraProtocol)));
                }

                if (!dvrCameraData.HasInitialDomeProtocol && newProtcolList.FindByDataValue(null) == null)
                {
                    newProtcolList.ValueListItems.Add(new ValueListItem(null, string.Empty));
                }
            }

            return newProtcolList;
        }

        /// <summary>
        /// Attaches (true) or detaches (false) the six edit handlers as a group. Calls must
        /// alternate: attaching twice would run each handler twice per event. Handlers wired in
        /// InitializeComponent are not affected.
        /// </summary>
        private void SetUpGridEvents(bool doEvents)
        {
            if (doEvents)
            {
                cameraSettingGrid.AfterRowActivate += OnCamerasAfterRowActivate;
                cameraSettingGrid.BeforeCellUpdate += OnCamerasBeforeCellUpdate;
                cameraSettingGrid.AfterCellUpdate += OnCamerasAfterCellUpdate;
                cameraSettingGrid.CellChange += OnCamerasCellChange;
                cameraSettingGrid.AfterCellCancelUpdate += OnAfterCellCancelUpdate;
                cameraSettingGrid.CellDataError += OnCamerasCellDataError;
            }
            else
            {
                cameraSettingGrid.AfterRowActivate -= OnCamerasAfterRowActivate;
                cameraSettingGrid.BeforeCellUpdate -= OnCamerasBeforeCellUpdate;
                cameraSettingGrid.AfterCellUpdate -= OnCamerasAfterCellUpdate;
                cameraSettingGrid.CellChange -= OnCamerasCellChange;
                cameraSettingGrid.AfterCellCancelUpdate -= OnAfterCellCancelUpdate;
                cameraSettingGrid.CellDataError -= OnCamerasCellDataError;
            }
        }

        /// <summary>
        /// Passes the data row of the newly active grid row to OnRowActivate.
        /// </summary>
        private void OnCamerasAfterRowActivate(object sender, EventArgs e)
        {
            if (Logger.IsDebugEnabled)
            {
                Logger.Debug("OnCamerasAfterRowActivate");
            }

            UltraDataRow dataRow = cameraSettingGrid.ActiveRow.ListObject as UltraDataRow;
            OnRowActivate(dataRow);
        }

        private bool IsAllegiantPresent()
        {
            return allegiantConfigured;
        }

        /// <summary>
        /// Port entries are 0 for COM1 and, in the two-port list, 1 for COM2. When
        /// allegiantConfigured is set, both lists get one more entry whose value is
        /// MaxStorageTimeValue.
        /// </summary>
        private void LoadComPortValueLists()
        {
            portList1.ValueListItems.Clear();
            portList1.ValueListItems.Add(0, Resource.COM1);
            if (IsAllegiantPresent())
            {
                portList1.ValueListItems.Add(MaxStorageTimeValue, Resource.Allegiant);
            }

            portList2.ValueListItems.Clear();
            portList2.ValueListItems.Add(0, Resource.COM1);
            portList2.ValueListItems.Add(1, Resource.COM2);
            if (IsAllegiantPresent())
            {
                portList2.ValueListItems.Add(MaxStorageTimeValue, Resource.Allegiant);
            }
        }

        /// <summary>
        /// Fills the location tooltip on first hover only; once ToolTipText is set, later hovers
        /// skip the lookup.
        /// </summary>
        private void OnMouseEnterElement(object sender, UIElementEventArgs e)
        {
            UltraGridCell cell = (UltraGridCell)e.Element.GetContext(typeof(UltraGridCell), true);
            if (cell != null && cell.ToolTipText == null && cell.Column.Key == ColLocation)
            {
                var dataRow = cell.Row.ListObject as UltraDataRow;
                if (dataRow == null)
                {
                    return;
                }

                var camera = dataRow.Tag as CameraData;
                if (camera != null)
                {
                    cell.ToolTipText = camera.Location.ToLongString();
                }
            }
        }

        /// <summary>
        /// Only the given cell's row is used. The stream 2 quality stays editable when empty or
        /// modifiable and becomes ActivateOnly otherwise.
        /// </summary>
        private void ActivateLiveQualityCell(UltraGridCell cell)
        {
            var streamQualityData = GetCellValue<StreamQualityData>(cell.Row.Cells[ColLiveQuality]);
            if (streamQualityData == null || streamQualityData.Modifiable)
            {
                cell.Row.Cells[ColLiveQuality].Activation = Activation.AllowEdit;
            }
            else
            {
                cell.Row.Cells[ColLiveQuality].Activation = Activation.ActivateOnly;
            }
        }

        /// <summary>
        /// Prefers the editor's value while the cell is being edited and the entry is valid,
        /// otherwise the committed value. A value that cannot be cast to T gives default(T) instead
        /// of throwing.
        /// </summary>
        private T GetCellValue<T>(UltraGridCell cell)
        {
            object cellValue;
            if (cell.IsInEditMode && cell.EditorResolved.IsValid)
            {
                cellValue = cell.EditorResolved.Value;
            }
            else
            {
                cellValue = cell.Value;
            }

            try
            {
                return (T)cellValue;
            }
            catch
            {
                return default(T);
            }
        }

        /// <summary>
        /// Rebuilds the column's shared value list for the clicked row just before it opens, then
        /// selects the current value. Because a column shares one list across rows, the list always
        /// reflects the last row opened.
        /// </summary>
        private void OnBeforeCellListDropDown(object sender, CancelableCellEventArgs e)
        {
            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("{0} value={1}", e.Cell.Column.Key, e.Cell.Value);
            }

            // Audio: compared case-insensitively; the list is refilled from completeAudioList for
            // this camera only.
            if (string.Compare(e.Cell.Column.Key, ColAudioDevice, true) == 0)
            {
                var row = e.Cell.GetDataRow();
                var camera = row.Tag as CameraData;
                if (camera != null)
                {
                    var audioList = cameraSettingGrid.DisplayLayout.ValueLists[ColAudioList];
                    audioList.ValueListItems.Clear();
                    AddAudioItems(audioList, camera);
                    SelectAudioItem(audioList, e.Cell.Value as AudioData);
                }
            }
            else if (string.Compare(e.Cell.Column.Key, ColCodec1, true) == 0)
            {
                var dataRow = e.Cell.GetDataRow();
                var camera = dataRow.Tag as CameraData;
                if (camera != null && e.Cell.Value is CodecData)
                {
                    var codec1List = cameraSettingGrid.DisplayLayout.ValueLists[ColCodec1];
                    codec1List.ValueListItems.Clear();
                    // A false result means no codec table was found for the encoder. The user is
                    // told the codecs are incompatible, and the list may end up empty.
                    if (!AddCodec1Items(codec1List, camera))
                    {
                        HostMessageBox.BeginInvokeShowInformation(Resource.IncompatibleCodecs);
                    }

                    SelectCodecItem(codec1List, ((CodecData)e.Cell.Value).Codec);
                }
            }
            else if (e.Cell.Column.Key.Equals(ColCodec2, StringComparison.OrdinalIgnoreCase))
            {
                var row = e.Cell.GetDataRow();
                var camera = row.Tag as CameraData;
                if (camera != null && e.Cell.Value is CodecData)
                {
                    var codec1Value = row.GetCellValue(ColCodec1) as CodecData;
                    var codec2List = cameraSettingGrid.DisplayLayout.ValueLists[ColCodec2];
                    codec2List.ValueListItems.Clear();
                    // With a single video stream, or no stream 1 codec, the only choice is the
                    // current value.
                    if (camera.NumberOfVideoStreams == 1 || codec1Value == null)
                    {
                        codec2List.ValueListItems.Add(e.Cell.Value);
                    }
                    else
                    {
                        if (!AddCodec2Items(codec1Value.Codec, codec2List, camera))
                        {
                            HostMessageBox.BeginInvokeShowInformation(Resource.IncompatibleCodecs);
                            // If no codec table was found, the current value is kept as the only
                            // entry, so the user can still pick it again.
                            codec2List.ValueListItems.Add(e.Cell.Value); // give the possibility to change back to original value
                        }
                    }

                    SelectCodecItem(codec2List, ((CodecData)e.Cell.Value).Codec);
                }
            }
            else if (e.Cell.Column.Key.Equals(ColLiveStream, StringComparison.OrdinalIgnoreCase))
            {
                var dataRow = e.Cell.GetDataRow();
                var camera = dataRow.Tag as CameraData;
                if (camera != null)
                {
                    var liveStreamList = cameraSettingGrid.DisplayLayout.ValueLists[ColLiveStream];
                    liveStreamList.ValueListItems.Clear();
                    AddLiveStreamItems(liveStreamList, camera.Encoder);
                    SelectLiveStreamItem(liveStreamList, (LiveStreamData)e.Cell.Value);
                }
            }
            else if (e.Cell.Column.Key == ColLiveProfile)
            {
                var camera = (CameraData)e.Cell.GetDataRow().Tag;
                RecreateLiveOrRecordingProfileDropDown(camera, true);
                SelectLiveOrRecordingProfileItem(camera.OnvifLiveProfile, true);
            }
            // Both profile columns build their drop-down from the camera's own profiles and select
            // the one currently in the model.
            if (e.Cell.Column.Key == ColRecordingProfile)
            {
                var camera = (CameraData)e.Cell.GetDataRow().Tag;
                RecreateLiveOrRecordingProfileDropDown(camera, false);
                SelectLiveOrRecordingProfileItem(camera.OnvifRecordingProfile, false);
            }

            // Storage-time lists are narrowed so the minimum never exceeds the maximum. For
            // example, with MaxStorageTime 30 the minimum list shows only values up to 30; with
            // MaxStorageTime 0 it shows everything. The maximum list keeps values at or above the
            // minimum. Value 0 is always listed, see FillStorageTimeList.
            if (e.Cell.Column.Key == ColMinstoragetime || e.Cell.Column.Key == ColMaxstoragetime || e.Cell.Column.Key == ColMinStorageTimeSecondary || e.Cell.Column.Key == ColMaxStorageTimeSecondary)
            {
                var row = e.Cell.GetDataRow();
                var camera = row.Tag as CameraData;
                if (camera != null)
                {
                    var isMinColumn = e.Cell.Column.Key == ColMinstoragetime || e.Cell.Column.Key == ColMinStorageTimeSecondary;
                    // Fallback filter that hides every value except 0; it is replaced for all four
                    // storage-time keys.
                    Func<int, bool> showValue = value => false;
                    if (e.Cell.Column.Key == ColMinstoragetime)
                    {
                        showValue = value => value <= camera.MaxStorageTime || camera.MaxStorageTime == 0;
                    }
                    else if (e.Cell.Column.Key == ColMaxstoragetime)
                    {
                        showValue = value => value >= camera.MinStorageTime;
                    }
                    else if (e.Cell.Column.Key == ColMinStorageTimeSecondary)
                    {
                        showValue = value => value <= camera.MaxStorageTimeSecondary || camera.MaxStorageTimeSecondary == 0;
                    }
                    else if (e.Cell.Column.Key == ColMaxStorageTimeSecondary)
                    {
                        showValue = value => value >= camera.MinStorageTimeSecondary;
                    }

                    var list = cameraSettingGrid.DisplayLayout.ValueLists[e.Cell.Column.Key];
                    // The cell value is saved before the list is cleared and written back
                    // afterwards, so emptying the list does not lose the current value.
                    var savedValue = e.Cell.Value;
                    list.ValueListItems.Clear();
                    e.Cell.Value = savedValue;
                    FillStorageTimeList(list, isMinColumn, showValue);
                }
            }
        }

        /// <summary>
        /// Adds each predefined storage time that passes the filter, labelled with
        /// GetStorageTimeString. 0 is always added whatever the filter says. The list is returned
        /// so InitCameraGrid can assign it in the same statement.
        /// </summary>
        private static ValueList FillStorageTimeList(ValueList list, bool isMinColumn, Func<int, bool> showValue)
        {
            foreach (var value in CameraData.GetPredefinedStorageTimes(isMinColumn))
            {
                if (value == 0 || showValue(value))
                {
                    list.ValueListItems.Add(value, CameraData.GetStorageTimeString(value, isMinColumn));
                }
            }

            return list;
        }

        /// <summary>
        /// Builds the primary target tree for the clicked row. Analog cameras may choose only Video
        /// targets. Other cameras may choose Remote and Recorder, plus Group when a non-mirror
        /// secondary exists and OperationsMonitor for streaming-gateway cameras.
        /// </summary>
        private void OnBeforePrimaryRecordingTargetTreeDropDown(object sender, DroppingDownEventArgs e)
        {
            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("{0} value={1}", e.Cell.Column.Key, e.Cell.Value);
            }

            var dropDown = (RecordingTargetDropDown)sender;
            dropDown.Clear();

            var dataRow = e.Cell.GetDataRow();
            var camera = dataRow.Tag as CameraData;
            if (camera != null)
            {
                PrepareDropDown(dropDown, camera);
                // Analog cameras keep this true, so mirrored targets stay selectable for them.
                bool allowMirroredTarget = true;
                var allowedTargetTypes = new List<RecordingTargetType>();
                if (camera.SelectionType == CameraPageSelection.AnalogCamera)
                {
                    allowedTargetTypes.Add(RecordingTargetType.Video);
                }
                else
                {
                    allowedTargetTypes.Add(RecordingTargetType.Remote);
                    allowedTargetTypes.Add(RecordingTargetType.Recorder);
                    if (camera.SecondaryRecordingTarget != null && !IsMirrorRecordingTarget(camera.SecondaryRecordingTarget))
                    {
                        allowedTargetTypes.Add(RecordingTargetType.Group);
                    }

                    if (camera.IsStreamingGatewayCamera)
                    {
                        allowedTargetTypes.Add(RecordingTargetType.OperationsMonitor);
                    }

                    // Targets that have a mirror are allowed only when the secondary is empty or
                    // itself mirrored, and buffered recording is off, because choosing one sets
                    // the secondary to that mirror.
                    allowMirroredTarget = (camera.SecondaryRecordingTarget == null || IsMirrorRecordingTarget(camera.SecondaryRecordingTarget)) && !camera.IsBufferedRecording;
                }

                // Passing the current and original targets lets the tree mark both; the filter
                // removes target types the camera may not use.
                dropDown.BuildTree(primaryRecordingTargets, camera.PrimaryRecordingTarget, camera.OriginalPrimaryRecordingTarget, target =>
                                                                                                                                       allowedTargetTypes.Contains(target.TargetType) &&
                                                                                                                                       (target.Mirror == null | allowMirroredTarget));
            }
        }

        /// <summary>
        /// Builds the secondary target tree. A current secondary whose own type is Mirror can only
        /// be swapped for another Mirror. Otherwise Target and Recorder are offered, plus Group
        /// when a primary target exists.
        /// </summary>
        private void OnBeforeSecondaryRecordingTargetTreeDropDown(object sender, DroppingDownEventArgs e)
        {
            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("{0} value={1}", e.Cell.Column.Key, e.Cell.Value);
            }

            var dropDown = (RecordingTargetDropDown)sender;
            dropDown.Clear();

            var dataRow = e.Cell.GetDataRow();
            var camera = dataRow.Tag as CameraData;
            if (camera != null)
            {
                PrepareDropDown(dropDown, camera);
                var allowedTargetTypes = new List<RecordingTargetType>();
                if (camera.SecondaryRecordingTarget != null && camera.SecondaryRecordingTarget.TargetType == RecordingTargetType.Mirror)
                {
                    allowedTargetTypes.Add(RecordingTargetType.Mirror);
                }
                else
                {
                    allowedTargetTypes.Add(RecordingTargetType.Target);
                    allowedTargetTypes.Add(RecordingTargetType.Recorder);
                    if (camera.PrimaryRecordingTarget != null)
                    {
                        allowedTargetTypes.Add(RecordingTargetType.Group);
                    }
                }

                dropDown.BuildTree(secondaryRecordingTargets, camera.SecondaryRecordingTarget, camera.OriginalSecondaryRecordingTarget, target => allowedTargetTypes.Contains(target.TargetType));
            }
        }

        /// <summary>
        /// Chooses which validity flag of a target applies, from the camera kind. It also sets a
        /// notice when the encoder has several cameras; for example, with 4 cameras the message is
        /// formatted with 4, while with 1 camera there is no message.
        /// </summary>
        private static void PrepareDropDown(RecordingTargetDropDown dropDown, CameraData camera)
        {
            if (camera.IsStreamingGatewayCamera)
            {
                dropDown.CheckValidTargetFunc = target => target.TargetForStreamingGatewayCamera;
            }
            else
            {
                dropDown.CheckValidTargetFunc = target => target.TargetForVcsCamera;
            }

            var encoderCameraCount = camera.Encoder.Cameras.Count;
            dropDown.Message = encoderCameraCount == 1 ? null : string.Format(Resource.SettingAffectsMoreCameras, encoderCameraCount);
        }

        /// <summary>
        /// Selects the first entry with the same Stream; if none matches, the selection stays as it
        /// was.
        /// </summary>
        private static void SelectLiveStreamItem(ValueList list, LiveStreamData value)
        {
            for (var i = 0; i < list.ValueListItems.Count; i++)
            {
                if (((LiveStreamData)list.ValueListItems[i].DataValue).Stream == value.Stream)
                {
                    list.SelectedIndex = i;
                    break;
                }
            }
        }

        /// <summary>
        /// A null encoder lists every live-stream value known; otherwise only the values that
        /// encoder supports.
        /// </summary>
        private static void AddLiveStreamItems(ValueList list, EncoderData encoder)
        {
            IList<LiveStreamEnum> possibleValues;
            if (encoder == null)
            {
                possibleValues = EncoderDeviceDataObject.AllPossibleLiveStreamValues();
            }
            else
            {
                possibleValues = encoder.PossibleLiveStreamValues;
            }

            foreach (var possibleValue in possibleValues)
            {
                list.ValueListItems.Add(new LiveStreamData(possibleValue));
            }
        }

        /// <summary>
        /// Selects the no-audio entry for a null value, otherwise the entry with the same
        /// DataObjectId; the loop stops at the first match.
        /// </summary>
        private static void SelectAudioItem(ValueList audioList, AudioData audio)
        {
            for (var i = 0; i < audioList.ValueListItems.Count; i++)
            {
                var item = audioList.ValueListItems[i];
                if (audio == null)
                {
                    if (item.DataValue == null)
                    {
                        audioList.SelectedIndex = i;
                        break;
                    }
                }
                else
                {
                    if (item.DataValue != null)
                    {
                        if (((AudioData)item.DataValue).DataObjectId.Equals(audio.DataObjectId))
                        {
                            audioList.SelectedIndex = i;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Without cross audio, the camera is offered only no-audio and the audio device with the
        /// same network address and input number. With cross audio, the full list is offered except
        /// audio for which IsDibosAudio is true on cameras where IsDibosCamera is false, and audio
        /// for which IsVrmAudio is true on cameras where IsNvrCamera is true.
        /// </summary>
        private void AddAudioItems(ValueList audioList, CameraData camera)
        {
            if (!camera.IsCrossAudioSupported())
            {
                audioList.ValueListItems.Clear();
                audioList.ValueListItems.Add(GetNullAudio());
                var relAudio = GetRelatingAudio(camera);
                if (relAudio != null)
                {
                    audioList.ValueListItems.Add(relAudio);
                    Logger.DebugFormat("non cross audio {0}", relAudio.DisplayName);
                }
            }
            else
            {
                audioList.ValueListItems.Clear();
                foreach (var item in completeAudioList)
                {
                    var vms = (AudioData)item.DataValue;
                    // The no-audio entry (null DataValue) passes both filters, so it is always
                    // offered.
                    if (vms != null && vms.IsDibosAudio && !camera.IsDibosCamera())
                    {
                        continue;
                    }

                    if (vms != null && vms.IsVrmAudio && camera.IsNvrCamera())
                    {
                        continue;
                    }

                    Logger.DebugFormat("cross audio {0}", item.DisplayText);
                    audioList.ValueListItems.Add(item);
                }
            }
        }

        /// <summary>
        /// Returns the first device whose network address and input number both match the camera,
        /// or null when none does.
        /// </summary>
        private AudioData GetRelatingAudio(CameraData camera)
        {
            foreach (var item in completeAudioList)
            {
                if (item.DataValue != null)
                {
                    var audio = (AudioData)item.DataValue;
                    if (camera.NetworkAddress.Equals(audio.NetworkAddress) && camera.InputNumber == audio.InputNumber)
                    {
                        return audio;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Selects the first entry whose codec equals the given value; nothing changes when no
        /// entry matches.
        /// </summary>
        private static void SelectCodecItem(ValueList codecList, int profile)
        {
            for (var i = 0; i < codecList.ValueListItems.Count; i++)
            {
                var item = codecList.ValueListItems[i];
                if (((CodecData)item.DataValue).Codec == profile)
                {
                    codecList.SelectedIndex = i;
                    break;
                }
            }
        }

        /// <summary>
        /// Fills the stream 1 choices. A camera with its own codec pairs offers each distinct
        /// first-stream codec; for example, pairs (1,2), (1,3) and (4,2) give 1 and 4. Otherwise
        /// the device factory's codec table is used, first for the encoder's own variant and then
        /// for the variant GetVariantId returns. Returns false when neither source gives a table.
        /// </summary>
        private static bool AddCodec1Items(ValueList codecList, CameraData camera)
        {
            var encoder = camera.Encoder;
            var result = true;
            var list = new List<CodecData>();
            if (camera.CodecList.Count > 0)
            {
                foreach (var valueUint in
                    camera.CodecList.GroupBy(a => a.CodecStream1).Select(a => a.Key))
                {
                    list.Add(new CodecData((int)valueUint, false, encoder.UsesH265));
                }
            }
            else
            {
                ICollection<int> codec1 = null;

                var descriptor = new DeviceDescriptor(encoder.DeviceType, encoder.HasAudio, encoder.VariantId);

                VideoCodecList codecs;
                if (VcsDeviceFactory.Instance.TryGetEncoderCodecs(descriptor, out codecs))
                {
                    codec1 = codecs.GetCodec1();
                }
                else
                {
                    int variantId = 0;
                    if (VcsDeviceFactory.Instance.GetVariantId(encoder.DeviceType, encoder.HasAudio, out variantId) &&
                        VcsDeviceFactory.Instance.TryGetEncoderCodecs(new DeviceDescriptor(encoder.DeviceType, encoder.HasAudio, variantId), out codecs))
                    {
                        codec1 = codecs.GetCodec1();
                    }
                }

                if (codec1 == null)
                {
                    codec1 = new int[] {};
                    result = false;
                }

                foreach (var value in codec1)
                {
                    list.Add(new CodecData(value, false, encoder.UsesH265));
                }
            }

            // Sorted with CompareCodecs, so ScaledProfile comes first and the rest follow their
            // display text.
            list.Sort(CompareCodecs);
            foreach (var codec in list)
            {
                codecList.ValueListItems.Add(codec);
            }

            return result;
        }

        /// <summary>
        /// Fills the stream 2 choices allowed with the given stream 1 codec; for example, pairs
        /// (1,2), (1,3), (4,2) with codec1 1 give 2 and 3. Returns false only when the
        /// device-factory path finds no table. The pair path returns true even when it yields
        /// nothing.
        /// </summary>
        private static bool AddCodec2Items(int codec1, ValueList codecList, CameraData camera)
        {
            var result = true;
            var list = new List<CodecData>();
            if (camera.CodecList.Count > 0)
            {
                foreach (var value in camera.CodecList)
                {
                    if (codec1 == value.CodecStream1)
                    {
                        list.Add(new CodecData((int)value.CodecStream2, false, camera.Encoder.UsesH265));
                    }
                }
            }
            else
            {
                var codec2 = GetCodec2List(camera, codec1);
                if (codec2 == null)
                {
                    codec2 = new int[] {};
                    result = false;
                }

                foreach (var value in codec2)
                {
                    list.Add(new CodecData(value, false, camera.Encoder.UsesH265));
                }
            }

            list.Sort(CompareCodecs);
            foreach (var codec in list)
            {
                codecList.ValueListItems.Add(codec);
            }

            return result;
        }

        /// <summary>
        /// Equal codecs compare equal. ScaledProfile on the left sorts first. All other cases
        /// compare the ToString texts.
        /// </summary>
        private static int CompareCodecs(CodecData a, CodecData b)
        {
            if (a.Codec == b.Codec)
            {
                return 0;
            }

            if (a.Codec == ScaledProfile)
            {
                return -1;
            }

            return a.ToString().CompareTo(b.ToString());
        }

        /// <summary>
        /// Stream 2 codecs allowed with the given stream 1 codec, from the camera's pairs or from
        /// the device factory with the same variant fallback. Returns null when no table is found
        /// or the camera is null.
        /// </summary>
        private static ICollection<int> GetCodec2List(CameraData camera, int codec1)
        {
            ICollection<int> value = null;
            if (camera != null)
            {
                if (camera.CodecList.Count > 0)
                {
                    return camera.CodecList.Where(a => a.CodecStream1 == codec1).Select(a => (int)a.CodecStream2).ToList();
                }

                var descriptor = new DeviceDescriptor(camera.Encoder.DeviceType, camera.Encoder.HasAudio, camera.Encoder.VariantId);
                VideoCodecList codecs;
                if (VcsDeviceFactory.Instance.TryGetEncoderCodecs(descriptor, out codecs))
                {
                    value = codecs.GetCodec2(codec1);
                }
                else
                {
                    int variantId = 0;
                    if (VcsDeviceFactory.Instance.GetVariantId(camera.Encoder.DeviceType, camera.Encoder.HasAudio, out variantId) &&
                        VcsDeviceFactory.Instance.TryGetEncoderCodecs(new DeviceDescriptor(camera.Encoder.DeviceType, camera.Encoder.HasAudio, variantId), out codecs))
                    {
                        value = codecs.GetCodec2(codec1);
                    }
                }
            }

            return value;
        }

        /// <summary>
        /// First stream 2 codec paired with the given stream 1 codec. The pair path throws if no
        /// pair starts with that codec. The device-factory path tries only the encoder's own
        /// variant; when that fails, or the camera is null, the constant 65535 is returned.
        /// </summary>
        private static int GetFirstFromCodec2(CameraData camera, int codec1)
        {
            if (camera != null)
            {
                if (camera.CodecList.Count > 0)
                {
                    return camera.CodecList.Where(a => a.CodecStream1 == codec1).Select(a => (int)a.CodecStream2).First();
                }

                var descriptor = new DeviceDescriptor(camera.Encoder.DeviceType, camera.Encoder.HasAudio, camera.Encoder.VariantId);
                VideoCodecList codecs;
                if (VcsDeviceFactory.Instance.TryGetEncoderCodecs(descriptor, out codecs))
                {
                    return codecs.GetFirstFromCodec2(codec1);
                }
            }

            return 65535;
        }

        /// <summary>
        /// Whether the camera may use this stream 1 codec, checked against its pairs or the device
        /// factory's codec table with the variant fallback. No table at all means false.
        /// </summary>
        private static bool IsCodec1ItemPossible(int profile, CameraData camera)
        {
            if (camera.CodecList.Count > 0)
            {
                return camera.CodecList.Find(a => a.CodecStream1 == profile) != null;
            }

            ICollection<int> value = null;
            var descriptor = new DeviceDescriptor(camera.Encoder.DeviceType, camera.Encoder.HasAudio, camera.Encoder.VariantId);
            VideoCodecList codecs;
            if (VcsDeviceFactory.Instance.TryGetEncoderCodecs(descriptor, out codecs))
            {
                value = codecs.GetCodec1();
            }
            else
            {
                int variantId = 0;
                if (VcsDeviceFactory.Instance.GetVariantId(camera.Encoder.DeviceType, camera.Encoder.HasAudio, out variantId) &&
                    VcsDeviceFactory.Instance.TryGetEncoderCodecs(new DeviceDescriptor(camera.Encoder.DeviceType, camera.Encoder.HasAudio, variantId), out codecs))
                {
                    value = codecs.GetCodec1();
                }
            }

            if (value == null)
            {
                value = new int[] {};
            }

            foreach (var codec in value)
            {
                if (profile == codec)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Whether the combination of the two codecs is allowed, checked against the camera's pairs
        /// or the device-factory table for that stream 1 codec. No table means false.
        /// </summary>
        private static bool IsCodec2ItemPossible(int codec1, int profile, CameraData camera)
        {
            if (camera.CodecList.Count > 0)
            {
                return camera.CodecList.Find(a => a.CodecStream1 == codec1 && a.CodecStream2 == profile) != null;
            }

            var descriptor = new DeviceDescriptor(camera.Encoder.DeviceType, camera.Encoder.HasAudio, camera.Encoder.VariantId);
            VideoCodecList codecs;
            ICollection<int> value = null;

            if (VcsDeviceFactory.Instance.TryGetEncoderCodecs(descriptor, out codecs))
            {
                value = codecs.GetCodec2(codec1);
            }
            else
            {
                int variantId = 0;
                if (VcsDeviceFactory.Instance.GetVariantId(camera.Encoder.DeviceType, camera.Encoder.HasAudio, out variantId) &&
                    VcsDeviceFactory.Instance.TryGetEncoderCodecs(new DeviceDescriptor(camera.Encoder.DeviceType, camera.Encoder.HasAudio, variantId), out codecs))
                {
                    value = codecs.GetCodec2(codec1);
                }
            }

            if (value == null)
            {
                value = new int[] {};
            }

            foreach (var codec in value)
            {
                if (profile == codec)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Leaves edit mode and commits the row as soon as a list closes, so the choice is
        /// validated and applied at once instead of on focus loss.
        /// </summary>
        private void OnAfterCellListCloseUp(object sender, CellEventArgs e)
        {
            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("{0} value={1}", e.Cell.Column.Key, e.Cell.Value);
            }

            Grid.PerformAction(UltraGridAction.ExitEditMode);
            Grid.PerformAction(UltraGridAction.CommitRow);
        }

        /// <summary>
        /// Keeps Codec2 when the pair is still allowed and returns null. Otherwise it reports and
        /// writes the first allowed stream 2 codec and returns it, so the caller can adjust the
        /// stream 2 quality.
        /// </summary>
        private CodecData SynchronizeCodec1WithCodec2(UltraDataRow row, CameraData camera, CodecData codec1Value, CodecData codec2Value)
        {
            if (!IsCodec2ItemPossible(codec1Value.Codec, codec2Value.Codec, camera))
            {
                var newCodec2 = new CodecData(GetFirstFromCodec2(camera, codec1Value.Codec), false, camera.Encoder.UsesH265);
                OnAfterCellUpdate(ColCodec2, newCodec2, row);
                row.SetCellValue(ColCodec2, newCodec2);
                return newCodec2;
            }

            return null;
        }

        /// <summary>
        /// Keeps the stream 2 quality but rebuilds its modifiable flag: false when Codec2 is
        /// ScaledProfile, true otherwise. A non-modifiable quality makes ActivateLiveQualityCell
        /// set the cell to ActivateOnly, and VerifyCellValue refuses edits to it.
        /// </summary>
        private void SynchronizeCodec2WithStream2Quality(UltraDataRow row, CodecData codec2Value, StreamQualityData stream2Data)
        {
            StreamQualityData newStream2Data;
            if (codec2Value.Codec == ScaledProfile)
            {
                newStream2Data = new StreamQualityData(stream2Data.Quality, false);
            }
            else
            {
                newStream2Data = new StreamQualityData(stream2Data.Quality, true);
            }

            OnAfterCellUpdate(ColLiveQuality, newStream2Data, row);
            row.SetCellValue(ColLiveQuality, newStream2Data);
        }

        /// <summary>
        /// Keeps dome and ROI from both being on. The column just ticked wins: ticking DomeEnabled
        /// clears ROI, and ticking ROI clears DomeEnabled. Ticking ROI also sets the protocol to
        /// protocolProvider.RoiProtocol unless it is already that value.
        /// </summary>
        private void SynchronizeRoiDomeEnabling(string colKey, UltraDataRow dataRow)
        {
            var configuredAsDome = dataRow.GetCellValue(ColDomeEnabled) as bool?;
            var roiEnabled = dataRow.GetCellValue(ColRoiEnabled) as bool?;
            var oldDomeProtocol = dataRow.GetCellValue(ColProtocol) as string;
            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("domeEnabled={0} roiEnabled={1}", configuredAsDome, roiEnabled);
            }

            if (configuredAsDome.HasValue && roiEnabled.HasValue && configuredAsDome.Value && roiEnabled.Value)
            {
                if (colKey == ColDomeEnabled)
                {
                    OnAfterCellUpdate(ColRoiEnabled, false, dataRow);
                    dataRow.SetCellValue(ColRoiEnabled, false);
                }

                if (colKey == ColRoiEnabled)
                {
                    OnAfterCellUpdate(ColDomeEnabled, false, dataRow);
                    dataRow.SetCellValue(ColDomeEnabled, false);
                }
            }

            if (roiEnabled.HasValue && roiEnabled.Value && colKey == ColRoiEnabled)
            {
                string roiProtocol = protocolProvider.RoiProtocol;
                if (string.IsNullOrEmpty(oldDomeProtocol) || !roiProtocol.Equals(oldDomeProtocol))
                {
                    OnAfterCellUpdate(ColProtocol, roiProtocol, dataRow);
                    dataRow.SetCellValue(ColProtocol, roiProtocol);
                }
            }
        }

        /// <summary>
        /// Decides whether ROI can be used on this row. ROI is allowed only when Codec2 holds 10,
        /// the live stream is Stream2, and the primary schedule records nothing from stream 2. The
        /// casts assume the live-stream, codec and dome cells all hold values.
        /// </summary>
        private void SynchronizeRoiEnabling(UltraGridRow gridRow, UltraDataRow dataRow, bool onlyActivationState, bool enableByDefault)
        {
            var cameraData = dataRow.Tag as CameraData;
            if (cameraData == null)
            {
                return;
            }

            var scheduledSetting = cameraData.ScheduledSetting;
            var liveStreamData = (LiveStreamData)dataRow.GetCellValue(ColLiveStream);
            var codec2Data = (CodecData)dataRow.GetCellValue(ColCodec2);
            var domeEnabled = (bool)dataRow.GetCellValue(ColDomeEnabled);
            var domeProtocol = dataRow.GetCellValue(ColProtocol) as string;
            // For example, Codec2 holding 10 makes this false; any other codec value makes it true
            // and rules ROI out.
            bool scaledProfileInUse = codec2Data.Codec != 10;
            bool liveStreamMjpegInUse = liveStreamData.Stream != LiveStreamEnum.Stream2;
            // The schedule is read from the camera model rather than the cell, so a new schedule
            // must have been reported before this runs.
            bool roiUsesStream2Recording = IsStream2Recording(cameraData, scheduledSetting);
            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("Camera={0} liveStreamData={1} codec2Data={2} onlyActivationState={3} configuredAsDome={4} domeProtocol={5} isStream2Recording={6}", cameraData.NetworkAddress,
                                   liveStreamData, codec2Data, onlyActivationState, domeEnabled, domeProtocol, roiUsesStream2Recording);
            }

            // When ROI is ruled out, the box is locked. Unless only the activation is being set,
            // ROI is also reported and written as off.
            if (scaledProfileInUse || liveStreamMjpegInUse || roiUsesStream2Recording)
            {
                if (onlyActivationState)
                {
                    gridRow.Cells[ColRoiEnabled].Activation = Activation.NoEdit;
                }
                else
                {
                    OnAfterCellUpdate(ColRoiEnabled, false, dataRow);
                    dataRow.SetCellValue(ColRoiEnabled, false);
                    gridRow.Cells[ColRoiEnabled].Activation = Activation.NoEdit;
                }
            }

            // When ROI is allowed, the box is unlocked. If enableByDefault is set, the row is not
            // a dome and values may change, ROI is switched on and the protocol moved to the ROI
            // protocol.
            if (!scaledProfileInUse && !liveStreamMjpegInUse && !roiUsesStream2Recording)
            {
                gridRow.Cells[ColRoiEnabled].Activation = Activation.AllowEdit;
                if (enableByDefault && !domeEnabled && !onlyActivationState)
                {
                    OnAfterCellUpdate(ColRoiEnabled, true, dataRow);
                    dataRow.SetCellValue(ColRoiEnabled, true);
                    string roiProtocol = protocolProvider.RoiProtocol;
                    if (string.IsNullOrEmpty(domeProtocol) || !protocolProvider.RoiProtocol.Equals(domeProtocol))
                    {
                        OnAfterCellUpdate(ColProtocol, roiProtocol, dataRow);
                        dataRow.SetCellValue(ColProtocol, roiProtocol);
                    }
                }
            }
        }

        /// <summary>
        /// True when any item of the schedule, for this encoder type, records continuously or on
        /// alarm from stream 2. A null schedule gives false.
        /// </summary>
        private static bool IsStream2Recording(CameraData cameraData, ScheduledSettingData scheduledSettingData)
        {
            if (scheduledSettingData != null)
            {
                var encoderType = cameraData.Encoder.EncoderType;
                foreach (ScheduledSettingItem scheduledSettingItem in scheduledSettingData.GetAllScheduledSettingsItems(encoderType))
                {
                    if (scheduledSettingItem.Recording && scheduledSettingItem.RecordingStream == RecordingStreamEnum.Stream2)
                    {
                        return true;
                    }

                    if (scheduledSettingItem.AlarmRecording && scheduledSettingItem.AlarmStream == RecordingStreamEnum.Stream2)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Sets cancel for a proposed cell value, showing messages where needed. Number must not
        /// come here; it is handled in OnCamerasBeforeCellUpdate and throws here. Columns without a
        /// rule keep the cancel value passed in.
        /// </summary>
        private void VerifyCellValue(UltraGridCell cell, object newValue, ref bool cancel)
        {
            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("cell={0} value={1}-{2} valueType={3}", cell.Column.Key, cell.Value, newValue != null ? newValue.ToString() : "null", newValue != null ? newValue.GetType().ToString() : "null");
            }

            if (cell.Column.Key == ColNumber)
            {
                throw new InvalidOperationException("column " + cell.Column.Key + " must not be called within VerifyCellValue");
            }

            if (cell.Column.Key == ColCamera)
            {
                var camera = cell.GetDataRow().Tag as CameraData;
                var name = newValue as string;
                // The name check receives whether the encoder's chip set is Nvr, which may change
                // what names are accepted.
                cancel = !VerifyCameraName(name, (camera != null) && (camera.Encoder.EncoderType.ChipSet == ChipSet.Nvr));
            }
            else if (cell.Column.Key == ColCameraComment)
            {
                cancel = !VerifyCameraComment(newValue as string);
            }
            else if (cell.Column.Key == ColMinstoragetime)
            {
                // A minimum may not exceed the current maximum unless the maximum is 0, and must
                // be between 0 and MaxStorageTimeValue. For example, maximum 30 with new minimum
                // 40 is refused, while maximum 0 allows any minimum up to 9999.
                int maxStorageTime = (int)((UltraDataRow)cell.Row.ListObject)[ColMaxstoragetime];
                cancel = newValue == null || ((maxStorageTime < (int)newValue) && maxStorageTime != 0) || (int)newValue > MaxStorageTimeValue || (int)newValue < 0;
            }
            else if (cell.Column.Key == ColMaxstoragetime)
            {
                // A maximum may not be below the current minimum unless it is 0, and may not
                // exceed MaxStorageTimeValue. For example, minimum 10 with new maximum 5 is
                // refused, while a new maximum of 0 is accepted.
                int minStorageTime = (int)((UltraDataRow)cell.Row.ListObject)[ColMinstoragetime];
                cancel = newValue == null || (minStorageTime > (int)newValue && (int)newValue != 0) || (int)newValue > MaxStorageTimeValue;
            }
            else if (cell.Column.Key == ColMinStorageTimeSecondary)
            {
                // Same bounds as the primary minimum, applied to the secondary pair.
                int maxStorageTimeSecondary = (int)((UltraDataRow)cell.Row.ListObject)[ColMaxStorageTimeSecondary];
                cancel = newValue == null || ((maxStorageTimeSecondary < (int)newValue) && maxStorageTimeSecondary != 0) || (int)newValue > MaxStorageTimeValue || (int)newValue < 0;
            }
            else if (cell.Column.Key == ColMaxStorageTimeSecondary)
            {
                // Same bounds as the primary maximum, applied to the secondary pair.
                int minStorageTimeSecondary = (int)((UltraDataRow)cell.Row.ListObject)[ColMinStorageTimeSecondary];
                cancel = newValue == null || (minStorageTimeSecondary > (int)newValue && (int)newValue != 0) || (int)newValue > MaxStorageTimeValue;
            }
            else if (cell.Column.Key.Equals(ColCodec1, StringComparison.OrdinalIgnoreCase))
            {
                var camera = cell.GetDataRow().Tag as CameraData;

                // A stream 1 codec the camera cannot use is refused with a message; during a paste
                // the message is shown once.
                if (newValue != null && !(newValue is DBNull)
                    && camera != null && !IsCodec1ItemPossible(((CodecData)newValue).Codec, camera))
                {
                    cancel = true;
                    if (!updateFailed)
                    {
                        if (updateStarted)
                        {
                            updateFailed = true;
                        }

                        HostMessageBox.BeginInvokeShowInformation(Resource.NotAllCopied);
                    }
                }
            }
            else if (cell.Column.Key.Equals(ColCodec2, StringComparison.OrdinalIgnoreCase))
            {
                var row = cell.GetDataRow();
                var camera = row.Tag as CameraData;
                if (newValue != null && !(newValue is DBNull)
                    && camera != null && !IsCodec2ItemPossible(((CodecData)row.GetCellValue(ColCodec1)).Codec, ((CodecData)newValue).Codec, camera))
                {
                    cancel = true;
                    if (!updateFailed)
                    {
                        if (updateStarted)
                        {
                            updateFailed = true;
                        }

                        HostMessageBox.BeginInvokeShowInformation(Resource.NotAllCopied);
                    }
                }
            }
            else if (cell.Column.Key == ColDefaultQuality)
            {
                // An empty quality is refused without a message. Otherwise the owner can veto it
                // through CheckQuality for stream 1.
                var qualityData = newValue as QualityData;
                if (qualityData == null || qualityData.IsNull)
                {
                    cancel = true;
                    return;
                }

                var camera = cell.GetDataRow().Tag as CameraData;
                if (camera != null && !OnCheckQuality(camera, qualityData, 1))
                {
                    cancel = true;
                    if (!updateFailed)
                    {
                        if (updateStarted)
                        {
                            updateFailed = true;
                        }

                        HostMessageBox.BeginInvokeShowInformation(Resource.TooManyQualities);
                    }
                }

                // On encoders whose DevicePlatformId is VJ, a quality with GroupVersion2 is
                // refused with a message naming the encoder.
                if (camera != null && camera.Encoder.DevicePlatformId == DevicePlatformEnum.VJ)
                {
                    var qualitySettings = newValue as QualityData;
                    if (qualitySettings != null && qualitySettings.GroupVersion2)
                    {
                        cancel = true;
                        if (!updateFailed)
                        {
                            if (updateStarted)
                            {
                                updateFailed = true;
                            }

                            HostMessageBox.BeginInvokeShowInformation(string.Format(Resource.EditEncoderNecessary, camera.Encoder.EncoderName));
                        }
                    }
                }
            }
            else if (cell.Column.Key == ColLiveQuality)
            {
                if (newValue != null)
                {
                    // Refused silently when the current stream 2 quality is locked, or when the
                    // new value is not a modifiable StreamQualityData; then the owner check and
                    // the VJ check run as for stream 1, using stream number 2.
                    var cellStreamQualityData = cell.Value as StreamQualityData;
                    if (cellStreamQualityData != null && !cellStreamQualityData.Modifiable)
                    {
                        cancel = true;
                        return;
                    }

                    var newStreamQualityData = newValue as StreamQualityData;
                    if (newStreamQualityData == null || !newStreamQualityData.Modifiable)
                    {
                        cancel = true;
                        return;
                    }

                    var camera = cell.GetDataRow().Tag as CameraData;
                    if (camera != null && !OnCheckQuality(camera, newStreamQualityData.Quality, 2))
                    {
                        cancel = true;
                        if (!updateFailed)
                        {
                            if (updateStarted)
                            {
                                updateFailed = true;
                            }

                            HostMessageBox.BeginInvokeShowInformation(Resource.TooManyQualities);
                        }
                    }

                    if (camera != null && camera.Encoder.DevicePlatformId == DevicePlatformEnum.VJ)
                    {
                        if (newStreamQualityData.Quality.GroupVersion2)
                        {
                            cancel = true;
                            if (!updateFailed)
                            {
                                if (updateStarted)
                                {
                                    updateFailed = true;
                                }

                                HostMessageBox.BeginInvokeShowInformation(string.Format(Resource.EditEncoderNecessary, camera.Encoder.EncoderName));
                            }
                        }
                    }
                }
            }
            else if (cell.Column.Key.Equals(ColLiveStream, StringComparison.OrdinalIgnoreCase))
            {
                var camera = cell.GetDataRow().Tag as CameraData;
                // A live stream the encoder does not support is refused with the paste-aware
                // message.
                if (newValue != null && camera != null && !camera.Encoder.IsLiveStreamPossible(((LiveStreamData)newValue).Stream))
                {
                    cancel = true;
                    if (!updateFailed)
                    {
                        if (updateStarted)
                        {
                            updateFailed = true;
                        }

                        HostMessageBox.BeginInvokeShowInformation(Resource.NotAllCopied);
                    }
                }
            }
            else if (cell.Column.Key == ColScheduledSetting)
            {
                var camera = cell.GetDataRow().Tag as CameraData;
                // DBNull is refused silently. Otherwise the owner checks the new primary schedule
                // together with the current secondary one.
                if (newValue is DBNull)
                {
                    cancel = true;
                    return;
                }

                if (newValue != null && camera != null && !OnCheckSetting(camera, (ScheduledSettingData)newValue, camera.ScheduledSettingSecondary))
                {
                    cancel = true;
                    if (!updateFailed)
                    {
                        if (updateStarted)
                        {
                            updateFailed = true;
                        }

                        HostMessageBox.BeginInvokeShowInformation(Resource.TooManyQualities);
                    }
                }
            }
            else if (cell.Column.Key == ColScheduledSettingSecondary)
            {
                var camera = cell.GetDataRow().Tag as CameraData;
                if (newValue is DBNull)
                {
                    cancel = true;
                    return;
                }

                if (newValue != null && camera != null)
                {
                    // Under a mirror target the secondary schedule follows the primary, so a
                    // direct edit is refused silently; otherwise the owner checks it paired with
                    // the current primary schedule.
                    if (IsMirrorRecordingTarget(camera.SecondaryRecordingTarget))
                    {
                        cancel = true;
                        return;
                    }

                    if (!OnCheckSetting(camera, camera.ScheduledSetting, (ScheduledSettingData)newValue))
                    {
                        cancel = true;
                        if (!updateFailed)
                        {
                            if (updateStarted)
                            {
                                updateFailed = true;
                            }

                            HostMessageBox.BeginInvokeShowInformation(Resource.TooManyQualities);
                        }
                    }
                }
            }
            else if (cell.Column.Key == ColRecordingTarget)
            {
                var camera = cell.GetDataRow().Tag as CameraData;
                var target = newValue as RecordingTargetData;
                // The recording-loss warning is only needed when the camera had an original target
                // and its encoder has not been warned yet. Clearing the target uses one message,
                // and moving to a target under a different parent uses another; a target under the
                // same parent needs no warning.
                if (camera != null && camera.OriginalPrimaryRecordingTarget != null && !recordingLossWarningShown.Contains(camera.Encoder))
                {
                    string message = null;
                    if (target == null)
                    {
                        message = Resource.RecordingLossWarningMessageAfterClear;
                    }
                    else if (target.Parent != camera.OriginalPrimaryRecordingTarget.Parent)
                    {
                        message = Resource.RecordingLossWarningMessage;
                    }

                    // Cancel in the dialog refuses the edit. OK records the encoder, so later
                    // edits for any camera on that encoder are not warned again until SetListData.
                    cancel = message != null && HostMessageBox.ShowExclamationOKCancel(message) == DialogResult.Cancel;
                    if (message != null && !cancel)
                    {
                        recordingLossWarningShown.Add(camera.Encoder);
                    }
                }
            }
            else if (cell.Column.Key == ColRecordingTargetSecondary)
            {
                // Same warning logic for the secondary target, sharing recordingLossWarningShown
                // with the primary.
                var camera = cell.GetDataRow().Tag as CameraData;
                var target = newValue as RecordingTargetData;
                if (camera != null && camera.OriginalSecondaryRecordingTarget != null && !recordingLossWarningShown.Contains(camera.Encoder))
                {
                    string message = null;
                    if (target == null)
                    {
                        message = Resource.RecordingLossWarningMessageAfterClear;
                    }
                    else if (target.Parent != camera.OriginalSecondaryRecordingTarget.Parent)
                    {
                        message = Resource.RecordingLossWarningMessage;
                    }

                    cancel = message != null && HostMessageBox.ShowExclamationOKCancel(message) == DialogResult.Cancel;
                    if (message != null && !cancel)
                    {
                        recordingLossWarningShown.Add(camera.Encoder);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the dome cells after DomeEnabled changes. It is called after OnAfterCellUpdate and
        /// reads PtzSettings.IsDome from the model. A null camera or encoder leaves the row as it
        /// is.
        /// </summary>
        private void EnableDomeCells(UltraGridRow row, CameraData camera)
        {
            if (camera == null || camera.Encoder == null)
            {
                return;
            }

            if (camera.PtzSettings.IsDome)
            {
                // ONVIF encoders, ONVIF VSG cameras and cameras without a dome protocol keep all
                // three cells locked. An ONVIF VSG camera with an empty protocol gets the ONVIF
                // provider's default.
                if (camera.Encoder.IsOnvifEncoder || camera.IsOnvifVsgCamera || !camera.HasDomeProtocol)
                {
                    if (camera.IsOnvifVsgCamera && row.Cells[ColProtocol].Value == DBNull.Value)
                    {
                        row.Cells[ColProtocol].Value = onvifProtocolProvider.Default;
                    }

                    row.Cells[ColPort].Activation = Activation.NoEdit;
                    row.Cells[ColProtocol].Activation = Activation.NoEdit;
                    row.Cells[ColDomeAddress].Activation = Activation.NoEdit;
                    return;
                }

                // A port list and COM1 are assigned only when the cell has no list yet, so a port
                // chosen earlier is kept.
                if (camera.PtzSettings.AllowComPorts)
                {
                    if (row.Cells[ColPort].ValueList == null)
                    {
                        row.Cells[ColPort].ValueList = camera.PtzSettings.NumberOfPorts == 1 ? portList1 : portList2;
                        row.Cells[ColPort].Value = Port.COM1;
                    }

                    row.Cells[ColPort].Activation = Activation.AllowEdit;
                }

                // The protocol list is assigned once. DVR cameras get the recalculated clone
                // showing their stored protocol, while other cameras get the shared list and the
                // provider's default protocol.
                if (row.Cells[ColProtocol].ValueList == null)
                {
                    if (camera.IsDvrCamera())
                    {
                        row.Cells[ColProtocol].ValueList = RecalculateDomeProtocolList(camera, protocolValueList, protocolProvider);
                        row.Cells[ColProtocol].Value = camera.PtzSettings.Protocol;
                    }
                    else
                    {
                        row.Cells[ColProtocol].ValueList = protocolValueList;
                        row.Cells[ColProtocol].Value = protocolProvider.Default;
                    }
                }

                row.Cells[ColProtocol].Activation = Activation.AllowEdit;
                row.Cells[ColDomeAddress].Value = camera.PtzSettings.PtzAddress;
                row.Cells[ColDomeAddress].Activation = Activation.AllowEdit;
            }
            else
            {
                row.Cells[ColPort].Activation = Activation.NoEdit;
                row.Cells[ColProtocol].Activation = Activation.NoEdit;
                row.Cells[ColDomeAddress].Activation = Activation.NoEdit;
            }
        }

        /// <summary>
        /// After a protocol change on a dome, existing aux commands are kept only when both
        /// protocols map to the same command set. They are deleted when the set differs, or when
        /// the new protocol has no aux-command support. Null set names count as empty.
        /// </summary>
        private void InspectProtocolAuxCommands(CameraData camera, string oldProtocol)
        {
            if (!camera.PtzSettings.IsDome)
            {
                return; // nothing to do
            }

            if (protocolProvider.SupportsAuxCommands(camera.PtzSettings.Protocol))
            {
                // Null set names become empty strings, so two protocols without a named set
                // compare equal and the commands are kept.
                var oldCommandSetName = protocolProvider.GetAuxCommandSetName(oldProtocol) ?? string.Empty;
                var newCommandSetName = protocolProvider.GetAuxCommandSetName(camera.PtzSettings.Protocol) ?? string.Empty;

                Logger.DebugFormat(
                    "Camera: \"{0}\"; oldProtocol: \"{1}\"; newProtocol: \"{2}\"; oldCommandSetName: \"{3}\"; newCommandSetName: \"{4}\" ",
                    camera.CameraName, oldProtocol, camera.PtzSettings.Protocol, oldCommandSetName, newCommandSetName);
                if (!newCommandSetName.Equals(oldCommandSetName))
                {
                    OnDeleteAuxCommands(camera.DataObjectId, camera.PtzSettings.IsDome);
                }
            }
            else
            {
                OnDeleteAuxCommands(camera.DataObjectId, camera.PtzSettings.IsDome);
            }
        }

        /// <summary>
        /// Buffered recording off clears this row's pre-alarm cell to an empty string. Turning it
        /// on asks the owner to recompute, which is not limited to this row.
        /// </summary>
        private void UpdateMaxAlarmDurations(UltraDataRow row, bool isBufferedRecording)
        {
            if (!isBufferedRecording)
            {
                row.SetCellValue(ColMaxPreAlarmDuration, string.Empty);
            }
            else
            {
                OnCalculateMaxAlarmDurations();
            }
        }

        /// <summary>
        /// Raised when pre-alarm durations need recomputing. The handler is expected to update the
        /// camera models, which UpdateMaxAlarmDurations() can then copy into the grid.
        /// </summary>
        public event EventHandler CalculateMaxAlarmDurations;

        private void OnCalculateMaxAlarmDurations()
        {
            if (CalculateMaxAlarmDurations != null)
            {
                CalculateMaxAlarmDurations(this, new EventArgs());
            }
        }

        public event EventHandler<GridCheckQualityArgs> CheckQuality;

        /// <summary>
        /// Lets the owner veto a quality for stream 1 or stream 2. With no subscriber, every
        /// quality is allowed.
        /// </summary>
        private bool OnCheckQuality(CameraData camera, QualityData newQuality, int stream)
        {
            if (CheckQuality != null)
            {
                var arg = new GridCheckQualityArgs(camera, newQuality, stream);
                CheckQuality(this, arg);
                return arg.Allowed;
            }

            return true;
        }

        public event EventHandler<GridCheckSettingArgs> CheckSetting;

        /// <summary>
        /// Lets the owner veto a pair of primary and secondary schedules. With no subscriber, every
        /// pair is allowed.
        /// </summary>
        private bool OnCheckSetting(CameraData camera, ScheduledSettingData newPrimarySetting, ScheduledSettingData newSecondarySetting)
        {
            if (CheckSetting != null)
            {
                var arg = new GridCheckSettingArgs(camera, newPrimarySetting, newSecondarySetting);
                CheckSetting(this, arg);
                return arg.Allowed;
            }

            return true;
        }

        public event EventHandler<GridIxdalinAuxCommandsArgs> DeleteAuxCommands;

        /// <summary>
        /// Asks the owner to delete a camera's aux commands. The event arguments carry the camera
        /// id, the dome flag and an empty string.
        /// </summary>
        private void OnDeleteAuxCommands(Guid cameraDataObjectId, bool isDome)
        {
            if (DeleteAuxCommands != null)
            {
                var arg = new GridIxdalinAuxCommandsArgs(cameraDataObjectId, isDome, string.Empty);
                DeleteAuxCommands(this, arg);
            }
        }

        /// <summary>
        /// Returns a new builder on each access. Options that are never set stay false, and string
        /// or provider options stay null.
        /// </summary>
        internal static CameraSettingViewBuilder Builder
        {
            get { return new CameraSettingViewBuilder(); }
        }

        /// <summary>
        /// Uses the filter helper created in InitCameraGrid, so it relies on the Load handler
        /// having run.
        /// </summary>
        public override void ClearFilters()
        {
            columnFilterHelper.ClearAllFilters();
        }

        /// <summary>
        /// Fluent builder that collects the view's options; each setter returns the same builder so
        /// calls can be chained before Create.
        /// </summary>
        internal sealed class CameraSettingViewBuilder
        {
            private string IdParam { get; set; }
            private bool ShowLiveColumnParam { get; set; }
            private bool ShowCodecParam { get; set; }
            private bool ShowStorageParam { get; set; }
            private bool ShowEncoderFamilyParam { get; set; }
            private bool ShowDomeParam { get; set; }
            private bool IsLiveOnlyParam { get; set; }
            private bool ShowBufferedRecordingParam { get; set; }
            private bool ShowSecondaryRecordingParam { get; set; }
            private bool EnableCopyAudioParam { get; set; }
            private DomeProtocolProvider DomeProtocolProviderParam { get; set; }
            private DomeProtocolProvider OnvifDomeProtocolProviderParam { get; set; }
            private bool IsPowerViewerConfigurationParam { get; set; }

            internal CameraSettingViewBuilder Id(string val)
            {
                IdParam = val;
                return this;
            }

            internal CameraSettingViewBuilder ShowLiveColumn(bool val)
            {
                ShowLiveColumnParam = val;
                return this;
            }

            internal CameraSettingViewBuilder ShowCodec(bool val)
            {
                ShowCodecParam = val;
                return this;
            }

            internal CameraSettingViewBuilder ShowStorageParameter(bool val)
            {
                ShowStorageParam = val;
                return this;
            }

            internal CameraSettingViewBuilder ShowEncoderFamily(bool val)
            {
                ShowEncoderFamilyParam = val;
                return this;
            }

            internal CameraSettingViewBuilder ShowDomeParameter(bool val)
            {
                ShowDomeParam = val;
                return this;
            }

            internal CameraSettingViewBuilder IsLiveOnly(bool val)
            {
                IsLiveOnlyParam = val;
                return this;
            }

            internal CameraSettingViewBuilder ShowBufferedRecording(bool val)
            {
                ShowBufferedRecordingParam = val;
                return this;
            }

            internal CameraSettingViewBuilder ShowSecondaryRecording(bool val)
            {
                ShowSecondaryRecordingParam = val;
                return this;
            }

            internal CameraSettingViewBuilder EnableCopyAudio(bool val)
            {
                EnableCopyAudioParam = val;
                return this;
            }

            internal CameraSettingViewBuilder DomeProtocolProvider(DomeProtocolProvider val)
            {
                DomeProtocolProviderParam = val;
                return this;
            }

            internal CameraSettingViewBuilder OnvifDomeProtocolProvider(DomeProtocolProvider val)
            {
                OnvifDomeProtocolProviderParam = val;
                return this;
            }

            internal CameraSettingViewBuilder IsPowerViewerConfiguration(bool val)
            {
                IsPowerViewerConfigurationParam = val;
                return this;
            }

            /// <summary>
            /// Passes the collected options to the private constructor, in the order of its
            /// parameters.
            /// </summary>
            internal CameraSettingView Create()
            {
                return new CameraSettingView(
                    IdParam,
                    ShowLiveColumnParam,
                    ShowCodecParam,
                    ShowStorageParam,
                    ShowEncoderFamilyParam,
                    ShowDomeParam,
                    IsLiveOnlyParam,
                    ShowBufferedRecordingParam,
                    ShowSecondaryRecordingParam,
                    EnableCopyAudioParam,
                    DomeProtocolProviderParam,
                    OnvifDomeProtocolProviderParam,
                    IsPowerViewerConfigurationParam);
            }
        }
	/// <summary>
	/// Disposes the component container, which owns cameraDataSource, before the base class
	/// disposes the controls.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}

		base.Dispose(disposing);
	}

	/// <summary>
	/// Designer layout. It creates the 33 data columns and the matching grid columns and eight
	/// groups. Designer DataTypes are set here, later replaced by InitCameraGrid for the
	/// object-typed columns. The storage-time columns cannot be null and default to 0, and the
	/// three checkbox columns default to false. Row initialisation, list drop-down, close-up and
	/// mouse-enter handlers are wired here and stay attached, unlike those toggled by
	/// SetUpGridEvents. Edits commit on cell change or focus loss.
	/// </summary>
	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Camera");
		Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn2 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Encoder");
		Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn3 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("EncoderFamily");
		Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn4 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Location");
		Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn5 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("EncoderPlatform");
		Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn6 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("LiveQuality");
		Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn7 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Number");
		Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn8 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("AudioDevice");
		Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn9 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("DomeEnabled");
		Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn10 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Port");
		Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn11 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Protocol");
		Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn12 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("DomeAddress");
		Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn13 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("networkaddress");
		Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn14 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("minStorageTime");
		Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn15 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("maxStorageTime");
		Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn16 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Codec1");
		Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn17 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("ActivePlatform1");
		Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn18 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Codec2");
		Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn19 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("ActivePlatform2");
		Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn20 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("LiveStream");
		Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn21 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("DefaultQuality");
		Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn22 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("ScheduledSetting");
		Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn23 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("BufferedRecording");
		Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn24 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("LiveProfile");
		Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn25 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("RecordingProfile");
		Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn26 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("ScheduledSettingSecondary");
		Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn27 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("RecordingTarget");
		Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn28 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("RecordingTargetSecondary");
		Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn29 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("MinStorageTimeSecondary");
		Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn30 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("MaxStorageTimeSecondary");
		Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn31 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("MaxPreAlarmDuration");
		Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn32 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("RoiEnabled");
		Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn33 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("CameraComment");
		Infragistics.Win.Appearance appearance = new Infragistics.Win.Appearance();
		Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand = new Infragistics.Win.UltraWinGrid.UltraGridBand("Band 0", -1);
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Ixdalin.Vms.Config.CameraSettingView));
		Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Camera", -1, null, 14154110, 1, 0);
		Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn2 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Encoder", -1, null, 14154110, 0, 0);
		Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn3 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("EncoderFamily", -1, null, 14154110, 5, 0);
		Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn4 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Location", -1, null, 14154110, 3, 0);
		Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn5 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("EncoderPlatform", -1, null, 14154110, 4, 0);
		Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn6 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("LiveQuality", -1, null, 14154114, 1, 0);
		Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn7 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Number", -1, null, 14154110, 6, 0);
		Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn8 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("AudioDevice", -1, null, 14154117, 0, 0);
		Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn9 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("DomeEnabled", -1, null, 14154112, 0, 0);
		Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn10 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Port", -1, null, 14154112, 1, 0);
		Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn11 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Protocol", -1, null, 14154112, 2, 0);
		Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn12 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("DomeAddress", -1, null, 14154112, 3, 0);
		Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn13 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("networkaddress", -1, null, 14154110, 2, 0);
		Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn14 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("minStorageTime", -1, null, 14154115, 5, 0);
		Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
		Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn15 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("maxStorageTime", -1, null, 14154115, 6, 0);
		Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
		Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn16 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Codec1", -1, null, 14154113, 0, 0);
		Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn17 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ActivePlatform1", -1, null, 14154113, 2, 0);
		Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn18 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Codec2", -1, null, 14154114, 0, 0);
		Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn19 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ActivePlatform2", -1, null, 14154114, 2, 0);
		Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn20 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("LiveStream", -1, null, 14154111, 0, 0);
		Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn21 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("DefaultQuality", -1, null, 14154113, 1, 0);
		Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn22 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ScheduledSetting", -1, null, 14154115, 1, 0);
		Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn23 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("BufferedRecording", -1, null, 14154115, 3, 0);
		Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn24 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("LiveProfile", -1, null, 14154111, 1, 0);
		Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn25 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("RecordingProfile", -1, null, 14154115, 2, 0);
		Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn26 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ScheduledSettingSecondary", -1, null, 14154116, 1, 0);
		Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn27 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("RecordingTarget", -1, null, 14154115, 0, 0);
		Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn28 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("RecordingTargetSecondary", -1, null, 14154116, 0, 0);
		Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn29 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("MinStorageTimeSecondary", -1, null, 14154116, 2, 0);
		Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
		Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn30 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("MaxStorageTimeSecondary", -1, null, 14154116, 3, 0);
		Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
		Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn31 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("MaxPreAlarmDuration", -1, null, 14154115, 4, 0);
		Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn32 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("RoiEnabled", -1, null, 14154111, 2, 0);
		Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn33 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("CameraComment", -1, null, 14154110, 7, 0, 0, Infragistics.Win.UltraWinGrid.SortIndicator.Ascending, false);
		Infragistics.Win.UltraWinGrid.UltraGridGroup ultraGridGroup = new Infragistics.Win.UltraWinGrid.UltraGridGroup("CameraGroup", 14154110);
		Infragistics.Win.UltraWinGrid.UltraGridGroup ultraGridGroup2 = new Infragistics.Win.UltraWinGrid.UltraGridGroup("LiveGroup", 14154111);
		Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
		Infragistics.Win.UltraWinGrid.UltraGridGroup ultraGridGroup3 = new Infragistics.Win.UltraWinGrid.UltraGridGroup("DomeGroup", 14154112);
		Infragistics.Win.UltraWinGrid.UltraGridGroup ultraGridGroup4 = new Infragistics.Win.UltraWinGrid.UltraGridGroup("Stream1Group", 14154113);
		Infragistics.Win.UltraWinGrid.UltraGridGroup ultraGridGroup5 = new Infragistics.Win.UltraWinGrid.UltraGridGroup("Stream2Group", 14154114);
		Infragistics.Win.UltraWinGrid.UltraGridGroup ultraGridGroup6 = new Infragistics.Win.UltraWinGrid.UltraGridGroup("RecordingGroup", 14154115);
		Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
		Infragistics.Win.UltraWinGrid.UltraGridGroup ultraGridGroup7 = new Infragistics.Win.UltraWinGrid.UltraGridGroup("SecondaryRecordingGroup", 14154116);
		Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
		Infragistics.Win.UltraWinGrid.UltraGridGroup ultraGridGroup8 = new Infragistics.Win.UltraWinGrid.UltraGridGroup("AudioGroup", 14154117);
		this.cameraDataSource = new Infragistics.Win.UltraWinDataSource.UltraDataSource(this.components);
		this.cameraSettingGrid = new Infragistics.Win.UltraWinGrid.UltraGrid();
		((System.ComponentModel.ISupportInitialize)this.cameraDataSource).BeginInit();
		((System.ComponentModel.ISupportInitialize)this.cameraSettingGrid).BeginInit();
		base.SuspendLayout();
		ultraDataColumn3.ReadOnly = Infragistics.Win.DefaultableBoolean.True;
		ultraDataColumn5.ReadOnly = Infragistics.Win.DefaultableBoolean.True;
		ultraDataColumn6.DataType = typeof(object);
		ultraDataColumn7.DataType = typeof(int);
		ultraDataColumn8.AllowDBNull = Infragistics.Win.DefaultableBoolean.True;
		ultraDataColumn8.DataType = typeof(object);
		ultraDataColumn9.DataType = typeof(bool);
		ultraDataColumn9.DefaultValue = false;
		ultraDataColumn10.DataType = typeof(int);
		ultraDataColumn12.DataType = typeof(int);
		ultraDataColumn14.AllowDBNull = Infragistics.Win.DefaultableBoolean.False;
		ultraDataColumn14.DataType = typeof(int);
		ultraDataColumn14.DefaultValue = 0;
		ultraDataColumn15.AllowDBNull = Infragistics.Win.DefaultableBoolean.False;
		ultraDataColumn15.DataType = typeof(int);
		ultraDataColumn15.DefaultValue = 0;
		ultraDataColumn16.DataType = typeof(object);
		ultraDataColumn18.DataType = typeof(object);
		ultraDataColumn20.DataType = typeof(object);
		ultraDataColumn21.DataType = typeof(object);
		ultraDataColumn22.DataType = typeof(object);
		ultraDataColumn23.DataType = typeof(bool);
		ultraDataColumn23.DefaultValue = false;
		ultraDataColumn24.DataType = typeof(object);
		ultraDataColumn25.DataType = typeof(object);
		ultraDataColumn26.DataType = typeof(object);
		ultraDataColumn27.AllowDBNull = Infragistics.Win.DefaultableBoolean.True;
		ultraDataColumn27.DataType = typeof(object);
		ultraDataColumn28.AllowDBNull = Infragistics.Win.DefaultableBoolean.True;
		ultraDataColumn28.DataType = typeof(object);
		ultraDataColumn29.AllowDBNull = Infragistics.Win.DefaultableBoolean.False;
		ultraDataColumn29.DataType = typeof(int);
		ultraDataColumn29.DefaultValue = 0;
		ultraDataColumn30.AllowDBNull = Infragistics.Win.DefaultableBoolean.False;
		ultraDataColumn30.DataType = typeof(int);
		ultraDataColumn30.DefaultValue = 0;
		ultraDataColumn32.DataType = typeof(bool);
		ultraDataColumn32.DefaultValue = false;
		this.cameraDataSource.Band.Columns.AddRange(new object[]
		{
			ultraDataColumn,
			ultraDataColumn2,
			ultraDataColumn3,
			ultraDataColumn4,
			ultraDataColumn5,
			ultraDataColumn6,
			ultraDataColumn7,
			ultraDataColumn8,
			ultraDataColumn9,
			ultraDataColumn10,
			ultraDataColumn11,
			ultraDataColumn12,
			ultraDataColumn13,
			ultraDataColumn14,
			ultraDataColumn15,
			ultraDataColumn16,
			ultraDataColumn17,
			ultraDataColumn18,
			ultraDataColumn19,
			ultraDataColumn20,
			ultraDataColumn21,
			ultraDataColumn22,
			ultraDataColumn23,
			ultraDataColumn24,
			ultraDataColumn25,
			ultraDataColumn26,
			ultraDataColumn27,
			ultraDataColumn28,
			ultraDataColumn29,
			ultraDataColumn30,
			ultraDataColumn31,
			ultraDataColumn32,
			ultraDataColumn33
		});
		this.cameraSettingGrid.Cursor = System.Windows.Forms.Cursors.Hand;
		this.cameraSettingGrid.DataSource = this.cameraDataSource;
		appearance.BorderColor = System.Drawing.SystemColors.ControlDark;
		this.cameraSettingGrid.DisplayLayout.Appearance = appearance;
		ultraGridBand.ColHeaderLines = 2;
		ultraGridColumn.Width = 120;
		ultraGridColumn2.CellActivation = Infragistics.Win.UltraWinGrid.Activation.ActivateOnly;
		ultraGridColumn2.Width = 120;
		ultraGridColumn3.CellActivation = Infragistics.Win.UltraWinGrid.Activation.ActivateOnly;
		ultraGridColumn4.CellActivation = Infragistics.Win.UltraWinGrid.Activation.ActivateOnly;
		ultraGridColumn4.Width = 120;
		ultraGridColumn5.CellActivation = Infragistics.Win.UltraWinGrid.Activation.ActivateOnly;
		ultraGridColumn5.Width = 120;
		ultraGridColumn6.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.None;
		ultraGridColumn6.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.DropDownList;
		ultraGridColumn6.Width = 89;
		ultraGridColumn7.Width = 80;
		ultraGridColumn8.Header.Caption = resources.GetString("resource.Caption");
		ultraGridColumn8.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.DropDownList;
		ultraGridColumn8.Width = 80;
		ultraGridColumn9.Header.Caption = resources.GetString("resource.Caption1");
		ultraGridColumn9.Width = 60;
		ultraGridColumn10.Nullable = Infragistics.Win.UltraWinGrid.Nullable.EmptyString;
		ultraGridColumn10.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.DropDownList;
		ultraGridColumn10.Width = 53;
		ultraGridColumn11.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.DropDownList;
		ultraGridColumn11.Width = 80;
		ultraGridColumn12.Width = 80;
		ultraGridColumn13.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.None;
		ultraGridColumn13.CellActivation = Infragistics.Win.UltraWinGrid.Activation.ActivateOnly;
		ultraGridColumn13.Header.Caption = resources.GetString("resource.Caption2");
		ultraGridColumn13.Width = 120;
		resources.ApplyResources(appearance2, "appearance2");
		ultraGridColumn14.CellAppearance = appearance2;
		ultraGridColumn14.Width = 100;
		resources.ApplyResources(appearance3, "appearance3");
		ultraGridColumn15.CellAppearance = appearance3;
		ultraGridColumn15.Width = 100;
		ultraGridColumn16.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.None;
		ultraGridColumn16.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.DropDownList;
		ultraGridColumn16.Width = 156;
		ultraGridColumn17.CellActivation = Infragistics.Win.UltraWinGrid.Activation.ActivateOnly;
		ultraGridColumn18.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.None;
		ultraGridColumn18.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.DropDownList;
		ultraGridColumn18.Width = 128;
		ultraGridColumn19.CellActivation = Infragistics.Win.UltraWinGrid.Activation.ActivateOnly;
		ultraGridColumn20.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.None;
		ultraGridColumn20.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.DropDownList;
		ultraGridColumn20.Width = 87;
		ultraGridColumn21.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.None;
		ultraGridColumn21.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.DropDownList;
		ultraGridColumn21.Width = 135;
		ultraGridColumn22.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.None;
		ultraGridColumn22.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.DropDownList;
		ultraGridColumn23.Width = 40;
		ultraGridColumn24.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.DropDownList;
		ultraGridColumn24.Width = 92;
		ultraGridColumn25.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.DropDownList;
		ultraGridColumn26.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.None;
		ultraGridColumn26.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.DropDownList;
		ultraGridColumn26.Width = 105;
		ultraGridColumn27.Nullable = Infragistics.Win.UltraWinGrid.Nullable.Nothing;
		ultraGridColumn27.Width = 100;
		ultraGridColumn28.Nullable = Infragistics.Win.UltraWinGrid.Nullable.Nothing;
		ultraGridColumn28.Width = 100;
		resources.ApplyResources(appearance4, "appearance4");
		ultraGridColumn29.CellAppearance = appearance4;
		ultraGridColumn29.Width = 100;
		resources.ApplyResources(appearance5, "appearance5");
		ultraGridColumn30.CellAppearance = appearance5;
		ultraGridColumn30.Width = 100;
		ultraGridColumn31.Width = 60;
		ultraGridColumn32.Width = 60;
		resources.ApplyResources(ultraGridColumn33.Header, "ultraGridColumn33.Header");
		ultraGridColumn33.Hidden = true;
		ultraGridColumn33.ForceApplyResources = "Header";
		ultraGridBand.Columns.AddRange(new object[]
		{
			ultraGridColumn,
			ultraGridColumn2,
			ultraGridColumn3,
			ultraGridColumn4,
			ultraGridColumn5,
			ultraGridColumn6,
			ultraGridColumn7,
			ultraGridColumn8,
			ultraGridColumn9,
			ultraGridColumn10,
			ultraGridColumn11,
			ultraGridColumn12,
			ultraGridColumn13,
			ultraGridColumn14,
			ultraGridColumn15,
			ultraGridColumn16,
			ultraGridColumn17,
			ultraGridColumn18,
			ultraGridColumn19,
			ultraGridColumn20,
			ultraGridColumn21,
			ultraGridColumn22,
			ultraGridColumn23,
			ultraGridColumn24,
			ultraGridColumn25,
			ultraGridColumn26,
			ultraGridColumn27,
			ultraGridColumn28,
			ultraGridColumn29,
			ultraGridColumn30,
			ultraGridColumn31,
			ultraGridColumn32,
			ultraGridColumn33
		});
		ultraGridGroup.Key = "CameraGroup";
		appearance6.BackColor2 = System.Drawing.Color.LightGreen;
		ultraGridGroup2.Header.Appearance = appearance6;
		ultraGridGroup2.Header.VisiblePosition = 4;
		ultraGridGroup2.Key = "LiveGroup";
		ultraGridGroup3.Header.VisiblePosition = 5;
		ultraGridGroup3.Key = "DomeGroup";
		ultraGridGroup4.Header.VisiblePosition = 2;
		ultraGridGroup4.Key = "Stream1Group";
		ultraGridGroup5.Header.VisiblePosition = 3;
		ultraGridGroup5.Key = "Stream2Group";
		appearance7.BackColor2 = System.Drawing.Color.IndianRed;
		ultraGridGroup6.Header.Appearance = appearance7;
		ultraGridGroup6.Header.VisiblePosition = 6;
		ultraGridGroup6.Key = "RecordingGroup";
		appearance8.BackColor2 = System.Drawing.Color.FromArgb(218, 157, 112);
		ultraGridGroup7.Header.Appearance = appearance8;
		ultraGridGroup7.Header.VisiblePosition = 7;
		ultraGridGroup7.Key = "SecondaryRecordingGroup";
		ultraGridGroup8.Header.VisiblePosition = 1;
		ultraGridGroup8.Key = "AudioGroup";
		ultraGridBand.Groups.AddRange(new Infragistics.Win.UltraWinGrid.UltraGridGroup[]
		{
			ultraGridGroup,
			ultraGridGroup2,
			ultraGridGroup3,
			ultraGridGroup4,
			ultraGridGroup5,
			ultraGridGroup6,
			ultraGridGroup7,
			ultraGridGroup8
		});
		ultraGridBand.Override.RowSpacingAfter = 0;
		ultraGridBand.Override.RowSpacingBefore = 0;
		resources.ApplyResources(ultraGridBand, "ultraGridBand1");
		this.cameraSettingGrid.DisplayLayout.BandsSerializer.Add(ultraGridBand);
		this.cameraSettingGrid.DisplayLayout.MaxColScrollRegions = 1;
		this.cameraSettingGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
		this.cameraSettingGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.Edit;
		this.cameraSettingGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortSingle;
		this.cameraSettingGrid.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
		this.cameraSettingGrid.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
		this.cameraSettingGrid.DisplayLayout.Override.SelectTypeGroupByRow = Infragistics.Win.UltraWinGrid.SelectType.None;
		this.cameraSettingGrid.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.None;
		this.cameraSettingGrid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
		this.cameraSettingGrid.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
		this.cameraSettingGrid.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
		resources.ApplyResources(this.cameraSettingGrid, "cameraSettingGrid");
		this.cameraSettingGrid.Name = "cameraSettingGrid";
		this.cameraSettingGrid.UpdateMode = Infragistics.Win.UltraWinGrid.UpdateMode.OnCellChangeOrLostFocus;
		this.cameraSettingGrid.InitializeRow += new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler(this.OnCamerasInitializeRow);
		this.cameraSettingGrid.AfterCellListCloseUp += new Infragistics.Win.UltraWinGrid.CellEventHandler(this.OnAfterCellListCloseUp);
		this.cameraSettingGrid.BeforeCellListDropDown += new Infragistics.Win.UltraWinGrid.CancelableCellEventHandler(this.OnBeforeCellListDropDown);
		this.cameraSettingGrid.MouseEnterElement += new Infragistics.Win.UIElementEventHandler(this.OnMouseEnterElement);
		resources.ApplyResources(this, "$this");
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		base.Controls.Add(this.cameraSettingGrid);
		base.Name = "CameraSettingView";
		((System.ComponentModel.ISupportInitialize)this.cameraDataSource).EndInit();
		((System.ComponentModel.ISupportInitialize)this.cameraSettingGrid).EndInit();
		base.ResumeLayout(false);
	}
    }
}

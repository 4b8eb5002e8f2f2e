/*
 * Presents the cameras for one page selection as rows of an editable grid and writes grid edits
 * back onto the camera objects. LoadGridData first fills the sorted audio and quality lists and
 * then builds one UltraDataRow per CameraData, keeping that CameraData in row.Tag.
 * ChangeDataValues later reads row.Tag and, keyed by column name, assigns the edited value to that
 * same object. CheckDataValues only rejects a Number that FindCamera matches. The static
 * allegiantConfigured flag is shared by every instance: DataAvailable refreshes it, and both
 * AssignCamera and the ICameraListData view read it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Model;
using Infragistics.Win.UltraWinDataSource;
using log4net;
using ObjectRepository.Packages;

namespace Ixdalin.Vms.Config;

internal class CameraModel : SettingModel, ICameraListData, IListData
{
    /// <summary>
    /// Grid column keys. AssignCamera, ChangeDataValues and CheckDataValues use string literals
    /// equal to these values, so a renamed constant must be matched in those literals. Note the
    /// lower-case "minStorageTime" and "maxStorageTime".
    /// </summary>
    private const string ColCodec1DataKey = "Codec1";

    private const string ColCodec2DataKey = "Codec2";

    private const string ColRoiEnabledDataKey = "RoiEnabled";

    private const string ColEncoderFamily = "EncoderFamily";

    private const string ColEncoderPlatform = "EncoderPlatform";

    private const string ColEncoder = "Encoder";

    private const string ColCamera = "Camera";

    private const string ColNetworkAddress = "NetworkAddress";

    private const string ColLocation = "Location";

    private const string ColNumber = "Number";

    private const string ColAudioDevice = "AudioDevice";

    private const string ColLiveStream = "LiveStream";

    private const string ColLiveProfile = "LiveProfile";

    private const string ColRecordingProfile = "RecordingProfile";

    private const string ColDefaultQuality = "DefaultQuality";

    private const string ColLiveQuality = "LiveQuality";

    private const string ColScheduledSetting = "ScheduledSetting";

    private const string ColScheduledSettingSecondary = "ScheduledSettingSecondary";

    private const string ColRecordingTarget = "RecordingTarget";

    private const string ColRecordingTargetSecondary = "RecordingTargetSecondary";

    private const string ColMinStorageTime = "minStorageTime";

    private const string ColMaxStorageTime = "maxStorageTime";

    private const string ColMinStorageTimeSecondary = "MinStorageTimeSecondary";

    private const string ColMaxStorageTimeSecondary = "MaxStorageTimeSecondary";

    private const string ColDomeEnabled = "DomeEnabled";

    private const string ColPort = "Port";

    private const string ColDomeAddress = "DomeAddress";

    private const string ColProtocol = "Protocol";

    private const string ColBufferedRecording = "BufferedRecording";

    private const string ColMaxPreAlarmDuration = "MaxPreAlarmDuration";

    private const string ColActivePlatform1 = "ActivePlatform1";

    private const string ColActivePlatform2 = "ActivePlatform2";

    private const string ColCameraComment = "CameraComment";

    private static readonly ILog Logger = LogManager.GetLogger(typeof(CameraModel));

    /// <summary>
    /// Static, so all CameraModel instances share one value, and whichever DataAvailable call ran
    /// last decides it. Before any such call it is false, which lets HandleAllegiantRemoved reset
    /// dome settings.
    /// </summary>
    private static bool allegiantConfigured = false;

    /// <summary>
    /// Built once in the constructor and returned by Id; LoadPages also uses it as the tab page
    /// key.
    /// </summary>
    private readonly string id;

    private readonly RecordingModelAccessor modelAccessor;

    private readonly CameraPageSelection selection;

    private readonly List<AudioData> audios = new List<AudioData>();

    private readonly List<QualityData> qualities = new List<QualityData>();

    /// <summary>
    /// Set by LoadCameras to the number of rows actually added; NumberOfRows reports it.
    /// </summary>
    private int numberOfRows;

    /// <summary>
    /// Set by LoadCameras from the camera query made with countOnly: false; TotalRows reports it.
    /// </summary>
    private int totalRows;

    /// <summary>
    /// Set by LoadCameras; for the Nvr selection it is always false, whatever the model says.
    /// </summary>
    private bool isFiltered;

    public override string Id => id;

    /// <summary>
    /// The id is "cameras" plus parentTypeName when one is given: "X" yields "camerasX", and null
    /// yields "cameras".
    /// </summary>
    public CameraModel(RecordingModelAccessor modelAccessor, string parentTypeName, CameraPageSelection selection)
    {
        this.modelAccessor = modelAccessor;
        this.selection = selection;
        id = "cameras";
        if (parentTypeName != null)
        {
            id += parentTypeName;
        }
    }

    /// <summary>
    /// The Allegiant flag is refreshed first, so it stays current even when the base check returns
    /// true early. Otherwise data counts as available when the model has cameras for the given
    /// selection.
    /// </summary>
    protected override bool DataAvailable(CameraPageSelection pageSelection)
    {
        allegiantConfigured = modelAccessor.Model.HasCameraData(CameraPageSelection.AllegiantCameras);
        if (base.DataAvailable(pageSelection))
        {
            return true;
        }
        return modelAccessor.Model.HasCameraData(pageSelection);
    }

    /// <summary>
    /// Maps each listed selection to its tab page type. Any selection not tested here, Nvr
    /// included, falls through to NvrCamera.
    /// </summary>
    private static TabPageType GetTabPageType(CameraPageSelection selection)
    {
        if (selection == CameraPageSelection.All)
        {
            return TabPageType.AllCameras;
        }
        if (selection == CameraPageSelection.Vrm)
        {
            return TabPageType.VrmCamera;
        }
        if (selection == CameraPageSelection.Local)
        {
            return TabPageType.LocalStorageCamera;
        }
        if (selection == CameraPageSelection.Dvr)
        {
            return TabPageType.DvrCamera;
        }
        if (selection == CameraPageSelection.LiveOnly)
        {
            return TabPageType.LiveOnlyCamera;
        }
        if (selection == CameraPageSelection.AllegiantCameras)
        {
            return TabPageType.AllegiantCamera;
        }
        if (selection == CameraPageSelection.VidOS)
        {
            return TabPageType.VidosCamera;
        }
        if (selection == CameraPageSelection.Dibos)
        {
            return TabPageType.DibosCamera;
        }
        if (selection == CameraPageSelection.Onvif)
        {
            return TabPageType.OnvifCamera;
        }
        return TabPageType.NvrCamera;
    }

    protected override void LoadPages()
    {
        // The tab page uses Id as its key, so two models built with the same parentTypeName
        // produce the same key.
        TabPageConfig tabPageConfig = new TabPageConfig(Id, Resource.Cameras, GetTabPageType(selection), Resource.CameraTable_24, Color.White);
        AddTabPageConfig(tabPageConfig);
    }

    /// <summary>
    /// A dome on port 9999 is reset to non-dome, port 0 and PTZ address 1 when no Allegiant cameras
    /// are configured. It changes the CameraData itself, not just the displayed row, so the reset
    /// reaches the model.
    /// </summary>
    private static void HandleAllegiantRemoved(CameraData camera)
    {
        if (camera.PtzSettings.IsDome && camera.PtzSettings.Port == 9999 && !allegiantConfigured)
        {
            camera.PtzSettings.IsDome = false;
            camera.PtzSettings.Port = 0;
            camera.PtzSettings.PtzAddress = 1;
        }
    }

    bool ICameraListData.AllegiantConfigured => allegiantConfigured;

    /// <summary>
    /// Clearing first keeps repeated loads from piling up duplicates; the list is then ordered by
    /// AudioSortComparer for the audio column's choices.
    /// </summary>
    private void LoadAudio()
    {
        audios.Clear();
        foreach (AudioData audioData in modelAccessor.Model.GetAudioData())
        {
            audios.Add(audioData);
        }
        audios.Sort(new AudioSortComparer());
    }

    /// <summary>
    /// Rebuilt from scratch on each load and sorted by display name through
    /// QualityData.CompareDisplayName.
    /// </summary>
    private void LoadQualities()
    {
        qualities.Clear();
        foreach (QualityData qualityData in modelAccessor.Model.GetQualityData())
        {
            qualities.Add(qualityData);
        }
        qualities.Sort(QualityData.CompareDisplayName);
    }

    /// <summary>
    /// Copies one camera into a grid row. The Tag is set first because ChangeDataValues and
    /// CheckDataValues read it back to find the camera being edited.
    /// </summary>
    private static void AssignCamera(UltraDataRow row, CameraData cameraData)
    {
        Logger.DebugFormat("{0}", cameraData.CameraName);
        row.Tag = cameraData;
        row["Camera"] = cameraData.CameraName;
        row["CameraComment"] = cameraData.Comment;
        row["Encoder"] = cameraData.Encoder.EncoderName;
        row["EncoderFamily"] = cameraData.Encoder.EncoderFamily;
        row["EncoderPlatform"] = cameraData.Encoder.EncoderPlatform;
        row["NetworkAddress"] = cameraData.NetworkAddress;
        row["Location"] = cameraData.Location.ToString();
        row["Number"] = cameraData.Number;
        row["AudioDevice"] = cameraData.Audio;
        row["Codec1"] = cameraData.Stream1Codec;
        row["Codec2"] = cameraData.Stream2Codec;
        row["RoiEnabled"] = cameraData.IsRoiEnabled;
        row["DefaultQuality"] = cameraData.Stream1Quality;
        row["LiveQuality"] = cameraData.Stream2Quality;
        row["LiveStream"] = cameraData.LiveStream;
        row["LiveProfile"] = cameraData.OnvifLiveProfile;
        row["RecordingProfile"] = cameraData.OnvifRecordingProfile;
        row["ScheduledSetting"] = cameraData.ScheduledSetting;
        row["ScheduledSettingSecondary"] = cameraData.ScheduledSettingSecondary;
        row["BufferedRecording"] = cameraData.IsBufferedRecording;
        // When buffered recording is not possible, the cell shows an empty string in place of a
        // duration.
        if (cameraData.IsBufferedRecordingPossible)
        {
            row["MaxPreAlarmDuration"] = cameraData.MaxPreAlarmDuration;
        }
        else
        {
            row["MaxPreAlarmDuration"] = string.Empty;
        }
        row["minStorageTime"] = cameraData.MinStorageTime;
        row["maxStorageTime"] = cameraData.MaxStorageTime;
        row["MinStorageTimeSecondary"] = cameraData.MinStorageTimeSecondary;
        row["MaxStorageTimeSecondary"] = cameraData.MaxStorageTimeSecondary;
        row["RecordingTarget"] = cameraData.PrimaryRecordingTarget;
        row["RecordingTargetSecondary"] = cameraData.SecondaryRecordingTarget;
        // Must run before the PTZ columns are filled, so the row shows the corrected dome, port
        // and address values.
        HandleAllegiantRemoved(cameraData);
        row["DomeEnabled"] = cameraData.PtzSettings.IsDome;
        row["Port"] = cameraData.PtzSettings.Port;
        row["DomeAddress"] = cameraData.PtzSettings.PtzAddress;
        row["Protocol"] = cameraData.PtzSettings.Protocol;
        // An ActivePlatformStream1 of 0 falls back to the encoder's platform.
        if (cameraData.ActivePlatformStream1 != 0)
        {
            row["ActivePlatform1"] = cameraData.ActivePlatformStream1String;
        }
        else
        {
            row["ActivePlatform1"] = cameraData.Encoder.EncoderPlatform;
        }
        // With stream 2 off, the second platform repeats whatever was just chosen for stream 1.
        // Example: codec off and ActivePlatformStream1 0 gives both columns the encoder platform.
        if (cameraData.Stream2Codec.Codec == CodecEnum.Off)
        {
            row["ActivePlatform2"] = row["ActivePlatform1"];
        }
        else if (cameraData.ActivePlatformStream2 != 0)
        {
            row["ActivePlatform2"] = cameraData.ActivePlatformStream2String;
        }
        else
        {
            row["ActivePlatform2"] = cameraData.Encoder.EncoderPlatform;
        }
    }

    /// <summary>
    /// Binding notifications stay suspended while the rows are rebuilt and resume only after the
    /// last row is added.
    /// </summary>
    private void LoadCameras()
    {
        dataSource.SuspendBindingNotifications();
        dataSource.Rows.Clear();
        // Two queries are made: totalRows counts the countOnly: false result, while numberOfRows
        // counts what the default call yields below. Together with isFiltered these feed
        // TotalRows, NumberOfRows and IsFiltered.
        totalRows = modelAccessor.Model.GetCameraData(selection, countOnly: false).Count;
        numberOfRows = 0;
        isFiltered = selection != CameraPageSelection.Nvr && modelAccessor.Model.IsFiltered;
        foreach (CameraData cameraData in modelAccessor.Model.GetCameraData(selection))
        {
            UltraDataRow row = dataSource.Rows.Add(false);
            AssignCamera(row, cameraData);
            numberOfRows++;
        }
        dataSource.ResumeBindingNotifications();
    }

    /// <summary>
    /// The id argument is not used. Audio and quality lists are loaded before the rows, so the
    /// column choices that ICameraListData exposes are current when the cameras appear.
    /// </summary>
    protected override void LoadGridData(string id)
    {
        LoadAudio();
        LoadQualities();
        LoadCameras();
    }

    IEnumerable<AudioData> ICameraListData.Audios => audios;

    IEnumerable<QualityData> ICameraListData.QualityDataList => qualities;

    IEnumerable<ScheduledSettingData> ICameraListData.ScheduledSettingList => modelAccessor.Model.GetScheduledSettingsData();

    IEnumerable<RecordingTargetData> ICameraListData.PrimaryRecordingTargets => modelAccessor.Model.PrimaryRecordingTargets;

    IEnumerable<RecordingTargetData> ICameraListData.SecondaryRecordingTargets => modelAccessor.Model.SecondaryRecordingTargets;

    /// <summary>
    /// Casts value to T and swallows any failure, returning default(T) instead. So a wrong type or
    /// a null value gives null for references, 0 for int and false for bool.
    /// </summary>
    private static T GetValue<T>(object value)
    {
        try
        {
            return (T)value;
        }
        catch
        {
            return default(T);
        }
    }

    protected override int NumberOfRows()
    {
        return numberOfRows;
    }

    protected override int TotalRows()
    {
        return totalRows;
    }

    protected override bool IsFiltered()
    {
        return isFiltered;
    }

    /// <summary>
    /// Each edited cell's key selects the CameraData property to set. Unknown keys are ignored.
    /// Through GetValue, a value of the wrong type becomes null, 0 or false, and some cases assign
    /// that directly.
    /// </summary>
    protected override void ChangeDataValues(UltraDataRow row, string key, object value)
    {
        if (Logger.IsDebugEnabled)
        {
            Logger.DebugFormat("key={0} value={1}", key, value);
        }
        CameraData camera = (CameraData)row.Tag;
        switch (key)
        {
            default:
                return;
            case "Camera":
                camera.CameraName = GetValue<string>(value);
                return;
            case "Number":
                camera.Number = GetValue<int>(value);
                return;
            // A null or unconvertible audio value is replaced by a new AudioData, so Audio never
            // becomes null here.
            case "AudioDevice":
            {
                AudioData audio = GetValue<AudioData>(value);
                if (audio == null)
                {
                    camera.Audio = new AudioData();
                    return;
                }
                camera.Audio = audio;
                return;
            }
            case "DomeEnabled":
                camera.PtzSettings.IsDome = GetValue<bool>(value);
                return;
            case "Port":
                camera.PtzSettings.Port = GetValue<int>(value);
                return;
            case "Protocol":
                camera.PtzSettings.Protocol = GetValue<string>(value);
                return;
            case "DomeAddress":
                camera.PtzSettings.PtzAddress = GetValue<int>(value);
                return;
            // Ignored when the camera has no video stream. An unconvertible value only logs a
            // warning, and Stream1Codec is kept.
            case "Codec1":
                if (camera.NumberOfVideoStreams >= 1)
                {
                    CodecData codec1 = GetValue<CodecData>(value);
                    if (codec1 != null)
                    {
                        camera.Stream1Codec = codec1;
                        return;
                    }
                    Logger.WarnFormat("cannot convert value to CodecData");
                }
                return;
            // Needs at least two streams. Unlike Codec1, only the Codec field is copied into the
            // existing Stream2Codec object, not the object itself.
            case "Codec2":
                if (camera.NumberOfVideoStreams >= 2)
                {
                    CodecData codec2 = GetValue<CodecData>(value);
                    if (codec2 != null)
                    {
                        Logger.DebugFormat("new codec2={0}", codec2.Codec);
                        camera.Stream2Codec.Codec = codec2.Codec;
                        return;
                    }
                    Logger.WarnFormat("cannot convert value to CodecData");
                }
                return;
            case "RoiEnabled":
                camera.IsRoiEnabled = GetValue<bool>(value);
                return;
            // A null or unconvertible value leaves the current live stream unchanged, and no
            // warning is logged.
            case "LiveStream":
            {
                LiveStreamData liveStream = GetValue<LiveStreamData>(value);
                if (liveStream != null)
                {
                    camera.LiveStream = liveStream;
                }
                return;
            }
            // No null check here: an unconvertible value sets the profile to null, and the same
            // holds for the scheduled setting and recording target cases.
            case "LiveProfile":
                camera.OnvifLiveProfile = GetValue<OnvifProfileData>(value);
                return;
            case "RecordingProfile":
                camera.OnvifRecordingProfile = GetValue<OnvifProfileData>(value);
                return;
            // Null qualities are rejected with a warning, and the current Stream1Quality stays.
            case "DefaultQuality":
            {
                QualityData quality = GetValue<QualityData>(value);
                if (quality != null)
                {
                    camera.Stream1Quality = quality;
                    return;
                }
                Logger.WarnFormat("quality == null");
                return;
            }
            case "LiveQuality":
            {
                StreamQualityData streamQuality = GetValue<StreamQualityData>(value);
                if (streamQuality != null)
                {
                    Logger.DebugFormat("stream2Data={0}-{1}", streamQuality.Quality.DisplayName, streamQuality.Modifiable);
                    camera.Stream2Quality = streamQuality;
                    return;
                }
                Logger.WarnFormat("stream2Value == null");
                return;
            }
            case "ScheduledSetting":
                camera.ScheduledSetting = GetValue<ScheduledSettingData>(value);
                return;
            case "ScheduledSettingSecondary":
                camera.ScheduledSettingSecondary = GetValue<ScheduledSettingData>(value);
                return;
            case "BufferedRecording":
                camera.IsBufferedRecording = GetValue<bool>(value);
                return;
            // Stored as a string, which matches AssignCamera writing an empty string when
            // buffering is impossible.
            case "MaxPreAlarmDuration":
                camera.MaxPreAlarmDuration = GetValue<string>(value);
                return;
            // Unconvertible values become 0 through GetValue for all four storage time cases.
            case "minStorageTime":
                camera.MinStorageTime = GetValue<int>(value);
                return;
            case "maxStorageTime":
                camera.MaxStorageTime = GetValue<int>(value);
                return;
            case "MinStorageTimeSecondary":
                camera.MinStorageTimeSecondary = GetValue<int>(value);
                return;
            case "MaxStorageTimeSecondary":
                camera.MaxStorageTimeSecondary = GetValue<int>(value);
                return;
            case "RecordingTarget":
                camera.PrimaryRecordingTarget = GetValue<RecordingTargetData>(value);
                return;
            case "RecordingTargetSecondary":
                camera.SecondaryRecordingTarget = GetValue<RecordingTargetData>(value);
                return;
            case "CameraComment":
                camera.Comment = GetValue<string>(value);
                return;
        }
    }

    /// <summary>
    /// Only Number is checked; every other key passes. FindCamera is asked about the edited camera
    /// and its new number; a non-null result is handed back in resultInfo and the check fails.
    /// </summary>
    protected override bool CheckDataValues(UltraDataRow row, string key, object value, out object resultInfo)
    {
        resultInfo = null;
        CameraData camera = (CameraData)row.Tag;
        if (key == "Number")
        {
            resultInfo = modelAccessor.Model.FindCamera(camera, (int)value);
            return resultInfo == null;
        }
        return true;
    }

    /// <summary>
    /// Scans the cameras of this selection and returns true at the first ONVIF-live camera without
    /// VSG or the first with an Onvif live connect mode. It returns false when there are no
    /// cameras.
    /// </summary>
    public override bool OnvifCamerasConfigured
    {
        get
        {
            foreach (CameraData item in modelAccessor.Model.GetCameraData(selection, countOnly: false))
            {
                if (item.IsOnvifLiveAndNoVsgCamera || item.LiveConnectMode == ObjectRepository.Packages.Nvr.LiveConnectModeEnum.Onvif)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Passed straight through from the model, not limited to this page's selection.
    /// </summary>
    public override bool SecondaryRecordingConfigured => modelAccessor.Model.SecondaryRecordingConfigured;
}

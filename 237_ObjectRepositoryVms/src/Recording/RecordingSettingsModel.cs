/*
 * Builds and caches an in-memory recording model from repository data objects: recording
 * schedules, per-camera recording settings and per-camera data objects that combine video streams,
 * live stream, storage time and pre-alarm limits. LoadData clears every cache and reloads
 * schedules and stored recording settings from the provider. Camera views are built lazily on the
 * first Camera call and then reused until the next LoadData. A camera whose id has stored settings
 * gets them as they were loaded, while other cameras get settings assembled from their primary and
 * secondary recording sets, with one entry per schedule. All cache access goes through one lock
 * object.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using log4net;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Cctv.DeviceApi.Config;
using Ixdalin.Vms.Shared.ScheduleManagerService;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Devices;
using ObjectRepository.Packages.RecordingSettings;
using ObjectRepository.Packages.Schedules;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Packages.Nvr;
using CameraDataObject = ObjectRepository.Packages.Vms.CameraDataObject;
using EncoderStreamEnum = ObjectRepository.Packages.EncoderStreamEnum;
using EncoderPlatformNameProvider = ObjectRepository.Packages.EncoderPlatformNameProvider;

namespace ObjectRepository.Vms.Recording
{
  internal class RecordingSettingsModel : IRecordingSettingsModel
  {
    /// <summary>
    /// Shared by all instances; the debug checks around it keep message formatting off the path
    /// when debug logging is disabled.
    /// </summary>
    private static readonly ILog Logger = LogManager.GetLogger(typeof (RecordingSettingsModel));
    /// <summary>
    /// Schedule model objects keyed by schedule data object id, so every settings entry that names
    /// the same schedule gets the same instance.
    /// </summary>
    private readonly Dictionary<Guid, IRecordingScheduleData> schedules = new Dictionary<Guid, IRecordingScheduleData>();
    /// <summary>
    /// Settings loaded from the provider, grouped per camera id; one camera gets one entry for each
    /// stored setting item that names it.
    /// </summary>
    private readonly Dictionary<Guid, List<RecordingSettingsData>> nvrRecordingData = new Dictionary<Guid, List<RecordingSettingsData>>();
    /// <summary>
    /// Settings assembled from recording sets, keyed by camera id, so each camera's sets are
    /// evaluated once per load.
    /// </summary>
    private readonly Dictionary<Guid, List<RecordingSettingsData>> vcsRecordingData = new Dictionary<Guid, List<RecordingSettingsData>>();
    /// <summary>
    /// Finished camera views keyed by data object id; Camera returns an entry from here before
    /// building anything.
    /// </summary>
    private readonly Dictionary<Guid, IVcsCameraData> cameraData = new Dictionary<Guid, IVcsCameraData>();
    /// <summary>
    /// Guards the four dictionaries and the pre-alarm map, because LoadData rebuilds them while
    /// Camera or Schedules may be reading them.
    /// </summary>
    private readonly object syncObject = new object();
    private IRecordingSettingsDataProvider provider;
    private IScheduleMgr scheduleManager;
    /// <summary>
    /// Null until LoadData runs; CreateCameraData treats a null map or a missing camera as a
    /// pre-alarm duration of 0.
    /// </summary>
    private Dictionary<CameraDataObject, int> eventPreAlarmDurations;

    /// <summary>
    /// Builds the provider over the given broker; everything else stays empty until LoadData is
    /// called.
    /// </summary>
    public RecordingSettingsModel(IScheduleMgr scheduleManager, ObjectBroker broker)
    {
      this.provider = new RecordingSettingsDataProvider(broker);
      this.scheduleManager = scheduleManager;
    }

    /// <summary>
    /// Takes an existing provider instead of building one from a broker, so the model can run over
    /// any IRecordingSettingsDataProvider.
    /// </summary>
    public RecordingSettingsModel(IScheduleMgr scheduleManager, IRecordingSettingsDataProvider provider)
    {
      this.provider = provider;
      this.scheduleManager = scheduleManager;
    }

    /// <summary>
    /// Rebuilds the whole model under the lock, so callers never see a half-cleared state. Camera
    /// views built earlier are dropped and rebuilt from the fresh data on the next Camera call.
    /// </summary>
    public void LoadData()
    {
      // The measured time includes any wait for the lock as well as the provider queries.
      Stopwatch stopwatch = Stopwatch.StartNew();
      lock (this.syncObject)
      {
        this.schedules.Clear();
        this.nvrRecordingData.Clear();
        this.vcsRecordingData.Clear();
        this.cameraData.Clear();
        // Read before any camera view is built, because CreateCameraData takes MaxPreAlarmDuration
        // from this map.
        this.eventPreAlarmDurations = this.provider.GetMaxEventPreAlarmDurations();
        // Schedules are registered first, so a schedule is present even when no setting refers to
        // it. Settings below then get the cached instance back.
        foreach (RecordingScheduleDataObject schedule in this.provider.GetSchedules())
          this.GetSchedule(schedule);
        foreach (RecordingSettingsDataItem recordingSetting in this.provider.GetRecordingSettings())
        {
          RecordingCameraDataObject camera = recordingSetting.Camera;
          RecordingScheduleDataObject schedule = recordingSetting.Schedule;
          RecordingSettingsData recordingSettingsData = new RecordingSettingsData();
          // A missing alarm quality becomes Guid.Empty, while the default and per-stream qualities
          // are dereferenced directly and must be present.
          recordingSettingsData.Primary.AlarmRecordingQuality = recordingSetting.AlarmQuality != null ? recordingSetting.AlarmQuality.Id : Guid.Empty;
          recordingSettingsData.Primary.AlarmRecordingStream = recordingSetting.AlarmRecordingStream;
          recordingSettingsData.Primary.PostAlarmRecordingDuration = recordingSetting.AlarmPostalarmTime;
          recordingSettingsData.Primary.PreAlarmRecordingDuration = recordingSetting.AlarmPrealarmTime;
          recordingSettingsData.DefaultRecordingQuality = recordingSetting.DefaultRecordingQuality.Id;
          recordingSettingsData.Primary.NormalRecordingMode = recordingSetting.NormalRecordingMode;
          recordingSettingsData.Primary.Recording = recordingSetting.Recording;
          recordingSettingsData.Primary.RecordingStream = recordingSetting.RecordingStream;
          recordingSettingsData.Stream1Quality = recordingSetting.Stream1Quality.Id;
          recordingSettingsData.Stream2Quality = recordingSetting.Stream2Quality.Id;
          // Returns the instance already cached for this schedule id and adds one only if the id
          // is new.
          recordingSettingsData.Schedule = this.GetSchedule(schedule);
          recordingSettingsData.LiveStream = recordingSetting.LiveStream;
          recordingSettingsData.UseStream1 = RecordingSettingsModel.UseStreamOneIsSelected(recordingSetting);
          // Stored settings never carry explicit motion recording; only plans built from recording
          // sets can turn it on.
          recordingSettingsData.Primary.ExplicitMotionRecording = false;
          List<RecordingSettingsData> settingsDataList;
          // Groups items by camera id. A camera with three stored items ends up with a
          // three-element list, in the order the provider returns them.
          if (!this.nvrRecordingData.TryGetValue(camera.Id, out settingsDataList))
          {
            settingsDataList = new List<RecordingSettingsData>();
            this.nvrRecordingData.Add(camera.Id, settingsDataList);
          }
          else
            settingsDataList = this.nvrRecordingData[camera.Id];
          if (RecordingSettingsModel.Logger.IsDebugEnabled)
            RecordingSettingsModel.Logger.DebugFormat("camera {0} schedule {1} recording on/off {2} mode {3} stream {4} quality {5}-{6} alarm stream {7} quality {8}", camera.DisplayName, schedule.DisplayName, recordingSettingsData.Primary.Recording, recordingSettingsData.Primary.NormalRecordingMode, recordingSettingsData.Primary.RecordingStream, recordingSettingsData.DefaultRecordingQuality, recordingSettingsData.Stream1Quality, recordingSettingsData.Primary.AlarmRecordingStream, recordingSettingsData.Primary.AlarmRecordingQuality);
          settingsDataList.Add(recordingSettingsData);
        }
      }
      stopwatch.Stop();
      if (!RecordingSettingsModel.Logger.IsDebugEnabled)
        return;
      RecordingSettingsModel.Logger.DebugFormat("Duration to load recording datamodel {0} msec", stopwatch.ElapsedMilliseconds);
    }

    /// <summary>
    /// True only when the pre-event quality is a predefined quality of type Stream1. A null value
    /// or a non-predefined quality gives false.
    /// </summary>
    private static bool UseStreamOneIsSelected(RecordingSettingsDataItem recordingSettingItem)
    {
      RecordingQualityPredefinedDataObject predefinedDataObject = recordingSettingItem.PreeventQuality as RecordingQualityPredefinedDataObject;
      return predefinedDataObject != null && predefinedDataObject.QualityType == DefaultRecordingQuality.Stream1;
    }

    /// <summary>
    /// Returns the cached schedule model for this id, or converts the data object on first sight. A
    /// second call with the same id returns the first instance, even if its days have changed
    /// since.
    /// </summary>
    private IRecordingScheduleData GetSchedule(
      RecordingScheduleDataObject scheduleDo)
    {
      IRecordingScheduleData scheduleData;
      if (!this.schedules.TryGetValue(scheduleDo.Id, out scheduleData))
      {
        RecordingScheduleData newScheduleData = new RecordingScheduleData(scheduleDo.Id);
        scheduleData = newScheduleData;
        newScheduleData.DisplayName = scheduleDo.DisplayName;
        // Copies weekly days into model items so the model does not hold the repository's day
        // objects.
        List<IScheduledDayDataItem> scheduledDays = new List<IScheduledDayDataItem>();
        foreach (ObjectRepository.Packages.Schedules.ScheduledDayDataItem scheduledDay in scheduleDo.ScheduledDays)
          scheduledDays.Add(new ScheduledDayDataItem()
          {
            DayOfWeek = scheduledDay.DayOfWeek,
            EndTime = scheduledDay.EndTime,
            StartTime = scheduledDay.StartTime
          });
        newScheduleData.SetScheduledDays(scheduledDays);
        // Special days are dated exceptions and are copied the same way as the weekly days.
        List<IScheduledSpecialDayDataItem> specialDays = new List<IScheduledSpecialDayDataItem>();
        foreach (ObjectRepository.Packages.Schedules.ScheduledSpecialDayDataItem specialDay in scheduleDo.SpecialDays)
          specialDays.Add(new ScheduledSpecialDayDataItem()
          {
            Date = specialDay.Date,
            EndTime = specialDay.EndTime,
            StartTime = specialDay.StartTime
          });
        newScheduleData.SetSpecialDays(specialDays);
        this.schedules.Add(scheduleDo.Id, newScheduleData);
        if (RecordingSettingsModel.Logger.IsDebugEnabled)
          RecordingSettingsModel.Logger.DebugFormat("add schedule {0} id {1}", newScheduleData.DisplayName, newScheduleData.DataObjectId);
      }
      return scheduleData;
    }

    /// <summary>
    /// Returns a copy taken under the lock, so the caller can enumerate it while LoadData clears
    /// and refills the dictionary.
    /// </summary>
    public IEnumerable<IRecordingScheduleData> Schedules
    {
      get
      {
        lock (this.syncObject)
          return this.schedules.Values.ToList<IRecordingScheduleData>();
      }
    }

    /// <summary>
    /// Resolves a camera to its cached view or builds one. A camera attached through a streaming
    /// gateway channel is built from that channel even when the camera itself is a VCS camera,
    /// because the proxy check runs first.
    /// </summary>
    public IVcsCameraData Camera(ICamera camera)
    {
      lock (this.syncObject)
      {
        IVcsCameraData vcsCameraData;
        // Cache hit returns at once, so a later change to the camera's data objects shows up only
        // after LoadData clears the cache.
        if (this.cameraData.TryGetValue(camera.ID, out vcsCameraData))
          return vcsCameraData;
        if (camera.ProxyAttachedCamera is StreamingGatewayChannelDataObject attachedCamera)
          return this.CreateCameraData(attachedCamera);
        if (camera is VcsCameraDataObject vcsCameraDataObject)
          return this.CreateCameraData(vcsCameraDataObject);
      }
      // Reached when the camera has no gateway channel and is not a VCS camera, so no view can be
      // built for it.
      throw new InvalidOperationException();
    }

    /// <summary>
    /// Lazy iterator: each camera is resolved only when enumerated, and each Camera call takes the
    /// lock on its own, so a LoadData call can fall between two yielded cameras.
    /// </summary>
    public IEnumerable<IVcsCameraData> Cameras(IConfigurableEncoder encoder)
    {
      foreach (ICamera camera in encoder.Cameras)
        yield return this.Camera(camera);
    }

    /// <summary>
    /// Builds one of three kinds of view. If stored settings exist for the camera id they are used
    /// as loaded. Otherwise settings come from the camera's primary and secondary recording sets.
    /// If it has neither, a view without recording settings is built. The result is cached through
    /// AddCamera.
    /// </summary>
    private IVcsCameraData CreateCameraData(
      VcsCameraDataObject vcsCameraDo)
    {
      // When the camera needs an image resolution and one is available, the stream count comes
      // from the resolutions rather than the stream settings.
      int streamCount = vcsCameraDo.NumberOfVideoStreamsSettings;
      if (vcsCameraDo.NeedsImageResolution && vcsCameraDo.IsImageResolutionAvailable)
        streamCount = vcsCameraDo.NumberOfVideoStreamResolutions;
      IVideoStream[] streams = new IVideoStream[streamCount];
      // Stream settings are numbered from 1, so a camera with 3 streams fills slots 0 to 2 with
      // streams 1, 2 and 3.
      for (int index = 0; index < streams.Length; ++index)
        streams[index] = vcsCameraDo.VideoStreamSettings(index + 1);
      List<RecordingSettingsData> settingsDataList;
      VcsCameraData vcsCameraData;
      if (this.nvrRecordingData.TryGetValue(vcsCameraDo.Id, out settingsDataList))
      {
        // A camera whose encoder sits under an NVR gets an NvrCameraData, the only view built with
        // the schedule manager; other cameras with stored settings get a plain VcsCameraData.
        if (vcsCameraDo.Encoder.Parent is NVRDataObject)
          vcsCameraData = new NvrCameraData(vcsCameraDo.Id, this.scheduleManager, vcsCameraDo.DisplayName, streams, settingsDataList, vcsCameraDo.IsBypassed);
        else
          vcsCameraData = new VcsCameraData(vcsCameraDo.Id, vcsCameraDo.DisplayName, streams, settingsDataList, vcsCameraDo.IsBypassed, vcsCameraDo.NeedsImageResolution && !vcsCameraDo.IsImageResolutionAvailable);
        // The list has at least one element, because LoadData creates a camera's list only when it
        // adds an item to it. The live stream comes from the first stored item.
        vcsCameraData.SetLiveStreamNumber(settingsDataList[0].LiveStream);
        vcsCameraData.NetworkAddress = vcsCameraDo.NetworkAddress;
        vcsCameraData.MinStorageTime = vcsCameraDo.MinStorageTime;
        vcsCameraData.VideoInputNumber = vcsCameraDo.VideoInputNumber;
        // Views built from stored settings always report no dual recording and a pre-alarm limit
        // of 0.
        vcsCameraData.RecordingMode = DualRecordingEnum.NoRecording;
        vcsCameraData.MaxPreAlarmDuration = 0;
        RecordingSettingsModel.Logger.DebugFormat("NVR: camera {0} live stream {1} video input {2} min storage {3}", vcsCameraData.NetworkAddress, vcsCameraData.LiveStreamNumber, vcsCameraData.VideoInputNumber, vcsCameraData.MinStorageTime);
      }
      else
      {
        VcsRecordingSetDataObject scheduledRecordingSet = vcsCameraDo.ScheduledRecordingSet;
        VcsRecordingSetDataObject recordingSetDataObject = vcsCameraDo.SecondaryScheduledRecordingSet;
        if (scheduledRecordingSet != null || recordingSetDataObject != null)
        {
          EncoderDeviceDataObject encoder = vcsCameraDo.Encoder;
          // The encoder family is passed so that plans for other device families are skipped,
          // following FamilyEquals.
          List<RecordingSettingsData> vcsRecordingData = this.GetVcsRecordingData(new RecordingSettingsModel.VcsRecordingCameraWrapper(vcsCameraDo), scheduledRecordingSet, recordingSetDataObject, encoder.EncoderFamily);
          vcsCameraData = new VcsCameraData(vcsCameraDo.Id, vcsCameraDo.DisplayName, streams, vcsRecordingData, vcsCameraDo.IsBypassed, vcsCameraDo.NeedsImageResolution && !vcsCameraDo.IsImageResolutionAvailable);
          vcsCameraData.SetLiveStreamNumber(vcsCameraDo.LiveStream);
          vcsCameraData.NetworkAddress = vcsCameraDo.NetworkAddress;
          vcsCameraData.MinStorageTime = vcsCameraDo.MinStorageTime;
          vcsCameraData.VideoInputNumber = vcsCameraDo.VideoInputNumber;
          vcsCameraData.RecordingMode = vcsCameraDo.EnabledDualRecording;
          int outDuration;
          // Starts from the event pre-alarm maximum for this camera, or 0 when the map is absent
          // or has no entry.
          vcsCameraData.MaxPreAlarmDuration = this.eventPreAlarmDurations == null || !this.eventPreAlarmDurations.TryGetValue(vcsCameraDo, out outDuration) ? 0 : outDuration;
          // With scheduled primary recording, the provider's maximum primary pre-alarm time can
          // raise the value but never lower it: event 5 and primary 10 give 10, event 12 and
          // primary 10 keep 12.
          if (vcsCameraDo.EnabledDualRecording == DualRecordingEnum.SchedulePrimary)
          {
            int preAlarmDuration = this.provider.GetMaxPreAlarmDuration(vcsCameraDo, true);
            if (preAlarmDuration > vcsCameraData.MaxPreAlarmDuration)
              vcsCameraData.MaxPreAlarmDuration = preAlarmDuration;
          }
          RecordingSettingsModel.Logger.DebugFormat("VRM: camera {0} live stream {1} video input {2} min storage {3} max pre alarm {4}", vcsCameraData.NetworkAddress, vcsCameraData.LiveStreamNumber, vcsCameraData.VideoInputNumber, vcsCameraData.MinStorageTime, vcsCameraData.MaxPreAlarmDuration);
        }
        else
        {
          // A null settings list marks a camera without any recording set; the view still carries
          // live stream, address and storage time.
          vcsCameraData = new VcsCameraData(vcsCameraDo.Id, vcsCameraDo.DisplayName, streams, null, vcsCameraDo.IsBypassed, vcsCameraDo.NeedsImageResolution && !vcsCameraDo.IsImageResolutionAvailable);
          vcsCameraData.SetLiveStreamNumber(vcsCameraDo.LiveStream);
          vcsCameraData.NetworkAddress = vcsCameraDo.NetworkAddress;
          vcsCameraData.MinStorageTime = vcsCameraDo.MinStorageTime;
          vcsCameraData.VideoInputNumber = vcsCameraDo.VideoInputNumber;
          vcsCameraData.RecordingMode = DualRecordingEnum.NoRecording;
          vcsCameraData.MaxPreAlarmDuration = 0;
          RecordingSettingsModel.Logger.DebugFormat("LIVE: camera {0} live stream {1} video input {2} min storage {3}", vcsCameraData.NetworkAddress, vcsCameraData.LiveStreamNumber, vcsCameraData.VideoInputNumber, vcsCameraData.MinStorageTime);
        }
      }
      this.AddCamera(vcsCameraData);
      return vcsCameraData;
    }

    /// <summary>
    /// Builds a view for a camera reached through a streaming gateway channel. The channel must
    /// have a recording set and never gets a secondary one. The view has no stream array, and
    /// recording mode and pre-alarm limit are left as VcsCameraData sets them.
    /// </summary>
    private IVcsCameraData CreateCameraData(
      StreamingGatewayChannelDataObject channelDo)
    {
      VcsRecordingSetDataObject scheduledRecordingSet = channelDo.ScheduledRecordingSet;
      if (scheduledRecordingSet == null)
        throw new InvalidOperationException(string.Format("stream gateway channel {0} line {1} has no recording set", channelDo.NetworkAddress, channelDo.LineNumber));
      StreamingGatewayDataObject gateway = channelDo.Gateway;
      RecordingSettingsModel.VcsRecordingCameraWrapper cameraDo = new RecordingSettingsModel.VcsRecordingCameraWrapper(channelDo);
      ChipSet encoderFamily = gateway.EncoderFamily;
      VcsRecordingSetDataObject vcsSecRecordingSetDo = null;
      ChipSet deviceFamily = encoderFamily;
      List<RecordingSettingsData> vcsRecordingData = this.GetVcsRecordingData(cameraDo, scheduledRecordingSet, vcsSecRecordingSetDo, deviceFamily);
      // The view uses the camera id and name from the channel; the bypass flag comes from the
      // channel's camera and is false when that camera is null.
      VcsCameraData vcsCameraData = new VcsCameraData(channelDo.CameraId, channelDo.CameraDisplayName, null, vcsRecordingData, ((DeviceDataObject) channelDo.Camera)?.IsBypassed ?? false, false);
      vcsCameraData.SetLiveStreamNumber(channelDo.CameraLiveStream);
      vcsCameraData.NetworkAddress = gateway.NetworkAddress;
      vcsCameraData.MinStorageTime = channelDo.MinStorageTime;
      // The gateway's line number stands in for the video input, and the address is the gateway's
      // rather than the camera's.
      vcsCameraData.VideoInputNumber = channelDo.GatewayLineNumber;
      RecordingSettingsModel.Logger.DebugFormat("VRM: camera {0} live stream {1} video input {2} min storage {3}", vcsCameraData.NetworkAddress, vcsCameraData.LiveStreamNumber, vcsCameraData.VideoInputNumber, vcsCameraData.MinStorageTime);
      this.AddCamera(vcsCameraData);
      return vcsCameraData;
    }

    /// <summary>
    /// The first view stored for an id is kept and later ones are ignored. The caller still returns
    /// the view it built, even when that view was not stored.
    /// </summary>
    private void AddCamera(VcsCameraData vcsCameraData)
    {
      if (this.cameraData.ContainsKey(vcsCameraData.DataObjectId))
        return;
      this.cameraData.Add(vcsCameraData.DataObjectId, vcsCameraData);
    }

    /// <summary>
    /// Merges the primary and secondary sets into one settings entry per schedule and caches the
    /// list under the camera id. A repeated call for the same id returns the cached list and
    /// ignores the new sets and family.
    /// </summary>
    private List<RecordingSettingsData> GetVcsRecordingData(
      VcsRecordingCameraWrapper cameraDo,
      VcsRecordingSetDataObject vcsRecordingSetDo,
      VcsRecordingSetDataObject vcsSecRecordingSetDo,
      ChipSet deviceFamily)
    {
      VcsCameraDataObject cameraDataObject = cameraDo.VcsCameraDataObject;
      // Gateway channels are not VCS cameras, so they fall back to the H264 platform, and
      // per-camera quality values below become empty.
      EncoderPlatformEnum platform = cameraDataObject != null ? cameraDataObject.Encoder.EncoderPlatform : EncoderPlatformEnum.H264;
      Guid id = cameraDo.Id;
      if (this.vcsRecordingData.ContainsKey(id))
        return this.vcsRecordingData[id];
      Dictionary<Guid, RecordingSettingsModel.RecordingSet> dictRecordings = new Dictionary<Guid, RecordingSettingsModel.RecordingSet>();
      // Primary plans go in first, so a secondary plan for the same schedule joins the existing
      // entry instead of adding one.
      if (vcsRecordingSetDo != null)
        this.CreateRecordingsForPrimaryRecording(vcsRecordingSetDo, deviceFamily, dictRecordings);
      if (vcsSecRecordingSetDo != null)
        this.CreateRecordingsForSecondaryRecording(vcsSecRecordingSetDo, deviceFamily, dictRecordings);
      foreach (RecordingSettingsModel.RecordingSet recordingSet in dictRecordings.Values)
        RecordingSettingsModel.SetRecordingSettingsData(cameraDo, cameraDataObject, recordingSet, platform);
      List<RecordingSettingsData> list = dictRecordings.Values.Select<RecordingSettingsModel.RecordingSet, RecordingSettingsData>(a => a.Data).ToList<RecordingSettingsData>();
      this.vcsRecordingData.Add(id, list);
      return list;
    }

    /// <summary>
    /// Adds one entry per matching plan, keyed by schedule id. Two matching plans in one set that
    /// name the same schedule make Dictionary.Add throw an ArgumentException.
    /// </summary>
    private void CreateRecordingsForPrimaryRecording(
      VcsRecordingSetDataObject vcsRecordingSetDo,
      ChipSet deviceFamily,
      Dictionary<Guid, RecordingSettingsModel.RecordingSet> dictRecordings)
    {
      foreach (VcsRecordingPlanDataObject setting in vcsRecordingSetDo.Settings)
      {
        if (RecordingSettingsModel.FamilyEquals(deviceFamily, setting.DeviceFamily))
          dictRecordings.Add(this.GetSchedule(setting.Schedule).DataObjectId, new RecordingSettingsModel.RecordingSet()
          {
            Data = new RecordingSettingsData()
            {
              Schedule = this.GetSchedule(setting.Schedule)
            },
            PrimaryPlan = setting,
            ScheduleDisplayName = setting.Schedule.DisplayName
          });
      }
    }

    /// <summary>
    /// A matching plan whose schedule already has an entry becomes that entry's secondary plan.
    /// Otherwise it starts an entry with only a secondary plan.
    /// </summary>
    private void CreateRecordingsForSecondaryRecording(
      VcsRecordingSetDataObject vcsSecRecordingSetDo,
      ChipSet deviceFamily,
      Dictionary<Guid, RecordingSettingsModel.RecordingSet> dictRecordings)
    {
      foreach (VcsRecordingPlanDataObject setting in vcsSecRecordingSetDo.Settings)
      {
        if (RecordingSettingsModel.FamilyEquals(deviceFamily, setting.DeviceFamily))
        {
          RecordingSettingsModel.RecordingSet recordingSet;
          if (dictRecordings.TryGetValue(setting.Schedule.DataObjectId, out recordingSet))
            recordingSet.SecondaryPlan = setting;
          else
            dictRecordings.Add(this.GetSchedule(setting.Schedule).DataObjectId, new RecordingSettingsModel.RecordingSet()
            {
              Data = new RecordingSettingsData()
              {
                Schedule = this.GetSchedule(setting.Schedule)
              },
              SecondaryPlan = setting,
              ScheduleDisplayName = setting.Schedule.DisplayName
            });
        }
      }
    }

    /// <summary>
    /// Seeds stream qualities from the camera, then applies the primary and secondary plans. The
    /// quality strings passed by ref only feed the log lines.
    /// </summary>
    private static void SetRecordingSettingsData(
      VcsRecordingCameraWrapper cameraDo,
      VcsCameraDataObject vcsCameraDo,
      RecordingSettingsModel.RecordingSet recordingSet,
      EncoderPlatformEnum platform)
    {
      string alarmRecordingQuality = string.Empty;
      string defaultQuality = vcsCameraDo != null ? vcsCameraDo.Stream1Quality.DisplayName : string.Empty;
      recordingSet.Data.Stream1Quality = vcsCameraDo != null ? vcsCameraDo.Stream1Quality.Id : Guid.Empty;
      string stream1Quality = vcsCameraDo != null ? vcsCameraDo.Stream1Quality.DisplayName : string.Empty;
      recordingSet.Data.Stream2Quality = vcsCameraDo != null ? vcsCameraDo.Stream2Quality.Id : Guid.Empty;
      string stream2Quality = vcsCameraDo != null ? vcsCameraDo.Stream2Quality.DisplayName : string.Empty;
      recordingSet.Data.LiveStream = cameraDo.LiveStream;
      // Derived from the live stream setting, unlike LoadData, which takes it from the pre-event
      // quality.
      recordingSet.Data.UseStream1 = cameraDo.LiveStream == LiveStreamEnum.Stream1;
      if (recordingSet.PrimaryPlan != null)
        RecordingSettingsModel.SetPrimaryRecordingSettings(cameraDo, vcsCameraDo, recordingSet, platform, ref alarmRecordingQuality, ref stream1Quality, ref stream2Quality);
      if (recordingSet.SecondaryPlan != null)
        RecordingSettingsModel.SetSecondaryRecordingSettings(cameraDo, vcsCameraDo, recordingSet, platform, ref alarmRecordingQuality, ref stream1Quality, ref stream2Quality);
      if (!RecordingSettingsModel.Logger.IsDebugEnabled)
        return;
      // The default quality logged is the Stream1 quality name, matching how
      // DefaultRecordingQuality is set in the plan methods.
      RecordingSettingsModel.Logger.DebugFormat("camera={0} schedule={1} default quality={2} stream1 quality={3} stream2 quality={4}", cameraDo.DisplayName, recordingSet.ScheduleDisplayName, defaultQuality, stream1Quality, stream2Quality);
    }

    /// <summary>
    /// Copies the primary plan into the entry's primary settings and, when the plan has a recording
    /// quality, replaces the stream quality for the stream it records.
    /// </summary>
    private static void SetPrimaryRecordingSettings(
      VcsRecordingCameraWrapper cameraDo,
      VcsCameraDataObject vcsCameraDo,
      RecordingSettingsModel.RecordingSet recordingSet,
      EncoderPlatformEnum platform,
      ref string alarmRecordingQuality,
      ref string stream1Quality,
      ref string stream2Quality)
    {
      if (cameraDo == null)
        throw new ArgumentNullException(nameof (cameraDo));
      if (recordingSet == null)
        throw new ArgumentNullException(nameof (recordingSet));
      // The check applies to the entry's primary plan, but the reported parameter name is
      // recordingSet.
      if (recordingSet.PrimaryPlan == null)
        throw new ArgumentNullException(nameof (recordingSet));
      recordingSet.Data.Primary.Recording = recordingSet.PrimaryPlan.Recording;
      recordingSet.Data.Primary.IsAudioRecordingDisabled = recordingSet.PrimaryPlan.IsAudioRecordingDisabled;
      recordingSet.Data.Primary.IsMetadataRecordingDisabled = recordingSet.PrimaryPlan.IsMetadataRecordingDisabled;
      recordingSet.Data.Primary.RecordingStream = recordingSet.PrimaryPlan.RecordingStream;
      RecordingStreamEnum recordingStream = recordingSet.PrimaryPlan.AlarmRecordingStream;
      // Devices whose alarm stream must match the recording stream ignore the plan's alarm stream.
      // A plan recording Stream2 with an alarm stream of Stream1 then records alarms on Stream2.
      if (cameraDo.Parent is VcsEncoderDeviceDataObject parent && parent.AlarmStreamAlwaysEqualRecordingStream)
        recordingStream = recordingSet.Data.Primary.RecordingStream;
      recordingSet.Data.Primary.AlarmRecordingStream = recordingStream;
      // The active platform is taken for the stream after that override, and the default value is
      // used when there is no VCS camera.
      recordingSet.Data.Primary.AlarmRecordingQuality = RecordingSettingsModel.GetQualityId(recordingSet.PrimaryPlan.AlarmRecording, recordingSet.PrimaryPlan.AlarmRecordingQualityProxy, recordingStream, platform, vcsCameraDo != null ? vcsCameraDo.ActivePlatform(RecordingSettingsModel.ConvertStream(recordingStream)) : default (EncoderPlatformEnum));
      alarmRecordingQuality = RecordingSettingsModel.GetQualityName(recordingSet.PrimaryPlan.AlarmRecording, recordingSet.PrimaryPlan.AlarmRecordingQualityProxy, recordingStream, platform, vcsCameraDo != null ? vcsCameraDo.ActivePlatform(RecordingSettingsModel.ConvertStream(recordingStream)) : default (EncoderPlatformEnum));
      // Explicit motion recording needs both the plan flag and alarm recording switched on; either
      // one alone leaves it false.
      recordingSet.Data.Primary.ExplicitMotionRecording = recordingSet.PrimaryPlan.AlarmRecording == RecordingEnum.On && recordingSet.PrimaryPlan.ExplicitMotionRecording;
      recordingSet.Data.Primary.PostAlarmRecordingDuration = recordingSet.PrimaryPlan.AlarmPostalarmTime;
      recordingSet.Data.Primary.PreAlarmRecordingDuration = recordingSet.PrimaryPlan.AlarmPrealarmTime;
      recordingSet.Data.DefaultRecordingQuality = vcsCameraDo != null ? vcsCameraDo.Stream1Quality.Id : Guid.Empty;
      recordingSet.Data.Primary.NormalRecordingMode = recordingSet.PrimaryPlan.RecordingMode;
      // Only Stream1 and Stream2 recordings replace a stream quality; any other recording stream
      // keeps the camera's values seeded by SetRecordingSettingsData.
      if (recordingSet.PrimaryPlan.RecordingQualityProxy != null)
      {
        if (recordingSet.PrimaryPlan.RecordingStream == RecordingStreamEnum.Stream1)
        {
          recordingSet.Data.Stream1Quality = RecordingSettingsModel.GetQualityId(recordingSet.PrimaryPlan.Recording, recordingSet.PrimaryPlan.RecordingQualityProxy, recordingSet.PrimaryPlan.RecordingStream, platform, vcsCameraDo != null ? vcsCameraDo.ActivePlatform(RecordingSettingsModel.ConvertStream(recordingSet.PrimaryPlan.RecordingStream)) : default (EncoderPlatformEnum));
          stream1Quality = recordingSet.PrimaryPlan.RecordingQualityProxy.DisplayName;
        }
        else if (recordingSet.PrimaryPlan.RecordingStream == RecordingStreamEnum.Stream2)
        {
          recordingSet.Data.Stream2Quality = RecordingSettingsModel.GetQualityId(recordingSet.PrimaryPlan.Recording, recordingSet.PrimaryPlan.RecordingQualityProxy, recordingSet.PrimaryPlan.RecordingStream, platform, vcsCameraDo != null ? vcsCameraDo.ActivePlatform(RecordingSettingsModel.ConvertStream(recordingSet.PrimaryPlan.RecordingStream)) : default (EncoderPlatformEnum));
          stream2Quality = recordingSet.PrimaryPlan.RecordingQualityProxy.DisplayName;
        }
      }
      if (!RecordingSettingsModel.Logger.IsDebugEnabled)
        return;
      RecordingSettingsModel.Logger.DebugFormat("primary recording camera={0} schedule={1} recording on/off={2} mode={3} stream={4} alarm stream={5} quality={6} ({7}) motion on/off={8}", cameraDo.DisplayName, recordingSet.ScheduleDisplayName, recordingSet.Data.Primary.Recording, recordingSet.Data.Primary.NormalRecordingMode, recordingSet.Data.Primary.RecordingStream, recordingSet.Data.Primary.AlarmRecordingStream, recordingSet.Data.Primary.AlarmRecordingQuality, alarmRecordingQuality, recordingSet.Data.Primary.ExplicitMotionRecording);
    }

    /// <summary>
    /// Mirrors the primary method for the secondary settings, but the default quality and stream
    /// qualities are set only when the entry has no primary plan, so primary values take
    /// precedence.
    /// </summary>
    private static void SetSecondaryRecordingSettings(
      VcsRecordingCameraWrapper cameraDo,
      VcsCameraDataObject vcsCameraDo,
      RecordingSettingsModel.RecordingSet recordingSet,
      EncoderPlatformEnum platform,
      ref string alarmRecordingQuality,
      ref string stream1Quality,
      ref string stream2Quality)
    {
      if (cameraDo == null)
        throw new ArgumentNullException(nameof (cameraDo));
      if (recordingSet == null)
        throw new ArgumentNullException(nameof (recordingSet));
      if (recordingSet.SecondaryPlan == null)
        throw new ArgumentNullException(nameof (recordingSet));
      recordingSet.Data.Secondary.Recording = recordingSet.SecondaryPlan.Recording;
      recordingSet.Data.Secondary.IsAudioRecordingDisabled = recordingSet.SecondaryPlan.IsAudioRecordingDisabled;
      recordingSet.Data.Secondary.IsMetadataRecordingDisabled = recordingSet.SecondaryPlan.IsMetadataRecordingDisabled;
      recordingSet.Data.Secondary.RecordingStream = recordingSet.SecondaryPlan.RecordingStream;
      RecordingStreamEnum recordingStream = recordingSet.SecondaryPlan.AlarmRecordingStream;
      if (cameraDo.Parent is VcsEncoderDeviceDataObject parent && parent.AlarmStreamAlwaysEqualRecordingStream)
        recordingStream = recordingSet.Data.Secondary.RecordingStream;
      recordingSet.Data.Secondary.AlarmRecordingStream = recordingStream;
      // The VCS camera is dereferenced here without the null check the primary method uses.
      recordingSet.Data.Secondary.AlarmRecordingQuality = RecordingSettingsModel.GetQualityId(recordingSet.SecondaryPlan.AlarmRecording, recordingSet.SecondaryPlan.AlarmRecordingQualityProxy, recordingStream, platform, vcsCameraDo.ActivePlatform(RecordingSettingsModel.ConvertStream(recordingStream)));
      alarmRecordingQuality = RecordingSettingsModel.GetQualityName(recordingSet.SecondaryPlan.AlarmRecording, recordingSet.SecondaryPlan.AlarmRecordingQualityProxy, recordingStream, platform, vcsCameraDo.ActivePlatform(RecordingSettingsModel.ConvertStream(recordingStream)));
      // An entry with both plans already has its default quality from the primary method.
      if (recordingSet.PrimaryPlan == null)
        recordingSet.Data.DefaultRecordingQuality = vcsCameraDo != null ? vcsCameraDo.Stream1Quality.Id : Guid.Empty;
      recordingSet.Data.Secondary.ExplicitMotionRecording = recordingSet.SecondaryPlan.AlarmRecording == RecordingEnum.On && recordingSet.SecondaryPlan.ExplicitMotionRecording;
      recordingSet.Data.Secondary.PostAlarmRecordingDuration = recordingSet.SecondaryPlan.AlarmPostalarmTime;
      recordingSet.Data.Secondary.PreAlarmRecordingDuration = recordingSet.SecondaryPlan.AlarmPrealarmTime;
      recordingSet.Data.Secondary.NormalRecordingMode = recordingSet.SecondaryPlan.RecordingMode;
      if (recordingSet.PrimaryPlan == null && recordingSet.SecondaryPlan.RecordingQualityProxy != null)
      {
        if (recordingSet.SecondaryPlan.RecordingStream == RecordingStreamEnum.Stream1)
        {
          recordingSet.Data.Stream1Quality = RecordingSettingsModel.GetQualityId(recordingSet.SecondaryPlan.Recording, recordingSet.SecondaryPlan.RecordingQualityProxy, recordingSet.SecondaryPlan.RecordingStream, platform, vcsCameraDo.ActivePlatform(RecordingSettingsModel.ConvertStream(recordingSet.SecondaryPlan.RecordingStream)));
          stream1Quality = recordingSet.SecondaryPlan.RecordingQualityProxy.DisplayName;
        }
        else if (recordingSet.SecondaryPlan.RecordingStream == RecordingStreamEnum.Stream2)
        {
          recordingSet.Data.Stream2Quality = RecordingSettingsModel.GetQualityId(recordingSet.SecondaryPlan.Recording, recordingSet.SecondaryPlan.RecordingQualityProxy, recordingSet.SecondaryPlan.RecordingStream, platform, vcsCameraDo.ActivePlatform(RecordingSettingsModel.ConvertStream(recordingSet.SecondaryPlan.RecordingStream)));
          stream2Quality = recordingSet.SecondaryPlan.RecordingQualityProxy.DisplayName;
        }
      }
      if (!RecordingSettingsModel.Logger.IsDebugEnabled)
        return;
      RecordingSettingsModel.Logger.DebugFormat("secondary recording camera={0} schedule={1} recording on/off={2} mode={3} stream={4} alarm stream={5} quality={6} ({7}) motion on/off={8}", cameraDo.DisplayName, recordingSet.ScheduleDisplayName, recordingSet.Data.Secondary.Recording, recordingSet.Data.Secondary.NormalRecordingMode, recordingSet.Data.Secondary.RecordingStream, recordingSet.Data.Secondary.AlarmRecordingStream, recordingSet.Data.Secondary.AlarmRecordingQuality, alarmRecordingQuality, recordingSet.Data.Secondary.ExplicitMotionRecording);
    }

    /// <summary>
    /// Maps a recording stream to an encoder stream for ActivePlatform: Stream1 and Stream4 both
    /// give Stream1, Stream2 gives Stream2, and every other value gives Live.
    /// </summary>
    private static EncoderStreamEnum ConvertStream(
      RecordingStreamEnum stream)
    {
      switch (stream)
      {
        case RecordingStreamEnum.Stream1:
        case RecordingStreamEnum.Stream4:
          return EncoderStreamEnum.Stream1;
        case RecordingStreamEnum.Stream2:
          return EncoderStreamEnum.Stream2;
        default:
          return EncoderStreamEnum.Live;
      }
    }

    /// <summary>
    /// Yields the quality id for the platform and stream when recording is on and a quality proxy
    /// exists; otherwise Guid.Empty.
    /// </summary>
    private static Guid GetQualityId(
      RecordingEnum recordingEnum,
      RecordingQualityProxyDataObject qualityProxy,
      RecordingStreamEnum recordingStream,
      EncoderPlatformEnum platform,
      EncoderPlatformEnum activePlatform)
    {
      return recordingEnum == RecordingEnum.On && qualityProxy != null ? qualityProxy.GetQuality(platform, EncoderPlatformNameProvider.Convert(recordingStream), activePlatform).Id : Guid.Empty;
    }

    /// <summary>
    /// Same rule as GetQualityId, returning the display name or an empty string.
    /// </summary>
    private static string GetQualityName(
      RecordingEnum recordingEnum,
      RecordingQualityProxyDataObject qualityProxy,
      RecordingStreamEnum recordingStream,
      EncoderPlatformEnum platform,
      EncoderPlatformEnum activePlatform)
    {
      return recordingEnum == RecordingEnum.On && qualityProxy != null ? qualityProxy.GetQuality(platform, EncoderPlatformNameProvider.Convert(recordingStream), activePlatform).DisplayName : string.Empty;
    }

    /// <summary>
    /// True for equal families and for any pair within DM6437, ImX6Sabrelite and ImX6Mxv3. DM6437
    /// against ImX6Mxv3 gives true, while two different families outside that group give false. The
    /// result does not depend on argument order.
    /// </summary>
    private static bool FamilyEquals(ChipSet deviceFamily1, ChipSet deviceFamily2)
    {
      if (deviceFamily1 == deviceFamily2)
        return true;
      switch (deviceFamily1)
      {
        case ChipSet.DM6437:
        case ChipSet.ImX6Sabrelite:
        case ChipSet.ImX6Mxv3:
          if (deviceFamily2 == ChipSet.DM6437 || deviceFamily2 == ChipSet.ImX6Sabrelite || deviceFamily2 == ChipSet.ImX6Mxv3)
            return true;
          break;
      }
      return false;
    }

    /// <summary>
    /// Gives a camera data object and a streaming gateway channel one shape. Each property reads
    /// the camera when one is held and otherwise casts to the channel, so only these two kinds are
    /// supported.
    /// </summary>
    private sealed class VcsRecordingCameraWrapper
    {
      private readonly DataObject dataObject;

      internal VcsRecordingCameraWrapper(CameraDataObject cameraDo) => this.dataObject = cameraDo;

      internal VcsRecordingCameraWrapper(StreamingGatewayChannelDataObject streamingGatewayChannelDo) => this.dataObject = streamingGatewayChannelDo;

      /// <summary>
      /// Null for gateway channels, which is how the model tells the two kinds apart.
      /// </summary>
      internal VcsCameraDataObject VcsCameraDataObject => this.dataObject as VcsCameraDataObject;

      /// <summary>
      /// For a channel this is the id of the camera behind it, so both sources are cached under
      /// camera ids.
      /// </summary>
      internal Guid Id => !(this.dataObject is CameraDataObject dataObject) ? ((StreamingGatewayChannelDataObject) this.dataObject).CameraId : dataObject.Id;

      /// <summary>
      /// A channel's parent is its gateway; this is the object checked for the alarm stream rule.
      /// </summary>
      internal DataObject Parent => !(this.dataObject is CameraDataObject dataObject) ? ((StreamingGatewayChannelDataObject) this.dataObject).Gateway : dataObject.Parent;

      internal LiveStreamEnum LiveStream => !(this.dataObject is CameraDataObject dataObject) ? ((StreamingGatewayChannelDataObject) this.dataObject).CameraLiveStream : dataObject.LiveStream;

      internal string DisplayName => !(this.dataObject is CameraDataObject dataObject) ? ((StreamingGatewayChannelDataObject) this.dataObject).CameraDisplayName : dataObject.DisplayName;
    }

    /// <summary>
    /// Working record for one schedule while merging: the settings entry being filled and the plans
    /// from each recording set, either of which may be null.
    /// </summary>
    private class RecordingSet
    {
      public RecordingSettingsData Data { get; set; }

      public VcsRecordingPlanDataObject PrimaryPlan { get; set; }

      public VcsRecordingPlanDataObject SecondaryPlan { get; set; }

      /// <summary>
      /// Kept only for log messages.
      /// </summary>
      public string ScheduleDisplayName { get; set; }
    }
  }
}

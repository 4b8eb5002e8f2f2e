/*
 * Converts between the object broker's recording objects and the page's RecordingDataModel.
 * GetModel reads qualities, scheduled settings, schedules, VRM targets, audio devices and cameras,
 * building one EncoderData per encoder and linking each camera to shared quality and setting
 * objects. SaveModel writes names, storage times, stream qualities and setting assignments back
 * onto the same broker objects, found by id. The camera helpers change single broker objects
 * directly, and CombinedQualityChecker asks both the edited model and the broker whether a quality
 * profile is still referenced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Model;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Nvr;
using ObjectRepository.Packages.RecordingSettings;
using ObjectRepository.Packages.Vms;

namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Accessor
{
    /// <summary>The configuration (object broker) the recording settings are read from and saved into.</summary>
    public class RecordingDataProvider
    {
        public RecordingDataProvider(ObjectBroker broker)
        {
            Broker = broker;
        }

        public ObjectBroker Broker { get; private set; }
    }

    /// <summary>A quality profile is in use when a camera or a scheduled setting of the model, or the configuration, uses it.</summary>
    public class CombinedQualityChecker : IQualityChecker
    {
        private readonly RecordingDataAccessor dataAccessor;
        private readonly RecordingDataModel model;

        public CombinedQualityChecker(RecordingDataAccessor dataAccessor, RecordingDataModel model)
        {
            this.dataAccessor = dataAccessor;
            this.model = model;
        }

        /// <summary>
        /// Two ids are involved: the model holds proxy ids, so cameras and scheduled items are
        /// compared with qualityProxyId, while the broker check looks for qualityId among the
        /// encoders' used qualities. Stream 2 counts only when modifiable, null recording or alarm
        /// qualities never match, and the broker is queried only when the model has no match.
        /// </summary>
        public bool IsQualityInUse(Guid qualityId, Guid qualityProxyId)
        {
            bool inModel = model.Cameras.Any(c => c.Stream1Quality.DataObjectId == qualityProxyId || (c.Stream2Quality.Modifiable && c.Stream2Quality.Quality.DataObjectId == qualityProxyId))
                           || model.GetScheduledSettingsData().SelectMany(s => s.Items).Any(i => i.RecordingQuality?.DataObjectId == qualityProxyId || i.AlarmQuality?.DataObjectId == qualityProxyId);
            return inModel || dataAccessor.IsQualityInUse(qualityId);
        }
    }

    /// <summary>Reads the recording settings model from the configuration and writes an edited model back.</summary>
    public class RecordingDataAccessor
    {
        /// <summary>
        /// Keyed by the short runtime type name of an encoder's ancestor; only an exact name
        /// matches, so a subclass with a different name maps to nothing.
        /// </summary>
        private static readonly Dictionary<string, CameraPageSelection> Recorders = new Dictionary<string, CameraPageSelection>
        {
            { "NVRDataObject", CameraPageSelection.Nvr },
            { "VrmDataObject", CameraPageSelection.Vrm },
            { "LocalStorageDataObject", CameraPageSelection.Local },
            { "LiveOnlyStructureDataObject", CameraPageSelection.LiveOnly },
            { "DiBosServerDeviceDataObject", CameraPageSelection.Dibos },
            { "VidosNvrDataObject", CameraPageSelection.VidOS },
            { "AllegiantDataObject", CameraPageSelection.AllegiantCameras },
            { "DvrServerDeviceDataObject", CameraPageSelection.Dvr }
        };

        private readonly RecordingDataProvider provider;

        public RecordingDataAccessor(RecordingDataProvider provider)
        {
            this.provider = provider;
        }

        private ObjectBroker Broker => provider.Broker;

        public List<QualityData> GetQualityData()
        {
            return Broker[typeof(RecordingQualityProxyDataObject)].Cast<RecordingQualityProxyDataObject>().Select(p => new QualityData(p)).ToList();
        }

        public RecordingDataModel GetModel()
        {
            List<QualityData> qualities = GetQualityData();
            // A null proxy yields an empty QualityData; otherwise the instance from the qualities
            // list is reused, so cameras, settings and the model share objects, and a new one is
            // made only for a proxy missing from that list.
            Func<RecordingQualityProxyDataObject, QualityData> quality = p => p == null ? new QualityData() : qualities.FirstOrDefault(q => q.DataObjectId == p.DataObjectId) ?? new QualityData(p);
            // Built before the cameras because each camera looks up its scheduled settings here by
            // id; an unmatched id leaves that setting null.
            var settings = Broker[typeof(VcsRecordingSetDataObject)].Cast<VcsRecordingSetDataObject>().Select(s => new ScheduledSettingData(s, quality)).ToList();
            var schedules = Broker[typeof(RecordingScheduleDataObject)].Sort("OrderBy").Cast<RecordingScheduleDataObject>().Select(s => new ScheduleData(s)).ToList();
            // Every VRM becomes a primary target; a camera gets one only when its encoder's parent
            // is one of these VRMs.
            var targets = Broker[typeof(VrmDataObject)].Cast<VrmDataObject>().Select(v => new RecordingTargetData(v.Id, v.DisplayName, RecordingTargetType.PrimaryVrm, null) { TargetForVcsCamera = true }).ToList();
            var audios = Broker[typeof(AudioDeviceDataObject)].Cast<AudioDeviceDataObject>().Select(a => new AudioData { DisplayName = a.DisplayName, DataObjectId = a.Id }).ToList();
            var encoders = new Dictionary<Guid, EncoderData>();
            var cameras = new List<CameraData>();
            foreach (RecordingCameraDataObject camera in Broker[typeof(RecordingCameraDataObject)].Cast<RecordingCameraDataObject>())
            {
                EncoderDeviceDataObject encoderObject = camera.Encoder;
                EncoderData encoder = null;
                // Cached by encoder id so all cameras of one encoder share a single EncoderData
                // and each is added to its Cameras; cameras without an encoder get null.
                if (encoderObject != null && !encoders.TryGetValue(encoderObject.Id, out encoder))
                {
                    encoder = new EncoderData
                    {
                        EncoderName = encoderObject.DisplayName,
                        DeviceType = encoderObject.DeviceType,
                        EncoderFamily = encoderObject.EncoderFamily.ToString(),
                        EncoderPlatformId = encoderObject.EncoderPlatform,
                        DevicePlatformId = encoderObject.Platform,
                        EncoderType = new EncoderType(encoderObject.EncoderFamily),
                        PossibleLiveStreamValues = new List<LiveStreamEnum>()
                    };
                    encoders.Add(encoderObject.Id, encoder);
                }

                var data = new CameraData(camera.Id)
                {
                    CameraName = camera.DisplayName,
                    Comment = camera.Comment,
                    Number = camera.Number,
                    NumberOfDataObject = camera.Number,
                    Encoder = encoder,
                    NetworkAddress = camera.NetworkAddress,
                    Location = new LocationData(CameraDataObject.Location(camera, Broker)),
                    NumberOfVideoStreams = 2,
                    MinStorageTime = camera.MinStorageTime,
                    MaxStorageTime = camera.MaxStorageTime,
                    MinStorageTimeSecondary = camera.MinStorageTimeSecondary,
                    MaxStorageTimeSecondary = camera.MaxStorageTimeSecondary,
                    IsBufferedRecording = camera.IsBufferedRecording,
                    IsRecordingAndNoVsgCamera = true,
                    Stream1Quality = quality(camera.Stream1Quality?.QualityProxy),
                    Stream2Quality = new StreamQualityData(quality(camera.Stream2Quality?.QualityProxy), true),
                    ScheduledSetting = settings.FirstOrDefault(s => s.DataObjectId == camera.ScheduledRecordingSet?.Id),
                    ScheduledSettingSecondary = settings.FirstOrDefault(s => s.DataObjectId == camera.SecondaryScheduledRecordingSet?.Id),
                    SelectionType = SelectionOf(encoderObject)
                };
                data.PtzSettings.IsDome = camera.IsDomeCamera;
                data.PtzSettings.Port = camera.DomePort;
                data.PtzSettings.PtzAddress = camera.DomeAddress;
                data.PtzSettings.Protocol = camera.DomeProtocol;
                // Current and original target start as the same object, so a later change shows as
                // a difference between the two.
                data.PrimaryRecordingTarget = data.OriginalPrimaryRecordingTarget = targets.FirstOrDefault(t => t.DataObjectId == (encoderObject?.Parent as CoreDataObject)?.Id);
                encoder?.Cameras.Add(data);
                cameras.Add(data);
            }

            return new RecordingDataModel(cameras, audios, qualities, settings, schedules, targets, new List<RecordingTargetData>());
        }

        /// <summary>Writes the model's cameras and scheduled settings into the configuration (the page commits it on Save).</summary>
        public void SaveModel(RecordingDataModel model)
        {
            // Settings missing from the broker are skipped; each plan is written from the item
            // with the matching PlanId, and plans without an item keep their values.
            foreach (ScheduledSettingData setting in model.GetScheduledSettingsData())
            {
                var set = Broker.GetObjectById<VcsRecordingSetDataObject>(setting.DataObjectId);
                if (set == null)
                {
                    continue;
                }

                set.DisplayName = setting.DisplayName;
                foreach (VcsRecordingPlanDataObject plan in set.Settings)
                {
                    setting.Items.FirstOrDefault(i => i.PlanId == plan.DataObjectId)?.WriteTo(plan);
                }
            }

            foreach (CameraData data in model.Cameras)
            {
                // Cameras missing from the broker are skipped without error.
                var camera = Broker.GetObjectById<RecordingCameraDataObject>(data.DataObjectId);
                if (camera == null)
                {
                    continue;
                }

                camera.DisplayName = data.CameraName;
                camera.Comment = data.Comment;
                camera.MinStorageTime = data.MinStorageTime;
                camera.MaxStorageTime = data.MaxStorageTime;
                camera.MinStorageTimeSecondary = data.MinStorageTimeSecondary;
                camera.MaxStorageTimeSecondary = data.MaxStorageTimeSecondary;
                camera.IsBufferedRecording = data.IsBufferedRecording;
                // Stream 1 is always written and can be cleared; stream 2 is written only when
                // modifiable, otherwise the camera keeps its current stream 2 quality.
                camera.Stream1Quality = QualityOf(data.Stream1Quality, camera, EncoderStreamEnum.Stream1);
                if (data.Stream2Quality.Modifiable)
                {
                    camera.Stream2Quality = QualityOf(data.Stream2Quality.Quality, camera, EncoderStreamEnum.Stream2);
                }

                // A null setting clears the assignment, and an id no longer in the broker also
                // yields null.
                camera.ScheduledRecordingSet = data.ScheduledSetting == null ? null : Broker.GetObjectById<VcsRecordingSetDataObject>(data.ScheduledSetting.DataObjectId);
                camera.SecondaryScheduledRecordingSet = data.ScheduledSettingSecondary == null ? null : Broker.GetObjectById<VcsRecordingSetDataObject>(data.ScheduledSettingSecondary.DataObjectId);
            }
        }

        /// <summary>Nothing is cached between models: each GetModel reads the configuration again.</summary>
        public void Clear(bool clearAll)
        {
        }

        public CameraDataObject GetCameraDataObject(Guid id) => Broker.GetObjectById<CameraDataObject>(id);

        /// <summary>
        /// A camera id missing from the broker is ignored, here and in ChangeCameraComment.
        /// </summary>
        public void ChangeCameraName(Guid cameraId, string name)
        {
            var camera = GetCameraDataObject(cameraId);
            if (camera != null)
            {
                camera.DisplayName = name;
            }
        }

        public void ChangeCameraComment(Guid cameraId, string comment)
        {
            var camera = GetCameraDataObject(cameraId);
            if (camera != null)
            {
                camera.Comment = comment;
            }
        }

        /// <summary>A camera that is no longer a dome (or gets another protocol) loses its aux commands.</summary>
        public void DeleteAuxCommands(Guid cameraId, bool isDome)
        {
            var camera = GetCameraDataObject(cameraId);
            if (camera != null)
            {
                camera.AuxCommands.Clear();
            }
        }

        /// <summary>The aux commands of a camera's new ONVIF profile, numbered from 1.</summary>
        public void UpdateAuxCommands(Guid cameraId, IEnumerable<string> auxCommands)
        {
            var camera = GetCameraDataObject(cameraId);
            if (camera == null)
            {
                return;
            }

            camera.AuxCommands.Clear();
            int number = 1;
            // A null list just clears the commands; numbering restarts at 1 on every call, so two
            // commands become 1 and 2.
            foreach (string command in auxCommands ?? new string[0])
            {
                camera.AuxCommands.Add(new AuxCommandDataObject { Number = number++, Name = command });
            }
        }

        internal bool IsQualityInUse(Guid qualityId)
        {
            // Searches every encoder in the broker by quality id, not by proxy id.
            return Broker[typeof(EncoderDeviceDataObject)].Cast<EncoderDeviceDataObject>().Any(e => e.UsedRecordingQualities.Any(q => q.Id == qualityId));
        }

        private static RecordingQualityDataObject QualityOf(QualityData quality, RecordingCameraDataObject camera, EncoderStreamEnum stream)
        {
            // An empty quality clears the stream's quality in the configuration.
            if (quality == null || quality.IsNull)
            {
                return null;
            }

            // Without an encoder the platform is the enum's default; when the proxy has no quality
            // for this platform and stream, its first quality is used, and the result is null only
            // when the proxy has none.
            EncoderPlatformEnum platform = camera.Encoder?.EncoderPlatform ?? default(EncoderPlatformEnum);
            return quality.Proxy.GetQuality(platform, stream, camera.ActivePlatform(stream)) ?? quality.Proxy.Qualities.Cast<RecordingQualityDataObject>().FirstOrDefault();
        }

        private static CameraPageSelection SelectionOf(EncoderDeviceDataObject encoder)
        {
            // Walks up from the encoder's parent and continues only through
            // CompositeDeviceDataObject parents, so the first non-composite ancestor is still
            // checked but ends the walk; e.g. encoder, composite, VRM returns Vrm, while no
            // encoder or no match returns None.
            for (DataObject parent = encoder?.Parent; parent != null; parent = (parent as ObjectRepository.Packages.Devices.CompositeDeviceDataObject)?.Parent)
            {
                if (Recorders.TryGetValue(parent.GetType().Name, out CameraPageSelection selection))
                {
                    return selection;
                }
            }

            return CameraPageSelection.None;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Vms.Filter;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Model;
using ObjectRepository.Packages.RecordingSettings;

namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Accessor
{
    /// <summary>
    /// The recording settings of a configuration as the recording settings page edits them: the cameras, the
    /// quality profiles, the scheduled recording settings and the recording targets. Edits stay here until
    /// RecordingDataAccessor.SaveModel writes them into the configuration.
    /// </summary>
    public class RecordingDataModel
    {
        private readonly List<CameraData> cameras;
        private readonly List<AudioData> audios;
        private readonly List<ScheduleData> schedules;
        private List<QualityData> qualities;
        private List<ScheduledSettingData> scheduledSettings;
        private IFilter filter;

        internal RecordingDataModel(List<CameraData> cameras, List<AudioData> audios, List<QualityData> qualities, List<ScheduledSettingData> scheduledSettings, List<ScheduleData> schedules, List<RecordingTargetData> primaryTargets, List<RecordingTargetData> secondaryTargets)
        {
            this.cameras = cameras;
            this.audios = audios;
            this.qualities = qualities;
            this.scheduledSettings = scheduledSettings;
            this.schedules = schedules;
            PrimaryRecordingTargets = primaryTargets;
            SecondaryRecordingTargets = secondaryTargets;
        }

        /// <summary>The most quality profiles an encoder holds (VcsEncoderDeviceDataObject.MaxRecordingQualities).</summary>
        public const int MaxQualitiesPerEncoder = 8;

        public IEnumerable<RecordingTargetData> PrimaryRecordingTargets { get; private set; }

        public IEnumerable<RecordingTargetData> SecondaryRecordingTargets { get; private set; }

        public bool IsFiltered => filter != null;

        public bool SecondaryRecordingConfigured => cameras.Any(c => c.SecondaryRecordingTarget != null);

        /// <summary>Scheduled settings can be edited when a camera records by them.</summary>
        public bool IsSettingDevicesAvailable => cameras.Any(c => c.ScheduledSetting != null);

        internal IEnumerable<CameraData> Cameras => cameras;

        /// <summary>
        /// The cameras of a page. With countOnly (the default) the filter applies, as for the rows shown; without,
        /// all of the page's cameras (the total).
        /// </summary>
        public List<CameraData> GetCameraData(CameraPageSelection selection, bool countOnly = true)
        {
            return cameras.Where(c => Matches(c, selection) && (!countOnly || filter == null || filter.Match(FilterValues(c)))).ToList();
        }

        public bool HasCameraData(CameraPageSelection selection) => cameras.Any(c => Matches(c, selection));

        public IEnumerable<AudioData> GetAudioData() => audios;

        public List<QualityData> GetQualityData() => qualities.ToList();

        /// <summary>Takes the profiles read again after the profiles dialog; the cameras' and settings' profiles follow by id.</summary>
        public void SetQualityData(List<QualityData> newQualities)
        {
            qualities = newQualities;
            Func<QualityData, QualityData> map = q => q == null || q.IsNull ? q : newQualities.FirstOrDefault(n => n.DataObjectId == q.DataObjectId) ?? q;
            foreach (CameraData camera in cameras)
            {
                camera.Stream1Quality = map(camera.Stream1Quality);
                camera.Stream2Quality = new StreamQualityData(map(camera.Stream2Quality.Quality), camera.Stream2Quality.Modifiable);
            }

            foreach (ScheduledSettingItem item in scheduledSettings.SelectMany(s => s.Items))
            {
                item.RecordingQuality = map(item.RecordingQuality);
                item.AlarmQuality = map(item.AlarmQuality);
            }
        }

        public IEnumerable<ScheduledSettingData> GetScheduledSettingsData() => scheduledSettings;

        public List<ScheduledSettingData> GetClonedScheduledSettingsData() => scheduledSettings.Select(s => s.Clone()).ToList();

        /// <summary>Takes the settings edited in the scheduled settings dialog; the cameras keep theirs by id.</summary>
        public void SetScheduledSettingData(List<ScheduledSettingData> settings)
        {
            scheduledSettings = settings;
            foreach (CameraData camera in cameras)
            {
                camera.ScheduledSetting = Find(camera.ScheduledSetting);
                camera.ScheduledSettingSecondary = Find(camera.ScheduledSettingSecondary);
            }
        }

        public List<ScheduleData> GetSchedulesData() => schedules.ToList();

        public int MaxAllowedQualities() => MaxQualitiesPerEncoder;

        /// <summary>The encoder families the cameras belong to, with their number of cameras (the scheduled settings dialog shows a family's plans).</summary>
        public Dictionary<EncoderType, int> GetDeviceFamilyUsage()
        {
            return cameras.Where(c => c.Encoder?.EncoderType != null).GroupBy(c => c.Encoder.EncoderType).ToDictionary(g => g.Key, g => g.Count());
        }

        /// <summary>
        /// The distinct profiles the camera's encoder would hold if the camera recorded by the given scheduled
        /// settings: every camera's stream qualities and the qualities its settings record with.
        /// </summary>
        public List<QualityId> GetEncoderQualities(CameraData camera, ScheduledSettingData primarySetting, ScheduledSettingData secondarySetting)
        {
            var result = new List<QualityId>();
            foreach (CameraData other in EncoderCameras(camera))
            {
                bool self = ReferenceEquals(other, camera);
                Add(result, other.Stream1Quality, RecordingStreamEnum.PRIMARY);
                if (other.Stream2Quality.Modifiable)
                {
                    Add(result, other.Stream2Quality.Quality, RecordingStreamEnum.SECONDARY);
                }

                foreach (ScheduledSettingData setting in new[] { self ? primarySetting : other.ScheduledSetting, self ? secondarySetting : other.ScheduledSettingSecondary })
                {
                    if (setting == null || other.Encoder?.EncoderType == null)
                    {
                        continue;
                    }

                    foreach (ScheduledSettingItem item in setting.GetAllScheduledSettingsItems(other.Encoder.EncoderType))
                    {
                        if (item.Recording)
                        {
                            Add(result, item.RecordingQuality, StreamOf(item.RecordingStream));
                        }

                        if (item.AlarmRecording)
                        {
                            Add(result, item.AlarmQuality, StreamOf(item.AlarmStream));
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>The profiles the camera's encoder holds now (the stream's new profile is checked against them).</summary>
        public List<QualityId> GetEncoderQualities(CameraData camera, RecordingStreamEnum stream)
        {
            return GetEncoderQualities(camera, camera.ScheduledSetting, camera.ScheduledSettingSecondary);
        }

        /// <summary>Another camera that has the logical number, or null.</summary>
        public CameraData FindCamera(CameraData camera, int logicalNumber)
        {
            return cameras.FirstOrDefault(c => !ReferenceEquals(c, camera) && c.Number == logicalNumber);
        }

        public void SetFilter(IFilter newFilter) => filter = newFilter;

        public void ClearFilter() => filter = null;

        public IFilter GetFilter() => filter;

        /// <summary>The longest alarm recording a camera's buffered recording gives: its settings' longest pre-alarm time.</summary>
        public void UpdateMaxAlarmDurations()
        {
            foreach (CameraData camera in cameras.Where(c => c.IsBufferedRecordingPossible && c.ScheduledSetting != null && c.Encoder?.EncoderType != null))
            {
                var items = camera.ScheduledSetting.GetAllScheduledSettingsItems(camera.Encoder.EncoderType).ToList();
                camera.MaxPreAlarmDuration = CameraData.MaxAlarmDurationString(items.Count == 0 ? 0 : items.Max(i => i.PreAlarmDuration));
            }
        }

        internal ScheduledSettingData Find(ScheduledSettingData setting)
        {
            return setting == null ? null : scheduledSettings.FirstOrDefault(s => s.DataObjectId == setting.DataObjectId) ?? setting;
        }

        private IEnumerable<CameraData> EncoderCameras(CameraData camera)
        {
            return camera.Encoder == null ? new[] { camera } : cameras.Where(c => c.Encoder == camera.Encoder).DefaultIfEmpty(camera);
        }

        private static RecordingStreamEnum StreamOf(RecordingStreamEnum stream)
        {
            return stream == RecordingStreamEnum.Stream2 || stream == RecordingStreamEnum.SECONDARY ? RecordingStreamEnum.SECONDARY : RecordingStreamEnum.PRIMARY;
        }

        private static void Add(List<QualityId> list, QualityData quality, RecordingStreamEnum stream)
        {
            if (quality == null || quality.IsNull)
            {
                return;
            }

            var id = new QualityId(quality, stream);
            if (!list.Contains(id))
            {
                list.Add(id);
            }
        }

        private static bool Matches(CameraData camera, CameraPageSelection selection)
        {
            switch (selection)
            {
                case CameraPageSelection.All:
                    return true;
                default:
                    return camera.SelectionType == selection;
            }
        }

        private static FilterValue[] FilterValues(CameraData camera)
        {
            return new[]
            {
                new FilterValue(camera.CameraName, ValueDescriptor.StringValue),
                new FilterValue(camera.Encoder?.EncoderName, ValueDescriptor.StringValue),
                new FilterValue(camera.NetworkAddress, ValueDescriptor.IPAddressValue),
                new FilterValue(camera.Number, ValueDescriptor.IntegerValue)
            };
        }
    }
}

/*
 * Derives the alarm-track layout of a camera from its recording settings. Only entries whose
 * schedule has time intervals are considered. Each such entry updates a running usage state (none,
 * pre-alarm only, continuous only, or mixed), and each pre-alarm entry proposes a track size from
 * its bitrate and duration. The usage picks a partition size, and the largest track size is
 * clamped to that partition to give the size and count. The public methods expose the size or the
 * count, or compare two sizes.
 */
using System;
using System.ComponentModel;
using System.Linq;
namespace ObjectRepository.Packages.RecordingSettings
{
    internal static class VrmTrackSizeCalculator
    {
        /// <summary>
        /// The cap on the number of alarm tracks.
        /// </summary>
        public const int MAX_ALARM_TRACK_NUMBER = 128;

        /// <summary>
        /// A lower bound on each proposed track size, so a pre-alarm entry never yields less than
        /// 5.
        /// </summary>
        public const int MIN_ALARM_TRACK_SIZE_MB = 5;

        private const int SPAN_SIZE_MB = 1024;

        /// <summary>
        /// In mixed mode, alarm tracks get half of the 1024 span, which is 512.
        /// </summary>
        private const double MIXED_MODE_PARTITION_FACTOR_FOR_ALARM_TRACKS = 0.5;

        private enum VcsRecordingModeUsage
        {
            NoRecording = 0,

            OnlyPrealarmRecording,

            OnlyContinuousRecording,

            MixedRecording
        }

        public static int GetVrmAlarmTrackCount(RecordingCameraDataObject camera)
        {
            int alarmTrackCount;

            // The size output is discarded. The count is 0 when no scheduled entry uses pre-alarm.
            CalculateAlarmTrackProperties(camera, out _, out alarmTrackCount);

            return alarmTrackCount;
        }

        public static void ChangeAlarmTrackSize(RecordingCameraDataObject camera)
        {
            int alarmTrackSize;

            CalculateAlarmTrackProperties(camera, out alarmTrackSize, out _);

            // This writes 0 when no scheduled entry uses pre-alarm.
            camera.SizeOfAlarmTracks = alarmTrackSize;
        }

        public static bool MustBeFormatted(int oldSize, int newSize)
        {
            // Any change of size requires formatting. Equal sizes do not.
            if (newSize != oldSize)
            {
                return true;
            }

            return false;
        }

        private static void CalculateAlarmTrackProperties(RecordingCameraDataObject camera, out int alarmTrackSize, out int alarmTrackCount)
        {
            alarmTrackSize = 0;
            alarmTrackCount = 0;

            var lastRecordingModeUsage = VcsRecordingModeUsage.NoRecording;
            var maxTrackSize = 0;

            foreach (IVrmRecordingSettings settings in camera.RecordingSettings)
            {
                // Entries whose schedule has no time intervals affect neither the usage state nor
                // the track size.
                if (settings.Schedule.HasTimeIntervals())
                {
                    bool isCurrentModePrealarm = settings.NormalRecordingMode == RecordingModeEnum.Prealarm;

                    lastRecordingModeUsage = DetermineRecordingModeUsage(lastRecordingModeUsage, isCurrentModePrealarm);

                    if (isCurrentModePrealarm)
                    {
                        double temp = CalculateAlarmTrackSizeMB(settings.NormalRecordingQuality, settings.NormalRecordingDuration);
                        temp += CalculateAlarmTrackSizeMB(settings.AlarmRecordingQuality, settings.AlarmRecordingDuration);
                        // The normal and alarm estimates are added and rounded up. For example,
                        // 8.79 plus 1.2 becomes 10.
                        int thisTrackSize = (int)Math.Ceiling(temp);

                        if (thisTrackSize < MIN_ALARM_TRACK_SIZE_MB)
                        {
                            thisTrackSize = MIN_ALARM_TRACK_SIZE_MB;
                        }

                        if (thisTrackSize > maxTrackSize)
                        {
                            maxTrackSize = thisTrackSize;
                        }
                    }
                }
            }

            var partitionSize = CalculateAlarmTrackPartitionSizeMB(lastRecordingModeUsage);

            // A nonzero track size and a nonzero partition must go together. Because of the 5 MB
            // floor, a scheduled pre-alarm entry always gives both.
            if (maxTrackSize == 0 && partitionSize>0 || maxTrackSize>0 && partitionSize==0)
            {
                throw new NotImplementedException("Invalid/unsupported internal state.");
            }

            if (maxTrackSize > 0 && partitionSize > 0)
            {
                // Example: a largest track of 40 with only pre-alarm usage gives partition 1024,
                // size 40 and count 1024/40 = 25. In mixed mode the count is 512/40 = 12. With the
                // 5 MB floor under pre-alarm only, 1024/5 = 204, which the next step caps to 128.
                alarmTrackSize = maxTrackSize < partitionSize ? maxTrackSize : partitionSize;
                alarmTrackCount = partitionSize / alarmTrackSize;

                // PROP-43258: Maximum limit of alarm track size 128 seems to be hard coded in Ixdalin IP device.
                if (alarmTrackCount > MAX_ALARM_TRACK_NUMBER)
                {
                    alarmTrackCount = MAX_ALARM_TRACK_NUMBER;
                }
            }
        }

        private static VcsRecordingModeUsage DetermineRecordingModeUsage(VcsRecordingModeUsage lastRecordingModeUsage, bool isCurrentModePrealarm)
        {
            VcsRecordingModeUsage recordingModeUsage = lastRecordingModeUsage;

            switch (lastRecordingModeUsage)
            {
                case VcsRecordingModeUsage.NoRecording:
                    // The first scheduled entry decides between the pure states. After that, an
                    // entry of the other kind moves the state to Mixed, and Mixed never changes
                    // again.
                    recordingModeUsage = isCurrentModePrealarm ? VcsRecordingModeUsage.OnlyPrealarmRecording : VcsRecordingModeUsage.OnlyContinuousRecording;
                    break;

                case VcsRecordingModeUsage.OnlyContinuousRecording:
                    if (isCurrentModePrealarm)
                    {
                        recordingModeUsage = VcsRecordingModeUsage.MixedRecording;
                    }

                    break;

                case VcsRecordingModeUsage.OnlyPrealarmRecording:
                    if (!isCurrentModePrealarm)
                    {
                        recordingModeUsage = VcsRecordingModeUsage.MixedRecording;
                    }

                    break;

                case VcsRecordingModeUsage.MixedRecording:
                    break;
            }

            return recordingModeUsage;
        }

        private static double CalculateAlarmTrackSizeMB(RecordingQualityDataObject quality, int duration)
        {
            if (quality == null)
            {
                return 0;
            }

            double sizeInKbit = 0.0;

            double maxbitrate = quality.MaxBitrate;

            if (quality.CIF == 1 || quality.CIF == 3)
            {
                if (maxbitrate < 400)
                {
                    sizeInKbit = maxbitrate * 4;
                }
                else if (maxbitrate <= 500)
                {
                    // Because sizeInKbit is still 0 at this point, a bitrate from 400 to 500
                    // always gives 800.
                    sizeInKbit = Math.Max(sizeInKbit, 800);
                }
                else
                {
                    // Above 500 the figure is the bitrate itself, but never more than 1500.
                    sizeInKbit = Math.Min(maxbitrate, 1500);
                }
            }
            else
            {
                if (maxbitrate < 200)
                {
                    sizeInKbit = maxbitrate * 2;
                }
                else if (maxbitrate < 1000)
                {
                    sizeInKbit = maxbitrate * 1.5;
                }
                else if (maxbitrate < 1500)
                {
                    sizeInKbit = maxbitrate * 1.3;
                }
                else if (maxbitrate < 2500)
                {
                    sizeInKbit = maxbitrate * 1.2;
                }
                else
                {
                    sizeInKbit = maxbitrate * 1.1;
                }
            }

            const int KBIT_FOR_1_MB = 8 * 1024;

            double sizeInMB = sizeInKbit / KBIT_FOR_1_MB;

            // Example: CIF 1 at bitrate 300 gives 1200 / 8192 ≈ 0.1465, and a duration of 60 gives
            // ≈ 8.79. A null quality contributes 0.
            sizeInMB *= duration;

            return sizeInMB;
        }

        private static int CalculateAlarmTrackPartitionSizeMB(VcsRecordingModeUsage recordingModeUsage)
        {
            switch (recordingModeUsage)
            {
                case VcsRecordingModeUsage.NoRecording:
                case VcsRecordingModeUsage.OnlyContinuousRecording:
                    return 0;

                case VcsRecordingModeUsage.MixedRecording:
                    const double PARTITION_FACTOR = MIXED_MODE_PARTITION_FACTOR_FOR_ALARM_TRACKS;

                    // Floor(0.5 × 1024) gives 512.
                    var trackPartitionSizeMB = (int)Math.Floor(PARTITION_FACTOR * SPAN_SIZE_MB);

                    return trackPartitionSizeMB;

                case VcsRecordingModeUsage.OnlyPrealarmRecording:
                    return SPAN_SIZE_MB;

                default:
                    throw new InvalidEnumArgumentException("recordingModeUsage", (int)recordingModeUsage, typeof(VcsRecordingModeUsage));
            }
        }
    }
}

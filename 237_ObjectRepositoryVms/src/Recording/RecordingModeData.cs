/*
 * Holds one camera's recording mode settings: normal and alarm recording streams, pre- and
 * post-alarm durations, the motion, audio and metadata switches, and an alarm quality identifier.
 */
using System;
using ObjectRepository.Packages.RecordingSettings;

namespace ObjectRepository.Vms.Recording
{
    public class RecordingModeData
    {
        /// <summary>
        /// Computed on each read, so it is true only while Recording currently holds
        /// RecordingEnum.Null.
        /// </summary>
        public bool IsNull
        {
            get { return Recording == RecordingEnum.Null; }
        }
        public RecordingEnum Recording
        {
            get;
            set;
        }

        public RecordingModeEnum NormalRecordingMode
        {
            get;
            set;
        }

        public RecordingStreamEnum RecordingStream
        {
            get;
            set;
        }

        public int PreAlarmRecordingDuration
        {
            get;
            set;
        }

        public RecordingStreamEnum AlarmRecordingStream
        {
            get;
            set;
        }

        public int PostAlarmRecordingDuration
        {
            get;
            set;
        }

        public bool ExplicitMotionRecording
        {
            get;
            set;
        }

        public Guid AlarmRecordingQuality { get; set; }

        public bool IsAudioRecordingDisabled
        {
            get;
            set;
        }

        public bool IsMetadataRecordingDisabled
        {
            get;
            set;
        }
    }
}

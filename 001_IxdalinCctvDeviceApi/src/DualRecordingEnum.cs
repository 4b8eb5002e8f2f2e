namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// Defines which mode of dual recording is enabled.
    /// 
    /// Each value names one mode: the values are compared, not combined bitwise.
    /// </summary>
    public enum DualRecordingEnum
    {
        /// <summary>
        /// No dual recording enabled
        /// </summary>
        NoRecording,

        /// <summary>
        /// The single recording is enabled.
        /// </summary>
        SingleRecording,

        /// <summary>
        /// The secondary recording is enabled.
        /// </summary>
        SecondaryRecording,

        /// <summary>
        /// The buffered recording is enabled.
        /// </summary>
        BufferedRecording,

        /// <summary>
        /// The schedule drives the primary recording.
        /// </summary>
        SchedulePrimary,

        /// <summary>
        /// Automatic network replenishment: recording gaps are filled from the device's local recording.
        /// </summary>
        Anr,

        /// <summary>
        /// The primary and the secondary recorder record the same (equal dual recording).
        /// </summary>
        Equal,

        /// <summary>
        /// The name the alarm durations page (091) gives secondary recording: the package's alarm durations
        /// (GetEventAlarmDurations) count the same cameras.
        /// </summary>
        Active = SecondaryRecording,

        /// <summary>
        /// The name the alarm cameras page (091) gives SchedulePrimary.
        /// </summary>
        Scheduled = SchedulePrimary,

        /// <summary>
        /// The name the VCS device configurator (192) gives ANR: the encoder manages its recording by itself.
        /// </summary>
        Autarkic = Anr,

        /// <summary>
        /// The name the alarm report (122) gives secondary recording: its alarm cameras record with deviating durations.
        /// </summary>
        SecondRecordingAlarm = SecondaryRecording
    }
}

namespace ObjectRepository.Packages.RecordingSettings
{
    /// <summary>
    /// Whether a recording setting records (stored as int). Null is the value of a setting that was never set.
    /// </summary>
    public enum RecordingEnum
    {
        Null = 0,
        Off = 1,
        On = 2,
        Always = 3,
    }

    /// <summary>
    /// How a recording setting records (stored as int).
    /// </summary>
    public enum RecordingModeEnum
    {
        None = 0,
        Off = 1,
        Normal = 2,
        Continuous = 3,
        PreAlarm = 4,
        Prealarm = PreAlarm,
        RecordWhileScheduleIsActivated = 5,
    }
}

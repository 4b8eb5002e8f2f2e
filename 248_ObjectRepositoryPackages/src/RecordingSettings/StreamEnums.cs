namespace ObjectRepository.Packages.RecordingSettings
{
    /// <summary>
    /// The encoder stream a camera's live video is taken from. StreamN has the value N.
    /// </summary>
    public enum LiveStreamEnum
    {
        None = 0,
        Stream1 = 1,
        Stream2 = 2,
        Stream3 = 3,
        Stream1Instant,
        Primary,
        Secondary,
        LiveStreamOne,
        LiveStreamTwo,
        Alternate,
        AlternateMain,
        AlternateSecond,
        ThroughRouter,
        UseGlobalSetting,
        Local,
    }

    /// <summary>
    /// The encoder stream a camera records. StreamN has the value N; Off records nothing.
    /// </summary>
    public enum RecordingStreamEnum
    {
        Off = 0,
        Stream1 = 1,
        Stream2 = 2,
        Stream3 = 3,
        Stream4 = 4,
        IframeOnly,
        None,
        NoRecording,
        Default,
        One,
        Two,
        StreamOne,
        StreamTwo,
        IFrame,
        IntPanic,
        PRIMARY = Stream1,
        SECONDARY = Stream2,
        ALARM = 17,
    }
}

namespace ObjectRepository.Packages.RecordingSettings.Bitrate
{
    /// <summary>
    /// Encoder platform family the bitrate model is tuned for. The V11dot1 copy keeps the same numbers for the shared members, since the packages cast between the two.
    /// </summary>
    public enum PlatformEnum
    {
        NotEvaluated,
        Cpp3,
        Cpp4,
        Cpp5,
        Cpp6,
        Cpp7,
        Cpp7_3
    }

    /// <summary>
    /// Scene profile a recording quality is made for, from calm to busiest.
    /// </summary>
    public enum SceneProfilesEnum
    {
        Static,
        Medium,
        Busy,
        Crowded
    }

    /// <summary>
    /// How much detail the still part of the scene holds.
    /// </summary>
    public enum StaticSceneTypeEnum
    {
        Plain,
        Normal,
        Complex
    }

    /// <summary>
    /// How much motion one part of a scene profile holds.
    /// </summary>
    public enum DynamicSceneTypeEnum
    {
        Static,
        Standard,
        Busy,
        Crowd,
        Escape
    }

    /// <summary>
    /// Video codec the bitrate is computed for.
    /// </summary>
    public enum VideoStandardEnum
    {
        H264,
        H265
    }

    /// <summary>
    /// Camera kinds that the bitrate model treats apart.
    /// </summary>
    public enum SpecialCameraTypeEnum
    {
        Normal,
        Thermal,
        Placeholder
    }

    /// <summary>
    /// Quality goal of a recording quality profile.
    /// </summary>
    public enum RecordingQualityEnum
    {
        Balanced,
        ImageOptimized,
        BitrateOptimized
    }
}

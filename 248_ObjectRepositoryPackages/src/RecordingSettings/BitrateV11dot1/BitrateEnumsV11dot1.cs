namespace ObjectRepository.Packages.RecordingSettings.BitrateV11dot1
{
    /// <summary>
    /// Encoder platform family the bitrate model is tuned for. The V11dot1 copy keeps the same numbers for the shared members, since the packages cast between the two.
    /// </summary>
    public enum PlatformEnumV11dot1
    {
        NotEvaluated,
        Cpp3,
        Cpp4,
        Cpp5,
        Cpp6,
        Cpp7,
        Cpp7_3,
        Cpp13,
        Cpp14dot1,
        Cpp14dot2
    }

    /// <summary>
    /// Scene profile a recording quality is made for, from calm to busiest.
    /// </summary>
    public enum SceneProfilesEnumV11dot1
    {
        Static,
        Medium,
        Busy,
        Crowded
    }

    /// <summary>
    /// How much detail the still part of the scene holds.
    /// </summary>
    public enum StaticSceneTypeEnumV11dot1
    {
        Plain,
        Normal,
        Complex
    }

    /// <summary>
    /// How much motion one part of a scene profile holds.
    /// </summary>
    public enum DynamicSceneTypeEnumV11dot1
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
    public enum VideoStandardEnumV11dot1
    {
        H264,
        H265
    }

    /// <summary>
    /// Camera kinds that the bitrate model treats apart.
    /// </summary>
    public enum SpecialCameraTypeEnumV11dot1
    {
        Normal,
        Thermal,
        Placeholder
    }

    /// <summary>
    /// Quality goal of a recording quality profile.
    /// </summary>
    public enum RecordingQualityEnumV11dot1
    {
        Balanced,
        ImageOptimized,
        BitrateOptimized
    }
}

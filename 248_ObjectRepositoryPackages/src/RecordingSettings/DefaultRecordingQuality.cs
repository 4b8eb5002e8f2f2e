namespace ObjectRepository.Packages.RecordingSettings {
    using ObjectRepository;
    using ObjectRepository.Details.Serializing;
    using ObjectRepository.Packages;
    using ObjectRepository.Types;

    /// <summary>
    /// Default recording quality enumeration.
    /// </summary>
    [StaticEnum(Keys = new int[] { (int)DefaultRecordingQuality.RecordingQuality, (int)DefaultRecordingQuality.Excellent, (int)DefaultRecordingQuality.Good, (int)DefaultRecordingQuality.Normal, (int)DefaultRecordingQuality.Hd720P, (int)DefaultRecordingQuality.Hd1080P, (int)DefaultRecordingQuality.MinimumQualitySet, (int)DefaultRecordingQuality.GroupQuality, (int)DefaultRecordingQuality.ImageOptimized, (int)DefaultRecordingQuality.Balanced, (int)DefaultRecordingQuality.BitrateOptimized, (int)DefaultRecordingQuality.ImageOptimized2, (int)DefaultRecordingQuality.ImageOptimized4, (int)DefaultRecordingQuality.ImageOptimized8, (int)DefaultRecordingQuality.Balanced2, (int)DefaultRecordingQuality.Balanced4, (int)DefaultRecordingQuality.Balanced8, (int)DefaultRecordingQuality.BitrateOptimized2, (int)DefaultRecordingQuality.BitrateOptimized4, (int)DefaultRecordingQuality.BitrateOptimized8, (int)DefaultRecordingQuality.BalancedQuiet, (int)DefaultRecordingQuality.BalancedStandard, (int)DefaultRecordingQuality.BalancedBusy, (int)DefaultRecordingQuality.BitrateOptimizedQuiet, (int)DefaultRecordingQuality.BitrateOptimizedStandard, (int)DefaultRecordingQuality.BitrateOptimizedBusy, (int)DefaultRecordingQuality.ImageOptimizedQuiet, (int)DefaultRecordingQuality.ImageOptimizedStandard, (int)DefaultRecordingQuality.ImageOptimizedBusy, (int)DefaultRecordingQuality.PtzOptimized, (int)DefaultRecordingQuality.CloudOptimized })]
    [EnumFormats(FormatWithPrefix = new string[] { "Recording quality", "Excellent", "Good", "Normal", "HD720p", "HD1080p", "MinimumQualitySet", "GroupQuality", "ImageOptimized", "Balanced", "BitrateOptimized", "ImageOptimized2", "ImageOptimized4", "ImageOptimized8", "Balanced2", "Balanced4", "Balanced8", "BitrateOptimized2", "BitrateOptimized4", "BitrateOptimized8", "BalancedQuiet", "BalancedStandard", "BalancedBusy", "BitrateOptimizedQuiet", "BitrateOptimizedStandard", "BitrateOptimizedBusy", "ImageOptimizedQuiet", "ImageOptimizedStandard", "ImageOptimizedBusy", "PtzOptimized", "CloudOptimized" }, FormatWithoutPrefix = new string[] { "Recording quality", "Excellent", "Good", "Normal", "HD720p", "HD1080p", "MinimumQualitySet", "GroupQuality", "ImageOptimized", "Balanced", "BitrateOptimized", "ImageOptimized2", "ImageOptimized4", "ImageOptimized8", "Balanced2", "Balanced4", "Balanced8", "BitrateOptimized2", "BitrateOptimized4", "BitrateOptimized8", "BalancedQuiet", "BalancedStandard", "BalancedBusy", "BitrateOptimizedQuiet", "BitrateOptimizedStandard", "BitrateOptimizedBusy", "ImageOptimizedQuiet", "ImageOptimizedStandard", "ImageOptimizedBusy", "PtzOptimized", "CloudOptimized" })]
    public enum DefaultRecordingQuality : int
    {
        // This is a dummy value that is sent in the config response. Never used as value.
        RecordingQuality = 0,
        // See DTrac-1275: DefaultRecordingQuality.ID is used for remapping to old values and returning them in Default_Recording_Quality parameter of MAINPROFILE. Do  not change it!
        Excellent = 1,
        Good = 2,
        Normal = 3,
        Hd720P = 4,
        Hd1080P = 5,
        MinimumQualitySet = 6,
        GroupQuality = 7,
        ImageOptimized = 8,
        Balanced = 9,
        BitrateOptimized = 10,
        ImageOptimized2 = 11,
        ImageOptimized4 = 12,
        ImageOptimized8 = 13,
        Balanced2 = 14,
        Balanced4 = 15,
        Balanced8 = 16,
        BitrateOptimized2 = 17,
        BitrateOptimized4 = 18,
        BitrateOptimized8 = 19,

        BalancedQuiet = 20,
        BalancedStandard = 21,
        BalancedBusy = 22,
        BitrateOptimizedQuiet = 23,
        BitrateOptimizedStandard = 24,
        BitrateOptimizedBusy = 25,
        ImageOptimizedQuiet = 26,
        ImageOptimizedStandard = 27,
        ImageOptimizedBusy = 28,

        PtzOptimized = 29,
        CloudOptimized = 30,
        NoAdaptation = 31,
        // Predefined quality types the recording settings compare with (not in the keys): None = the stream is off,
        // Stream1 = recorded with the quality of stream 1.
        None = 32,
        Stream1 = 33,
        /// <summary>"Recording quality" as the recording settings page (120) names it: the alarm quality that keeps the recording's.</summary>
        UseRecordingQuality = RecordingQuality,
        /// <summary>The same entry as the quality report (122) names it: the alarm's quality choice, left out of the report.</summary>
        Alarm = RecordingQuality,
    }
}

namespace ObjectRepository.Packages.RecordingSettings {
    using System.IO;
    using Ixdalin.Utilities;
    using ObjectRepository.Model.RecordingSettings;
    using ObjectRepository.Packages.Core;
    using ObjectRepository.Packages.Dibos;
    using ObjectRepository.Packages.EncoderCodecDefinitions;
    using ObjectRepository.Packages.Vms;
    using ObjectRepository.Packages.Vrm;
    using ObjectRepository.TypeSystem;

    /// <summary>
    /// Defines the RecordingSettings data package of the object repository.
    /// </summary>
    public partial class RecordingSettingsPackage : IDataPackage {

        /// <summary>
        /// Adds the "bitrate optimized" predefined quality entries: 15 encoder platforms with one
        /// Stream1 and one Stream2 entry each, so 30 broker.Add calls in all. Every entry has the
        /// same DisplayName and InternalName, so Platform plus Stream is the only thing that tells
        /// them apart. A new platform therefore needs both of its stream entries. Nothing here
        /// checks for entries already in the broker, and each call adds all 30 again. broker must
        /// not be null, or the first Add throws a NullReferenceException.
        /// </summary>
        static void AddBitrateOptimizedGroupsV28(IObjectBroker broker) {
            // Each entry starts from a new instance. Without that, later entries would share one
            // object with an entry already passed to broker.Add, and would change it.
            RecordingQualityPredefinedDataObject qualityData = new RecordingQualityPredefinedDataObject();
            qualityData.Platform = EncoderPlatformEnum.Cpp4Sd640X480;
            qualityData.Stream = EncoderStreamEnum.Stream1;
            qualityData.DisplayName = Res.Quality_BitRateOptimized;
            // ToString() on an enum value gives the member name, "BitrateOptimized". Renaming that
            // member changes the name stored on all 30 entries.
            qualityData.InternalName = DefaultRecordingQuality.BitrateOptimized.ToString();
            qualityData.CIF = 11;
            qualityData.Bitrate = 600;
            // Bitrate never exceeds MaxBitrate in any entry here. Most entries use double the
            // target (600 -> 1200), and the entries that differ are noted where they occur.
            qualityData.MaxBitrate = 1200;
            // Both manual flags are false and EncodingInterval is 1 in every entry. New entries
            // follow the same pattern unless a platform is meant to differ.
            qualityData.UseManualFrameQualitySettings = false;
            qualityData.UseManualIFrameDistanceSettings = false;
            qualityData.EncodingInterval = 1;
            broker.Add(qualityData);

            // For this platform Stream2 repeats Stream1 exactly. Cpp4Sd4CifDome and Other do the
            // same. For every other platform Stream2 has a lower target than Stream1. No platform
            // here gives Stream2 a higher target than Stream1.
            qualityData = new RecordingQualityPredefinedDataObject();
            qualityData.Platform = EncoderPlatformEnum.Cpp4Sd640X480;
            qualityData.Stream = EncoderStreamEnum.Stream2;
            qualityData.DisplayName = Res.Quality_BitRateOptimized;
            qualityData.InternalName = DefaultRecordingQuality.BitrateOptimized.ToString();
            // CIF has the same value for both streams of every platform in this method.
            qualityData.CIF = 11;
            qualityData.Bitrate = 600;
            qualityData.MaxBitrate = 1200;
            qualityData.UseManualFrameQualitySettings = false;
            qualityData.UseManualIFrameDistanceSettings = false;
            qualityData.EncodingInterval = 1;
            broker.Add(qualityData);

            qualityData = new RecordingQualityPredefinedDataObject();
            qualityData.Platform = EncoderPlatformEnum.Cpp4Sd4CifDome;
            qualityData.Stream = EncoderStreamEnum.Stream1;
            qualityData.DisplayName = Res.Quality_BitRateOptimized;
            qualityData.InternalName = DefaultRecordingQuality.BitrateOptimized.ToString();
            qualityData.CIF = 3;
            qualityData.Bitrate = 1000;
            qualityData.MaxBitrate = 2000;
            qualityData.UseManualFrameQualitySettings = false;
            qualityData.UseManualIFrameDistanceSettings = false;
            qualityData.EncodingInterval = 1;
            broker.Add(qualityData);

            qualityData = new RecordingQualityPredefinedDataObject();
            qualityData.Platform = EncoderPlatformEnum.Cpp4Sd4CifDome;
            qualityData.Stream = EncoderStreamEnum.Stream2;
            qualityData.DisplayName = Res.Quality_BitRateOptimized;
            qualityData.InternalName = DefaultRecordingQuality.BitrateOptimized.ToString();
            qualityData.CIF = 3;
            qualityData.Bitrate = 1000;
            qualityData.MaxBitrate = 2000;
            qualityData.UseManualFrameQualitySettings = false;
            qualityData.UseManualIFrameDistanceSettings = false;
            qualityData.EncodingInterval = 1;
            broker.Add(qualityData);

            qualityData = new RecordingQualityPredefinedDataObject();
            qualityData.Platform = EncoderPlatformEnum.Cpp4Hd720P30;
            qualityData.Stream = EncoderStreamEnum.Stream1;
            qualityData.DisplayName = Res.Quality_BitRateOptimized;
            qualityData.InternalName = DefaultRecordingQuality.BitrateOptimized.ToString();
            qualityData.CIF = 10;
            qualityData.Bitrate = 1200;
            qualityData.MaxBitrate = 2400;
            qualityData.UseManualFrameQualitySettings = false;
            qualityData.UseManualIFrameDistanceSettings = false;
            qualityData.EncodingInterval = 1;
            broker.Add(qualityData);

            qualityData = new RecordingQualityPredefinedDataObject();
            qualityData.Platform = EncoderPlatformEnum.Cpp4Hd720P30;
            qualityData.Stream = EncoderStreamEnum.Stream2;
            qualityData.DisplayName = Res.Quality_BitRateOptimized;
            qualityData.InternalName = DefaultRecordingQuality.BitrateOptimized.ToString();
            qualityData.CIF = 10;
            // This maximum is just under double the target: 700 -> 1350, not 1400. The same
            // 700/1350 pair is used for Stream2 of Cpp4Hd1080P30, Cpp6UltraHd and Cpp6Hd1080P30.
            qualityData.Bitrate = 700;
            qualityData.MaxBitrate = 1350;
            qualityData.UseManualFrameQualitySettings = false;
            qualityData.UseManualIFrameDistanceSettings = false;
            qualityData.EncodingInterval = 1;
            broker.Add(qualityData);

            qualityData = new RecordingQualityPredefinedDataObject();
            qualityData.Platform = EncoderPlatformEnum.Cpp4Hd720P60;
            qualityData.Stream = EncoderStreamEnum.Stream1;
            qualityData.DisplayName = Res.Quality_BitRateOptimized;
            qualityData.InternalName = DefaultRecordingQuality.BitrateOptimized.ToString();
            qualityData.CIF = 10;
            qualityData.Bitrate = 1400;
            qualityData.MaxBitrate = 2800;
            qualityData.UseManualFrameQualitySettings = false;
            qualityData.UseManualIFrameDistanceSettings = false;
            qualityData.EncodingInterval = 1;
            broker.Add(qualityData);

            qualityData = new RecordingQualityPredefinedDataObject();
            qualityData.Platform = EncoderPlatformEnum.Cpp4Hd720P60;
            qualityData.Stream = EncoderStreamEnum.Stream2;
            qualityData.DisplayName = Res.Quality_BitRateOptimized;
            qualityData.InternalName = DefaultRecordingQuality.BitrateOptimized.ToString();
            qualityData.CIF = 10;
            // Stream2 for Cpp4Hd720P60 uses 750/1500, slightly above the 700/1350 of Cpp4Hd720P30.
            // It also matches Stream2 of Cpp4Hd1080P30Dome.
            qualityData.Bitrate = 750;
            qualityData.MaxBitrate = 1500;
            qualityData.UseManualFrameQualitySettings = false;
            qualityData.UseManualIFrameDistanceSettings = false;
            qualityData.EncodingInterval = 1;
            broker.Add(qualityData);

            qualityData = new RecordingQualityPredefinedDataObject();
            qualityData.Platform = EncoderPlatformEnum.Cpp4Hd1080P30;
            qualityData.Stream = EncoderStreamEnum.Stream1;
            qualityData.DisplayName = Res.Quality_BitRateOptimized;
            qualityData.InternalName = DefaultRecordingQuality.BitrateOptimized.ToString();
            qualityData.CIF = 10;
            qualityData.Bitrate = 1600;
            qualityData.MaxBitrate = 3200;
            qualityData.UseManualFrameQualitySettings = false;
            qualityData.UseManualIFrameDistanceSettings = false;
            qualityData.EncodingInterval = 1;
            broker.Add(qualityData);

            qualityData = new RecordingQualityPredefinedDataObject();
            qualityData.Platform = EncoderPlatformEnum.Cpp4Hd1080P30;
            qualityData.Stream = EncoderStreamEnum.Stream2;
            qualityData.DisplayName = Res.Quality_BitRateOptimized;
            qualityData.InternalName = DefaultRecordingQuality.BitrateOptimized.ToString();
            qualityData.CIF = 10;
            qualityData.Bitrate = 700;
            qualityData.MaxBitrate = 1350;
            qualityData.UseManualFrameQualitySettings = false;
            qualityData.UseManualIFrameDistanceSettings = false;
            qualityData.EncodingInterval = 1;
            broker.Add(qualityData);

            qualityData = new RecordingQualityPredefinedDataObject();
            qualityData.Platform = EncoderPlatformEnum.Cpp4Hd1080P30Dome;
            qualityData.Stream = EncoderStreamEnum.Stream1;
            qualityData.DisplayName = Res.Quality_BitRateOptimized;
            qualityData.InternalName = DefaultRecordingQuality.BitrateOptimized.ToString();
            qualityData.CIF = 10;
            // The maximum is 1.8 times the target here (2500 -> 4500), not double.
            qualityData.Bitrate = 2500;
            qualityData.MaxBitrate = 4500;
            qualityData.UseManualFrameQualitySettings = false;
            qualityData.UseManualIFrameDistanceSettings = false;
            qualityData.EncodingInterval = 1;
            broker.Add(qualityData);

            qualityData = new RecordingQualityPredefinedDataObject();
            qualityData.Platform = EncoderPlatformEnum.Cpp4Hd1080P30Dome;
            qualityData.Stream = EncoderStreamEnum.Stream2;
            qualityData.DisplayName = Res.Quality_BitRateOptimized;
            qualityData.InternalName = DefaultRecordingQuality.BitrateOptimized.ToString();
            qualityData.CIF = 10;
            qualityData.Bitrate = 750;
            qualityData.MaxBitrate = 1500;
            qualityData.UseManualFrameQualitySettings = false;
            qualityData.UseManualIFrameDistanceSettings = false;
            qualityData.EncodingInterval = 1;
            broker.Add(qualityData);

            qualityData = new RecordingQualityPredefinedDataObject();
            qualityData.Platform = EncoderPlatformEnum.Cpp4MpP12;
            qualityData.Stream = EncoderStreamEnum.Stream1;
            qualityData.DisplayName = Res.Quality_BitRateOptimized;
            qualityData.InternalName = DefaultRecordingQuality.BitrateOptimized.ToString();
            qualityData.CIF = 11;
            // The maximum is about 1.67 times the target here (2400 -> 4000), not double.
            qualityData.Bitrate = 2400;
            qualityData.MaxBitrate = 4000;
            qualityData.UseManualFrameQualitySettings = false;
            qualityData.UseManualIFrameDistanceSettings = false;
            qualityData.EncodingInterval = 1;
            broker.Add(qualityData);

            qualityData = new RecordingQualityPredefinedDataObject();
            qualityData.Platform = EncoderPlatformEnum.Cpp4MpP12;
            qualityData.Stream = EncoderStreamEnum.Stream2;
            qualityData.DisplayName = Res.Quality_BitRateOptimized;
            qualityData.InternalName = DefaultRecordingQuality.BitrateOptimized.ToString();
            qualityData.CIF = 11;
            // Stream2 here uses 700/1500, a wider ratio than the 700/1350 of the HD platforms.
            // OtherHd Stream2 uses the same pair.
            qualityData.Bitrate = 700;
            qualityData.MaxBitrate = 1500;
            qualityData.UseManualFrameQualitySettings = false;
            qualityData.UseManualIFrameDistanceSettings = false;
            qualityData.EncodingInterval = 1;
            broker.Add(qualityData);

            qualityData = new RecordingQualityPredefinedDataObject();
            qualityData.Platform = EncoderPlatformEnum.Cpp5Sd4Cif;
            qualityData.Stream = EncoderStreamEnum.Stream1;
            qualityData.DisplayName = Res.Quality_BitRateOptimized;
            qualityData.InternalName = DefaultRecordingQuality.BitrateOptimized.ToString();
            qualityData.CIF = 3;
            qualityData.Bitrate = 1600;
            // For both Cpp5Sd4Cif streams the maximum equals the target (1600/1600, 400/400).
            // These are the only entries with no headroom above the target bitrate.
            qualityData.MaxBitrate = 1600;
            qualityData.UseManualFrameQualitySettings = false;
            qualityData.UseManualIFrameDistanceSettings = false;
            qualityData.EncodingInterval = 1;
            broker.Add(qualityData);

            qualityData = new RecordingQualityPredefinedDataObject();
            qualityData.Platform = EncoderPlatformEnum.Cpp5Sd4Cif;
            qualityData.Stream = EncoderStreamEnum.Stream2;
            qualityData.DisplayName = Res.Quality_BitRateOptimized;
            qualityData.InternalName = DefaultRecordingQuality.BitrateOptimized.ToString();
            qualityData.CIF = 3;
            // The Stream2 target is a quarter of Stream1 (1600 / 4 = 400).
            qualityData.Bitrate = 400;
            qualityData.MaxBitrate = 400;
            qualityData.UseManualFrameQualitySettings = false;
            qualityData.UseManualIFrameDistanceSettings = false;
            qualityData.EncodingInterval = 1;
            broker.Add(qualityData);

            qualityData = new RecordingQualityPredefinedDataObject();
            qualityData.Platform = EncoderPlatformEnum.Cpp6UltraHd;
            qualityData.Stream = EncoderStreamEnum.Stream1;
            qualityData.DisplayName = Res.Quality_BitRateOptimized;
            qualityData.InternalName = DefaultRecordingQuality.BitrateOptimized.ToString();
            qualityData.CIF = 10;
            // Cpp6UltraHd and Cpp6Mp12Ration4To3 share the highest Stream1 values in this method
            // (6000/12000). For Cpp6UltraHd, Stream2 drops to 700/1350, less than an eighth of
            // that.
            qualityData.Bitrate = 6000;
            qualityData.MaxBitrate = 12000;
            qualityData.UseManualFrameQualitySettings = false;
            qualityData.UseManualIFrameDistanceSettings = false;
            qualityData.EncodingInterval = 1;
            broker.Add(qualityData);

            qualityData = new RecordingQualityPredefinedDataObject();
            qualityData.Platform = EncoderPlatformEnum.Cpp6UltraHd;
            qualityData.Stream = EncoderStreamEnum.Stream2;
            qualityData.DisplayName = Res.Quality_BitRateOptimized;
            qualityData.InternalName = DefaultRecordingQuality.BitrateOptimized.ToString();
            qualityData.CIF = 10;
            qualityData.Bitrate = 700;
            qualityData.MaxBitrate = 1350;
            qualityData.UseManualFrameQualitySettings = false;
            qualityData.UseManualIFrameDistanceSettings = false;
            qualityData.EncodingInterval = 1;
            broker.Add(qualityData);

            qualityData = new RecordingQualityPredefinedDataObject();
            qualityData.Platform = EncoderPlatformEnum.Other;
            qualityData.Stream = EncoderStreamEnum.Stream1;
            qualityData.DisplayName = Res.Quality_BitRateOptimized;
            qualityData.InternalName = DefaultRecordingQuality.BitrateOptimized.ToString();
            // Other is the only platform with CIF 1. Both of its streams use 512/1024.
            qualityData.CIF = 1;
            qualityData.Bitrate = 512;
            qualityData.MaxBitrate = 1024;
            qualityData.UseManualFrameQualitySettings = false;
            qualityData.UseManualIFrameDistanceSettings = false;
            qualityData.EncodingInterval = 1;
            broker.Add(qualityData);

            qualityData = new RecordingQualityPredefinedDataObject();
            qualityData.Platform = EncoderPlatformEnum.Other;
            qualityData.Stream = EncoderStreamEnum.Stream2;
            qualityData.DisplayName = Res.Quality_BitRateOptimized;
            qualityData.InternalName = DefaultRecordingQuality.BitrateOptimized.ToString();
            qualityData.CIF = 1;
            qualityData.Bitrate = 512;
            qualityData.MaxBitrate = 1024;
            qualityData.UseManualFrameQualitySettings = false;
            qualityData.UseManualIFrameDistanceSettings = false;
            qualityData.EncodingInterval = 1;
            broker.Add(qualityData);

            qualityData = new RecordingQualityPredefinedDataObject();
            qualityData.Platform = EncoderPlatformEnum.OtherHd;
            qualityData.Stream = EncoderStreamEnum.Stream1;
            qualityData.DisplayName = Res.Quality_BitRateOptimized;
            qualityData.InternalName = DefaultRecordingQuality.BitrateOptimized.ToString();
            // OtherHd shares CIF 3 with Cpp4Sd4CifDome and Cpp5Sd4Cif, but its Stream1 has a
            // 2500/5000 pair.
            qualityData.CIF = 3;
            qualityData.Bitrate = 2500;
            qualityData.MaxBitrate = 5000;
            qualityData.UseManualFrameQualitySettings = false;
            qualityData.UseManualIFrameDistanceSettings = false;
            qualityData.EncodingInterval = 1;
            broker.Add(qualityData);

            qualityData = new RecordingQualityPredefinedDataObject();
            qualityData.Platform = EncoderPlatformEnum.OtherHd;
            qualityData.Stream = EncoderStreamEnum.Stream2;
            qualityData.DisplayName = Res.Quality_BitRateOptimized;
            qualityData.InternalName = DefaultRecordingQuality.BitrateOptimized.ToString();
            qualityData.CIF = 3;
            qualityData.Bitrate = 700;
            qualityData.MaxBitrate = 1500;
            qualityData.UseManualFrameQualitySettings = false;
            qualityData.UseManualIFrameDistanceSettings = false;
            qualityData.EncodingInterval = 1;
            broker.Add(qualityData);

            qualityData = new RecordingQualityPredefinedDataObject();
            // Cpp6Hd1080P30 carries the same values as Cpp4Hd1080P30 on both streams: CIF 10,
            // 1600/3200 and 700/1350.
            qualityData.Platform = EncoderPlatformEnum.Cpp6Hd1080P30;
            qualityData.Stream = EncoderStreamEnum.Stream1;
            qualityData.DisplayName = Res.Quality_BitRateOptimized;
            qualityData.InternalName = DefaultRecordingQuality.BitrateOptimized.ToString();
            qualityData.CIF = 10;
            qualityData.Bitrate = 1600;
            qualityData.MaxBitrate = 3200;
            qualityData.UseManualFrameQualitySettings = false;
            qualityData.UseManualIFrameDistanceSettings = false;
            qualityData.EncodingInterval = 1;
            broker.Add(qualityData);

            qualityData = new RecordingQualityPredefinedDataObject();
            qualityData.Platform = EncoderPlatformEnum.Cpp6Hd1080P30;
            qualityData.Stream = EncoderStreamEnum.Stream2;
            qualityData.DisplayName = Res.Quality_BitRateOptimized;
            qualityData.InternalName = DefaultRecordingQuality.BitrateOptimized.ToString();
            qualityData.CIF = 10;
            qualityData.Bitrate = 700;
            qualityData.MaxBitrate = 1350;
            qualityData.UseManualFrameQualitySettings = false;
            qualityData.UseManualIFrameDistanceSettings = false;
            qualityData.EncodingInterval = 1;
            broker.Add(qualityData);

            qualityData = new RecordingQualityPredefinedDataObject();
            qualityData.Platform = EncoderPlatformEnum.Cpp6Mp12Ration4To3;
            qualityData.Stream = EncoderStreamEnum.Stream1;
            qualityData.DisplayName = Res.Quality_BitRateOptimized;
            qualityData.InternalName = DefaultRecordingQuality.BitrateOptimized.ToString();
            qualityData.CIF = 11;
            qualityData.Bitrate = 6000;
            qualityData.MaxBitrate = 12000;
            qualityData.UseManualFrameQualitySettings = false;
            qualityData.UseManualIFrameDistanceSettings = false;
            qualityData.EncodingInterval = 1;
            broker.Add(qualityData);

            qualityData = new RecordingQualityPredefinedDataObject();
            qualityData.Platform = EncoderPlatformEnum.Cpp6Mp12Ration4To3;
            qualityData.Stream = EncoderStreamEnum.Stream2;
            qualityData.DisplayName = Res.Quality_BitRateOptimized;
            qualityData.InternalName = DefaultRecordingQuality.BitrateOptimized.ToString();
            qualityData.CIF = 11;
            // This Stream2 pair (1200/2400, CIF 11) is the same as Stream2 of Cpp6Mp5Ratio4To3.
            qualityData.Bitrate = 1200;
            qualityData.MaxBitrate = 2400;
            qualityData.UseManualFrameQualitySettings = false;
            qualityData.UseManualIFrameDistanceSettings = false;
            qualityData.EncodingInterval = 1;
            broker.Add(qualityData);

            qualityData = new RecordingQualityPredefinedDataObject();
            qualityData.Platform = EncoderPlatformEnum.Cpp6Mp5Ratio16To9;
            qualityData.Stream = EncoderStreamEnum.Stream1;
            qualityData.DisplayName = Res.Quality_BitRateOptimized;
            qualityData.InternalName = DefaultRecordingQuality.BitrateOptimized.ToString();
            qualityData.CIF = 10;
            // The maximum is about 1.78 times the target here (4500 -> 8000), not double.
            qualityData.Bitrate = 4500;
            qualityData.MaxBitrate = 8000;
            qualityData.UseManualFrameQualitySettings = false;
            qualityData.UseManualIFrameDistanceSettings = false;
            qualityData.EncodingInterval = 1;
            broker.Add(qualityData);

            qualityData = new RecordingQualityPredefinedDataObject();
            qualityData.Platform = EncoderPlatformEnum.Cpp6Mp5Ratio16To9;
            qualityData.Stream = EncoderStreamEnum.Stream2;
            qualityData.DisplayName = Res.Quality_BitRateOptimized;
            qualityData.InternalName = DefaultRecordingQuality.BitrateOptimized.ToString();
            qualityData.CIF = 10;
            // Stream2 here uses 1600/3200, the same pair as Stream1 of Cpp4Hd1080P30 and
            // Cpp6Hd1080P30.
            qualityData.Bitrate = 1600;
            qualityData.MaxBitrate = 3200;
            qualityData.UseManualFrameQualitySettings = false;
            qualityData.UseManualIFrameDistanceSettings = false;
            qualityData.EncodingInterval = 1;
            broker.Add(qualityData);

            qualityData = new RecordingQualityPredefinedDataObject();
            qualityData.Platform = EncoderPlatformEnum.Cpp6Mp5Ratio4To3;
            qualityData.Stream = EncoderStreamEnum.Stream1;
            qualityData.DisplayName = Res.Quality_BitRateOptimized;
            qualityData.InternalName = DefaultRecordingQuality.BitrateOptimized.ToString();
            qualityData.CIF = 11;
            // Both values are exactly 1.1 times the Cpp6Mp5Ratio16To9 Stream1 entry: 4500 * 1.1 =
            // 4950 and 8000 * 1.1 = 8800. CIF is 11 here instead of 10.
            qualityData.Bitrate = 4950;
            qualityData.MaxBitrate = 8800;
            qualityData.UseManualFrameQualitySettings = false;
            qualityData.UseManualIFrameDistanceSettings = false;
            qualityData.EncodingInterval = 1;
            broker.Add(qualityData);

            qualityData = new RecordingQualityPredefinedDataObject();
            qualityData.Platform = EncoderPlatformEnum.Cpp6Mp5Ratio4To3;
            qualityData.Stream = EncoderStreamEnum.Stream2;
            qualityData.DisplayName = Res.Quality_BitRateOptimized;
            qualityData.InternalName = DefaultRecordingQuality.BitrateOptimized.ToString();
            qualityData.CIF = 11;
            qualityData.Bitrate = 1200;
            qualityData.MaxBitrate = 2400;
            qualityData.UseManualFrameQualitySettings = false;
            qualityData.UseManualIFrameDistanceSettings = false;
            qualityData.EncodingInterval = 1;
            broker.Add(qualityData);
        }
    }
}

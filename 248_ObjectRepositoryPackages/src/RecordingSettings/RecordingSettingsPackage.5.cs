using ObjectRepository.Packages.DevicesPackage;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Repository.Launcher;
using ObjectRepository.Repository.Relations;
using ObjectRepository.Repository.RepositoryFunctionality.Query;
using ObjectRepository.Repository.ValueTypes.BasicTypes;
using ObjectRepository.TypeSystem;
using ObjectRepository.TypeSystem.TypeBuilder;
using CloneInFrameQualityProvider = ObjectRepository.Packages.RecordingSettings.UIModelProvider.CloneInFrameQualityProvider;

namespace ObjectRepository.Packages.RecordingSettings
{
    /// <summary>
    /// RecordingSettings is parent package for all recording settings different concepts.
    /// </summary>
    public partial class RecordingSettingsPackage : IDataPackage
    {
        /// <summary>
        /// Adds one "image optimized" recording quality preset for each pair of encoder platform
        /// and stream, 12 platforms times Stream1 and Stream2, so 24 objects in all. Every preset
        /// gets the same DisplayName and InternalName, so within this group only Platform and
        /// Stream tell two presets apart. A platform added to EncoderPlatformEnum gets no image
        /// optimized preset until a pair of blocks is added here. The method checks nothing before
        /// it adds, and it does not look for presets that are already in the broker. If it runs
        /// twice against the same store, each platform and stream pair is added a second time. All
        /// presets share the same pattern: frame quality is automatic, I-frame distance is manual,
        /// and the encoding interval is 1. Only CIF, Bitrate, MaxBitrate and IFrameDistance change
        /// from platform to platform.
        /// </summary>
        internal static void AddImageOptimizedGroups(IObjectBroker broker)
        {
            var imageOptStream1CPP4SD640X480 = new RecordingQualityPredefinedDataObject();
            imageOptStream1CPP4SD640X480.Platform = EncoderPlatformEnum.Cpp4Sd640X480;
            imageOptStream1CPP4SD640X480.Stream = EncoderStreamEnum.Stream1;
            // DisplayName is read from the resource, so it follows the language the resources
            // resolve to when this method runs. InternalName is the value that stays the same
            // across languages.
            imageOptStream1CPP4SD640X480.DisplayName = Res.Quality_ImageOptimized;
            // InternalName comes from the enum member's name through ToString, not from a
            // resource, so it stays the same in every UI language. Renaming the ImageOptimized
            // member of DefaultRecordingQuality would change this stored value for all 24 presets.
            // Any lookup that matches on the old string would then stop finding them.
            imageOptStream1CPP4SD640X480.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            // CIF is copied unchanged from platform to platform in groups: 11 for both
            // Cpp4Sd640X480 streams, 3 for the SD dome, 10 for the HD platforms. Both streams of a
            // platform always carry the same CIF, and a change here should be made to the Stream2
            // block as well.
            imageOptStream1CPP4SD640X480.CIF = 11;
            imageOptStream1CPP4SD640X480.Bitrate = 2500;
            // MaxBitrate is kept at or above Bitrate in every preset of this method. Here the
            // ceiling is 4000 against 2500, which leaves 1500 of headroom.
            imageOptStream1CPP4SD640X480.MaxBitrate = 4000;
            // Frame quality is left automatic while the I-frame distance is manual. The
            // IFrameDistance value below only counts because UseManualIFrameDistanceSettings is
            // true.
            imageOptStream1CPP4SD640X480.UseManualFrameQualitySettings = false;
            imageOptStream1CPP4SD640X480.UseManualIFrameDistanceSettings = true;
            // The SD platforms and Other use an I-frame distance of 10, and the HD and megapixel
            // platforms use 30. Changing this value for one stream and not its pair would split a
            // pattern that every platform here keeps.
            imageOptStream1CPP4SD640X480.IFrameDistance = 10;
            // EncodingInterval is 1 in every preset of this group.
            imageOptStream1CPP4SD640X480.EncodingInterval = 1;
            // The object is handed to the broker right after its last property is set. No property
            // is changed after Add.
            broker.Add(imageOptStream1CPP4SD640X480);

            // Stream2 of Cpp4Sd640X480 matches Stream1 in every value. This platform gives its
            // second stream no lower bitrate.
            var imageOptStream2CPP4SD640X480 = new RecordingQualityPredefinedDataObject();
            imageOptStream2CPP4SD640X480.Platform = EncoderPlatformEnum.Cpp4Sd640X480;
            imageOptStream2CPP4SD640X480.Stream = EncoderStreamEnum.Stream2;
            imageOptStream2CPP4SD640X480.DisplayName = Res.Quality_ImageOptimized;
            imageOptStream2CPP4SD640X480.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            imageOptStream2CPP4SD640X480.CIF = 11;
            imageOptStream2CPP4SD640X480.Bitrate = 2500;
            imageOptStream2CPP4SD640X480.MaxBitrate = 4000;
            imageOptStream2CPP4SD640X480.UseManualFrameQualitySettings = false;
            imageOptStream2CPP4SD640X480.UseManualIFrameDistanceSettings = true;
            imageOptStream2CPP4SD640X480.IFrameDistance = 10;
            imageOptStream2CPP4SD640X480.EncodingInterval = 1;
            broker.Add(imageOptStream2CPP4SD640X480);

            // The Cpp4Sd4CifDome presets use CIF 3, not the 11 used by Cpp4Sd640X480. Both streams
            // share a bitrate of 4000, capped at 6000.
            var imageOptStream1CppSd4CifDome = new RecordingQualityPredefinedDataObject();
            imageOptStream1CppSd4CifDome.Platform = EncoderPlatformEnum.Cpp4Sd4CifDome;
            imageOptStream1CppSd4CifDome.Stream = EncoderStreamEnum.Stream1;
            imageOptStream1CppSd4CifDome.DisplayName = Res.Quality_ImageOptimized;
            imageOptStream1CppSd4CifDome.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            imageOptStream1CppSd4CifDome.CIF = 3;
            imageOptStream1CppSd4CifDome.Bitrate = 4000;
            imageOptStream1CppSd4CifDome.MaxBitrate = 6000;
            imageOptStream1CppSd4CifDome.UseManualFrameQualitySettings = false;
            imageOptStream1CppSd4CifDome.UseManualIFrameDistanceSettings = true;
            imageOptStream1CppSd4CifDome.IFrameDistance = 10;
            imageOptStream1CppSd4CifDome.EncodingInterval = 1;
            broker.Add(imageOptStream1CppSd4CifDome);

            var imageOptStream2CppSd4CifDome = new RecordingQualityPredefinedDataObject();
            imageOptStream2CppSd4CifDome.Platform = EncoderPlatformEnum.Cpp4Sd4CifDome;
            imageOptStream2CppSd4CifDome.Stream = EncoderStreamEnum.Stream2;
            imageOptStream2CppSd4CifDome.DisplayName = Res.Quality_ImageOptimized;
            imageOptStream2CppSd4CifDome.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            imageOptStream2CppSd4CifDome.CIF = 3;
            imageOptStream2CppSd4CifDome.Bitrate = 4000;
            imageOptStream2CppSd4CifDome.MaxBitrate = 6000;
            imageOptStream2CppSd4CifDome.UseManualFrameQualitySettings = false;
            imageOptStream2CppSd4CifDome.UseManualIFrameDistanceSettings = true;
            imageOptStream2CppSd4CifDome.IFrameDistance = 10;
            imageOptStream2CppSd4CifDome.EncodingInterval = 1;
            broker.Add(imageOptStream2CppSd4CifDome);

            var imageOptStream1CPP4HD720P30 = new RecordingQualityPredefinedDataObject();
            imageOptStream1CPP4HD720P30.Platform = EncoderPlatformEnum.Cpp4Hd720P30;
            imageOptStream1CPP4HD720P30.Stream = EncoderStreamEnum.Stream1;
            imageOptStream1CPP4HD720P30.DisplayName = Res.Quality_ImageOptimized;
            imageOptStream1CPP4HD720P30.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            imageOptStream1CPP4HD720P30.CIF = 10;
            imageOptStream1CPP4HD720P30.Bitrate = 6000;
            imageOptStream1CPP4HD720P30.MaxBitrate = 9000;
            imageOptStream1CPP4HD720P30.UseManualFrameQualitySettings = false;
            imageOptStream1CPP4HD720P30.UseManualIFrameDistanceSettings = true;
            imageOptStream1CPP4HD720P30.IFrameDistance = 30;
            imageOptStream1CPP4HD720P30.EncodingInterval = 1;
            broker.Add(imageOptStream1CPP4HD720P30);

            // For the HD platforms, Stream2 runs at a much lower bitrate than Stream1. For
            // Cpp4Hd720P30 that is 2700 against 6000, and the ceiling is 4400 against 9000.
            var imageOptStream2CPP4HD720P30 = new RecordingQualityPredefinedDataObject();
            imageOptStream2CPP4HD720P30.Platform = EncoderPlatformEnum.Cpp4Hd720P30;
            imageOptStream2CPP4HD720P30.Stream = EncoderStreamEnum.Stream2;
            imageOptStream2CPP4HD720P30.DisplayName = Res.Quality_ImageOptimized;
            imageOptStream2CPP4HD720P30.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            imageOptStream2CPP4HD720P30.CIF = 10;
            imageOptStream2CPP4HD720P30.Bitrate = 2700;
            imageOptStream2CPP4HD720P30.MaxBitrate = 4400;
            imageOptStream2CPP4HD720P30.UseManualFrameQualitySettings = false;
            imageOptStream2CPP4HD720P30.UseManualIFrameDistanceSettings = true;
            imageOptStream2CPP4HD720P30.IFrameDistance = 30;
            imageOptStream2CPP4HD720P30.EncodingInterval = 1;
            broker.Add(imageOptStream2CPP4HD720P30);

            // Cpp4Hd720P60 gets a higher Stream1 bitrate than the 30 frame variant, 7500 against
            // 6000. Its ceiling is 12000.
            var imageOptStream1CPP4HD720P60 = new RecordingQualityPredefinedDataObject();
            imageOptStream1CPP4HD720P60.Platform = EncoderPlatformEnum.Cpp4Hd720P60;
            imageOptStream1CPP4HD720P60.Stream = EncoderStreamEnum.Stream1;
            imageOptStream1CPP4HD720P60.DisplayName = Res.Quality_ImageOptimized;
            imageOptStream1CPP4HD720P60.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            imageOptStream1CPP4HD720P60.CIF = 10;
            imageOptStream1CPP4HD720P60.Bitrate = 7500;
            imageOptStream1CPP4HD720P60.MaxBitrate = 12000;
            imageOptStream1CPP4HD720P60.UseManualFrameQualitySettings = false;
            imageOptStream1CPP4HD720P60.UseManualIFrameDistanceSettings = true;
            imageOptStream1CPP4HD720P60.IFrameDistance = 30;
            imageOptStream1CPP4HD720P60.EncodingInterval = 1;
            broker.Add(imageOptStream1CPP4HD720P60);

            // The Stream2 values 3300 and 5000 are also used by the Cpp4Hd1080P30Dome Stream2
            // preset.
            var imageOptStream2CPP4HD720P60 = new RecordingQualityPredefinedDataObject();
            imageOptStream2CPP4HD720P60.Platform = EncoderPlatformEnum.Cpp4Hd720P60;
            imageOptStream2CPP4HD720P60.Stream = EncoderStreamEnum.Stream2;
            imageOptStream2CPP4HD720P60.DisplayName = Res.Quality_ImageOptimized;
            imageOptStream2CPP4HD720P60.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            imageOptStream2CPP4HD720P60.CIF = 10;
            imageOptStream2CPP4HD720P60.Bitrate = 3300;
            imageOptStream2CPP4HD720P60.MaxBitrate = 5000;
            imageOptStream2CPP4HD720P60.UseManualFrameQualitySettings = false;
            imageOptStream2CPP4HD720P60.UseManualIFrameDistanceSettings = true;
            imageOptStream2CPP4HD720P60.IFrameDistance = 30;
            imageOptStream2CPP4HD720P60.EncodingInterval = 1;
            broker.Add(imageOptStream2CPP4HD720P60);

            // Cpp4Hd1080P30 Stream1 has the same numbers as Cpp4Hd1080P30Dome and Cpp6Hd1080P30
            // Stream1: 8000, capped at 12000.
            var imageOptStream1CPP4HD1080P30 = new RecordingQualityPredefinedDataObject();
            imageOptStream1CPP4HD1080P30.Platform = EncoderPlatformEnum.Cpp4Hd1080P30;
            imageOptStream1CPP4HD1080P30.Stream = EncoderStreamEnum.Stream1;
            imageOptStream1CPP4HD1080P30.DisplayName = Res.Quality_ImageOptimized;
            imageOptStream1CPP4HD1080P30.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            imageOptStream1CPP4HD1080P30.CIF = 10;
            imageOptStream1CPP4HD1080P30.Bitrate = 8000;
            imageOptStream1CPP4HD1080P30.MaxBitrate = 12000;
            imageOptStream1CPP4HD1080P30.UseManualFrameQualitySettings = false;
            imageOptStream1CPP4HD1080P30.UseManualIFrameDistanceSettings = true;
            imageOptStream1CPP4HD1080P30.IFrameDistance = 30;
            imageOptStream1CPP4HD1080P30.EncodingInterval = 1;
            broker.Add(imageOptStream1CPP4HD1080P30);

            // The Stream2 values 2700 and 4400 here are the same as Cpp4Hd720P30, Cpp6UltraHd and
            // Cpp6Hd1080P30 Stream2.
            var imageOptStream2CPP4HD1080P30 = new RecordingQualityPredefinedDataObject();
            imageOptStream2CPP4HD1080P30.Platform = EncoderPlatformEnum.Cpp4Hd1080P30;
            imageOptStream2CPP4HD1080P30.Stream = EncoderStreamEnum.Stream2;
            imageOptStream2CPP4HD1080P30.DisplayName = Res.Quality_ImageOptimized;
            imageOptStream2CPP4HD1080P30.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            imageOptStream2CPP4HD1080P30.CIF = 10;
            imageOptStream2CPP4HD1080P30.Bitrate = 2700;
            imageOptStream2CPP4HD1080P30.MaxBitrate = 4400;
            imageOptStream2CPP4HD1080P30.UseManualFrameQualitySettings = false;
            imageOptStream2CPP4HD1080P30.UseManualIFrameDistanceSettings = true;
            imageOptStream2CPP4HD1080P30.IFrameDistance = 30;
            imageOptStream2CPP4HD1080P30.EncodingInterval = 1;
            broker.Add(imageOptStream2CPP4HD1080P30);

            // The dome variant has its own platform value, so it gets its own pair of presets. It
            // does not share the Cpp4Hd1080P30 pair.
            var imageOptStream1Dome = new RecordingQualityPredefinedDataObject();
            imageOptStream1Dome.Platform = EncoderPlatformEnum.Cpp4Hd1080P30Dome;
            imageOptStream1Dome.Stream = EncoderStreamEnum.Stream1;
            imageOptStream1Dome.DisplayName = Res.Quality_ImageOptimized;
            imageOptStream1Dome.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            imageOptStream1Dome.CIF = 10;
            imageOptStream1Dome.Bitrate = 8000;
            imageOptStream1Dome.MaxBitrate = 12000;
            imageOptStream1Dome.UseManualFrameQualitySettings = false;
            imageOptStream1Dome.UseManualIFrameDistanceSettings = true;
            imageOptStream1Dome.IFrameDistance = 30;
            imageOptStream1Dome.EncodingInterval = 1;
            broker.Add(imageOptStream1Dome);

            // The dome's Stream2 uses 3300 and 5000, not the 2700 and 4400 of the non-dome
            // Cpp4Hd1080P30. Changing one of the two does not change the other.
            var imageOptStream2Dome = new RecordingQualityPredefinedDataObject();
            imageOptStream2Dome.Platform = EncoderPlatformEnum.Cpp4Hd1080P30Dome;
            imageOptStream2Dome.Stream = EncoderStreamEnum.Stream2;
            imageOptStream2Dome.DisplayName = Res.Quality_ImageOptimized;
            imageOptStream2Dome.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            imageOptStream2Dome.CIF = 10;
            imageOptStream2Dome.Bitrate = 3300;
            imageOptStream2Dome.MaxBitrate = 5000;
            imageOptStream2Dome.UseManualFrameQualitySettings = false;
            imageOptStream2Dome.UseManualIFrameDistanceSettings = true;
            imageOptStream2Dome.IFrameDistance = 30;
            imageOptStream2Dome.EncodingInterval = 1;
            broker.Add(imageOptStream2Dome);

            // Cpp4MpP12 uses CIF 11 on both streams. Stream1 has a ceiling of 12000 with only 3000
            // of headroom above its 9000 bitrate.
            var imageOptStream1CPP4MPP12 = new RecordingQualityPredefinedDataObject();
            imageOptStream1CPP4MPP12.Platform = EncoderPlatformEnum.Cpp4MpP12;
            imageOptStream1CPP4MPP12.Stream = EncoderStreamEnum.Stream1;
            imageOptStream1CPP4MPP12.DisplayName = Res.Quality_ImageOptimized;
            imageOptStream1CPP4MPP12.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            imageOptStream1CPP4MPP12.CIF = 11;
            imageOptStream1CPP4MPP12.Bitrate = 9000;
            imageOptStream1CPP4MPP12.MaxBitrate = 12000;
            imageOptStream1CPP4MPP12.UseManualFrameQualitySettings = false;
            imageOptStream1CPP4MPP12.UseManualIFrameDistanceSettings = true;
            imageOptStream1CPP4MPP12.IFrameDistance = 30;
            imageOptStream1CPP4MPP12.EncodingInterval = 1;
            broker.Add(imageOptStream1CPP4MPP12);

            // Stream2 here is 2000 with a ceiling of 4000. The ceiling is twice the bitrate.
            var imageOptStream2CPP4MPP12 = new RecordingQualityPredefinedDataObject();
            imageOptStream2CPP4MPP12.Platform = EncoderPlatformEnum.Cpp4MpP12;
            imageOptStream2CPP4MPP12.Stream = EncoderStreamEnum.Stream2;
            imageOptStream2CPP4MPP12.DisplayName = Res.Quality_ImageOptimized;
            imageOptStream2CPP4MPP12.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            imageOptStream2CPP4MPP12.CIF = 11;
            imageOptStream2CPP4MPP12.Bitrate = 2000;
            imageOptStream2CPP4MPP12.MaxBitrate = 4000;
            imageOptStream2CPP4MPP12.UseManualFrameQualitySettings = false;
            imageOptStream2CPP4MPP12.UseManualIFrameDistanceSettings = true;
            imageOptStream2CPP4MPP12.IFrameDistance = 30;
            imageOptStream2CPP4MPP12.EncodingInterval = 1;
            broker.Add(imageOptStream2CPP4MPP12);

            // For Cpp5Sd4Cif, MaxBitrate equals Bitrate on both streams, 2000 and 700. That leaves
            // no headroom above the target, unlike every other platform in this method.
            var imageOptStream1CPP5SD4CIF = new RecordingQualityPredefinedDataObject();
            imageOptStream1CPP5SD4CIF.Platform = EncoderPlatformEnum.Cpp5Sd4Cif;
            imageOptStream1CPP5SD4CIF.Stream = EncoderStreamEnum.Stream1;
            imageOptStream1CPP5SD4CIF.DisplayName = Res.Quality_ImageOptimized;
            imageOptStream1CPP5SD4CIF.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            imageOptStream1CPP5SD4CIF.CIF = 3;
            imageOptStream1CPP5SD4CIF.Bitrate = 2000;
            imageOptStream1CPP5SD4CIF.MaxBitrate = 2000;
            imageOptStream1CPP5SD4CIF.UseManualFrameQualitySettings = false;
            imageOptStream1CPP5SD4CIF.UseManualIFrameDistanceSettings = true;
            imageOptStream1CPP5SD4CIF.IFrameDistance = 10;
            imageOptStream1CPP5SD4CIF.EncodingInterval = 1;
            broker.Add(imageOptStream1CPP5SD4CIF);

            // Stream2 of Cpp5Sd4Cif has the lowest bitrate in this method, 700.
            var imageOptStream2CPP5SD4CIF = new RecordingQualityPredefinedDataObject();
            imageOptStream2CPP5SD4CIF.Platform = EncoderPlatformEnum.Cpp5Sd4Cif;
            imageOptStream2CPP5SD4CIF.Stream = EncoderStreamEnum.Stream2;
            imageOptStream2CPP5SD4CIF.DisplayName = Res.Quality_ImageOptimized;
            imageOptStream2CPP5SD4CIF.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            imageOptStream2CPP5SD4CIF.CIF = 3;
            imageOptStream2CPP5SD4CIF.Bitrate = 700;
            imageOptStream2CPP5SD4CIF.MaxBitrate = 700;
            imageOptStream2CPP5SD4CIF.UseManualFrameQualitySettings = false;
            imageOptStream2CPP5SD4CIF.UseManualIFrameDistanceSettings = true;
            imageOptStream2CPP5SD4CIF.IFrameDistance = 10;
            imageOptStream2CPP5SD4CIF.EncodingInterval = 1;
            broker.Add(imageOptStream2CPP5SD4CIF);

            // Cpp6UltraHd Stream1 has the highest values in this method, 28000 capped at 32000,
            // together with Cpp6Mp12Ration4To3 Stream1. Its Stream2 still drops to the common HD
            // values of 2700 and 4400.
            var imageOptStream1PPC6UltraHD = new RecordingQualityPredefinedDataObject();
            imageOptStream1PPC6UltraHD.Platform = EncoderPlatformEnum.Cpp6UltraHd;
            imageOptStream1PPC6UltraHD.Stream = EncoderStreamEnum.Stream1;
            imageOptStream1PPC6UltraHD.DisplayName = Res.Quality_ImageOptimized;
            imageOptStream1PPC6UltraHD.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            imageOptStream1PPC6UltraHD.CIF = 10;
            imageOptStream1PPC6UltraHD.Bitrate = 28000;
            imageOptStream1PPC6UltraHD.MaxBitrate = 32000;
            imageOptStream1PPC6UltraHD.UseManualFrameQualitySettings = false;
            imageOptStream1PPC6UltraHD.UseManualIFrameDistanceSettings = true;
            imageOptStream1PPC6UltraHD.IFrameDistance = 30;
            imageOptStream1PPC6UltraHD.EncodingInterval = 1;
            broker.Add(imageOptStream1PPC6UltraHD);

            var imageOptStream2PPC6UltraHD = new RecordingQualityPredefinedDataObject();
            imageOptStream2PPC6UltraHD.Platform = EncoderPlatformEnum.Cpp6UltraHd;
            imageOptStream2PPC6UltraHD.Stream = EncoderStreamEnum.Stream2;
            imageOptStream2PPC6UltraHD.DisplayName = Res.Quality_ImageOptimized;
            imageOptStream2PPC6UltraHD.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            imageOptStream2PPC6UltraHD.CIF = 10;
            imageOptStream2PPC6UltraHD.Bitrate = 2700;
            imageOptStream2PPC6UltraHD.MaxBitrate = 4400;
            imageOptStream2PPC6UltraHD.UseManualFrameQualitySettings = false;
            imageOptStream2PPC6UltraHD.UseManualIFrameDistanceSettings = true;
            imageOptStream2PPC6UltraHD.IFrameDistance = 30;
            imageOptStream2PPC6UltraHD.EncodingInterval = 1;
            broker.Add(imageOptStream2PPC6UltraHD);

            // The Other platform uses the same values on both streams: CIF 3, 1000 capped at 2000,
            // and I-frame distance 10.
            var imageOptStream1Other = new RecordingQualityPredefinedDataObject();
            imageOptStream1Other.Platform = EncoderPlatformEnum.Other;
            imageOptStream1Other.Stream = EncoderStreamEnum.Stream1;
            imageOptStream1Other.DisplayName = Res.Quality_ImageOptimized;
            imageOptStream1Other.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            imageOptStream1Other.CIF = 3;
            imageOptStream1Other.Bitrate = 1000;
            imageOptStream1Other.MaxBitrate = 2000;
            imageOptStream1Other.UseManualFrameQualitySettings = false;
            imageOptStream1Other.UseManualIFrameDistanceSettings = true;
            imageOptStream1Other.IFrameDistance = 10;
            imageOptStream1Other.EncodingInterval = 1;
            broker.Add(imageOptStream1Other);

            var imageOptStream2Other = new RecordingQualityPredefinedDataObject();
            imageOptStream2Other.Platform = EncoderPlatformEnum.Other;
            imageOptStream2Other.Stream = EncoderStreamEnum.Stream2;
            imageOptStream2Other.DisplayName = Res.Quality_ImageOptimized;
            imageOptStream2Other.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            imageOptStream2Other.CIF = 3;
            imageOptStream2Other.Bitrate = 1000;
            imageOptStream2Other.MaxBitrate = 2000;
            imageOptStream2Other.UseManualFrameQualitySettings = false;
            imageOptStream2Other.UseManualIFrameDistanceSettings = true;
            imageOptStream2Other.IFrameDistance = 10;
            imageOptStream2Other.EncodingInterval = 1;
            broker.Add(imageOptStream2Other);

            // OtherHd also uses CIF 3, but with the HD I-frame distance of 30. Stream1 is 5000
            // with a ceiling of 10000, twice the bitrate.
            var imageOptStream1OtherHD = new RecordingQualityPredefinedDataObject();
            imageOptStream1OtherHD.Platform = EncoderPlatformEnum.OtherHd;
            imageOptStream1OtherHD.Stream = EncoderStreamEnum.Stream1;
            imageOptStream1OtherHD.DisplayName = Res.Quality_ImageOptimized;
            imageOptStream1OtherHD.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            imageOptStream1OtherHD.CIF = 3;
            imageOptStream1OtherHD.Bitrate = 5000;
            imageOptStream1OtherHD.MaxBitrate = 10000;
            imageOptStream1OtherHD.UseManualFrameQualitySettings = false;
            imageOptStream1OtherHD.UseManualIFrameDistanceSettings = true;
            imageOptStream1OtherHD.IFrameDistance = 30;
            imageOptStream1OtherHD.EncodingInterval = 1;
            broker.Add(imageOptStream1OtherHD);

            // Stream2 of OtherHd is 2000 with a ceiling of 4000.
            var imageOptStream2OtherHD = new RecordingQualityPredefinedDataObject();
            imageOptStream2OtherHD.Platform = EncoderPlatformEnum.OtherHd;
            imageOptStream2OtherHD.Stream = EncoderStreamEnum.Stream2;
            imageOptStream2OtherHD.DisplayName = Res.Quality_ImageOptimized;
            imageOptStream2OtherHD.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            imageOptStream2OtherHD.CIF = 3;
            imageOptStream2OtherHD.Bitrate = 2000;
            imageOptStream2OtherHD.MaxBitrate = 4000;
            imageOptStream2OtherHD.UseManualFrameQualitySettings = false;
            imageOptStream2OtherHD.UseManualIFrameDistanceSettings = true;
            imageOptStream2OtherHD.IFrameDistance = 30;
            imageOptStream2OtherHD.EncodingInterval = 1;
            broker.Add(imageOptStream2OtherHD);

            // Cpp6Hd1080P30 repeats the Cpp4Hd1080P30 values on both streams. It is a separate
            // platform value, so it keeps its own pair of presets.
            var imageOptStream1CPP6HD1080P30 = new RecordingQualityPredefinedDataObject();
            imageOptStream1CPP6HD1080P30.Platform = EncoderPlatformEnum.Cpp6Hd1080P30;
            imageOptStream1CPP6HD1080P30.Stream = EncoderStreamEnum.Stream1;
            imageOptStream1CPP6HD1080P30.DisplayName = Res.Quality_ImageOptimized;
            imageOptStream1CPP6HD1080P30.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            imageOptStream1CPP6HD1080P30.CIF = 10;
            imageOptStream1CPP6HD1080P30.Bitrate = 8000;
            imageOptStream1CPP6HD1080P30.MaxBitrate = 12000;
            imageOptStream1CPP6HD1080P30.UseManualFrameQualitySettings = false;
            imageOptStream1CPP6HD1080P30.UseManualIFrameDistanceSettings = true;
            imageOptStream1CPP6HD1080P30.IFrameDistance = 30;
            imageOptStream1CPP6HD1080P30.EncodingInterval = 1;
            broker.Add(imageOptStream1CPP6HD1080P30);

            var imageOptStream2CPP6HD1080P30 = new RecordingQualityPredefinedDataObject();
            imageOptStream2CPP6HD1080P30.Platform = EncoderPlatformEnum.Cpp6Hd1080P30;
            imageOptStream2CPP6HD1080P30.Stream = EncoderStreamEnum.Stream2;
            imageOptStream2CPP6HD1080P30.DisplayName = Res.Quality_ImageOptimized;
            imageOptStream2CPP6HD1080P30.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            imageOptStream2CPP6HD1080P30.CIF = 10;
            imageOptStream2CPP6HD1080P30.Bitrate = 2700;
            imageOptStream2CPP6HD1080P30.MaxBitrate = 4400;
            imageOptStream2CPP6HD1080P30.UseManualFrameQualitySettings = false;
            imageOptStream2CPP6HD1080P30.UseManualIFrameDistanceSettings = true;
            imageOptStream2CPP6HD1080P30.IFrameDistance = 30;
            imageOptStream2CPP6HD1080P30.EncodingInterval = 1;
            broker.Add(imageOptStream2CPP6HD1080P30);

            // The platform member is spelled Cpp6Mp12Ration4To3, while the variables use Ratio.
            // The enum member must be used as it is spelled.
            var imageOptStream1CPP6Mp12Ratio4To3 = new RecordingQualityPredefinedDataObject();
            imageOptStream1CPP6Mp12Ratio4To3.Platform = EncoderPlatformEnum.Cpp6Mp12Ration4To3;
            imageOptStream1CPP6Mp12Ratio4To3.Stream = EncoderStreamEnum.Stream1;
            imageOptStream1CPP6Mp12Ratio4To3.DisplayName = Res.Quality_ImageOptimized;
            imageOptStream1CPP6Mp12Ratio4To3.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            imageOptStream1CPP6Mp12Ratio4To3.CIF = 11;
            imageOptStream1CPP6Mp12Ratio4To3.Bitrate = 28000;
            imageOptStream1CPP6Mp12Ratio4To3.MaxBitrate = 32000;
            imageOptStream1CPP6Mp12Ratio4To3.UseManualFrameQualitySettings = false;
            imageOptStream1CPP6Mp12Ratio4To3.UseManualIFrameDistanceSettings = true;
            imageOptStream1CPP6Mp12Ratio4To3.IFrameDistance = 30;
            imageOptStream1CPP6Mp12Ratio4To3.EncodingInterval = 1;
            broker.Add(imageOptStream1CPP6Mp12Ratio4To3);

            // Stream2 of this platform uses 6000 capped at 9000. Cpp6Mp5Ratio4To3 Stream2 uses the
            // same values.
            var imageOptStream2CPP6Mp12Ratio4To3 = new RecordingQualityPredefinedDataObject();
            imageOptStream2CPP6Mp12Ratio4To3.Platform = EncoderPlatformEnum.Cpp6Mp12Ration4To3;
            imageOptStream2CPP6Mp12Ratio4To3.Stream = EncoderStreamEnum.Stream2;
            imageOptStream2CPP6Mp12Ratio4To3.DisplayName = Res.Quality_ImageOptimized;
            imageOptStream2CPP6Mp12Ratio4To3.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            imageOptStream2CPP6Mp12Ratio4To3.CIF = 11;
            imageOptStream2CPP6Mp12Ratio4To3.Bitrate = 6000;
            imageOptStream2CPP6Mp12Ratio4To3.MaxBitrate = 9000;
            imageOptStream2CPP6Mp12Ratio4To3.UseManualFrameQualitySettings = false;
            imageOptStream2CPP6Mp12Ratio4To3.UseManualIFrameDistanceSettings = true;
            imageOptStream2CPP6Mp12Ratio4To3.IFrameDistance = 30;
            imageOptStream2CPP6Mp12Ratio4To3.EncodingInterval = 1;
            broker.Add(imageOptStream2CPP6Mp12Ratio4To3);

            // Cpp6Mp5Ratio16To9 uses CIF 10, while Cpp6Mp5Ratio4To3 uses CIF 11. The aspect ratio
            // variant decides the CIF here.
            var imageOptStream1CPP6Mp5Ratio16To9 = new RecordingQualityPredefinedDataObject();
            imageOptStream1CPP6Mp5Ratio16To9.Platform = EncoderPlatformEnum.Cpp6Mp5Ratio16To9;
            imageOptStream1CPP6Mp5Ratio16To9.Stream = EncoderStreamEnum.Stream1;
            imageOptStream1CPP6Mp5Ratio16To9.DisplayName = Res.Quality_ImageOptimized;
            imageOptStream1CPP6Mp5Ratio16To9.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            imageOptStream1CPP6Mp5Ratio16To9.CIF = 10;
            imageOptStream1CPP6Mp5Ratio16To9.Bitrate = 12000;
            imageOptStream1CPP6Mp5Ratio16To9.MaxBitrate = 15000;
            imageOptStream1CPP6Mp5Ratio16To9.UseManualFrameQualitySettings = false;
            imageOptStream1CPP6Mp5Ratio16To9.UseManualIFrameDistanceSettings = true;
            imageOptStream1CPP6Mp5Ratio16To9.IFrameDistance = 30;
            imageOptStream1CPP6Mp5Ratio16To9.EncodingInterval = 1;
            broker.Add(imageOptStream1CPP6Mp5Ratio16To9);

            // Stream2 of Cpp6Mp5Ratio16To9 keeps the higher values 8000 and 12000, which are the
            // same as Stream1 of the 1080P30 platforms.
            var imageOptStream2CPP6Mp5Ratio16To9 = new RecordingQualityPredefinedDataObject();
            imageOptStream2CPP6Mp5Ratio16To9.Platform = EncoderPlatformEnum.Cpp6Mp5Ratio16To9;
            imageOptStream2CPP6Mp5Ratio16To9.Stream = EncoderStreamEnum.Stream2;
            imageOptStream2CPP6Mp5Ratio16To9.DisplayName = Res.Quality_ImageOptimized;
            imageOptStream2CPP6Mp5Ratio16To9.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            imageOptStream2CPP6Mp5Ratio16To9.CIF = 10;
            imageOptStream2CPP6Mp5Ratio16To9.Bitrate = 8000;
            imageOptStream2CPP6Mp5Ratio16To9.MaxBitrate = 12000;
            imageOptStream2CPP6Mp5Ratio16To9.UseManualFrameQualitySettings = false;
            imageOptStream2CPP6Mp5Ratio16To9.UseManualIFrameDistanceSettings = true;
            imageOptStream2CPP6Mp5Ratio16To9.IFrameDistance = 30;
            imageOptStream2CPP6Mp5Ratio16To9.EncodingInterval = 1;
            broker.Add(imageOptStream2CPP6Mp5Ratio16To9);

            // Cpp6Mp5Ratio4To3 Stream1 is 13200 capped at 16500. The ceiling is 1.25 times the
            // bitrate, 13200 × 1.25 = 16500.
            var imageOptStream1CPP6Mp5Ratio4To3 = new RecordingQualityPredefinedDataObject();
            imageOptStream1CPP6Mp5Ratio4To3.Platform = EncoderPlatformEnum.Cpp6Mp5Ratio4To3;
            imageOptStream1CPP6Mp5Ratio4To3.Stream = EncoderStreamEnum.Stream1;
            imageOptStream1CPP6Mp5Ratio4To3.DisplayName = Res.Quality_ImageOptimized;
            imageOptStream1CPP6Mp5Ratio4To3.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            imageOptStream1CPP6Mp5Ratio4To3.CIF = 11;
            imageOptStream1CPP6Mp5Ratio4To3.Bitrate = 13200;
            imageOptStream1CPP6Mp5Ratio4To3.MaxBitrate = 16500;
            imageOptStream1CPP6Mp5Ratio4To3.UseManualFrameQualitySettings = false;
            imageOptStream1CPP6Mp5Ratio4To3.UseManualIFrameDistanceSettings = true;
            imageOptStream1CPP6Mp5Ratio4To3.IFrameDistance = 30;
            imageOptStream1CPP6Mp5Ratio4To3.EncodingInterval = 1;
            broker.Add(imageOptStream1CPP6Mp5Ratio4To3);

            // This is the last preset added. The order of Add calls follows the platform listing
            // in this method, and no step here depends on that order.
            var imageOptStream2CPP6Mp5Ratio4To3 = new RecordingQualityPredefinedDataObject();
            imageOptStream2CPP6Mp5Ratio4To3.Platform = EncoderPlatformEnum.Cpp6Mp5Ratio4To3;
            imageOptStream2CPP6Mp5Ratio4To3.Stream = EncoderStreamEnum.Stream2;
            imageOptStream2CPP6Mp5Ratio4To3.DisplayName = Res.Quality_ImageOptimized;
            imageOptStream2CPP6Mp5Ratio4To3.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            imageOptStream2CPP6Mp5Ratio4To3.CIF = 11;
            imageOptStream2CPP6Mp5Ratio4To3.Bitrate = 6000;
            imageOptStream2CPP6Mp5Ratio4To3.MaxBitrate = 9000;
            imageOptStream2CPP6Mp5Ratio4To3.UseManualFrameQualitySettings = false;
            imageOptStream2CPP6Mp5Ratio4To3.UseManualIFrameDistanceSettings = true;
            imageOptStream2CPP6Mp5Ratio4To3.IFrameDistance = 30;
            imageOptStream2CPP6Mp5Ratio4To3.EncodingInterval = 1;
            broker.Add(imageOptStream2CPP6Mp5Ratio4To3);

        }
    }
}

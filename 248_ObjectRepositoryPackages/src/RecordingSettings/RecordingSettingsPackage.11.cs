using log4net;
using ObjectRepository;
using ObjectRepository.TypeSystem;
using ObjectRepository.TypeSystem.Filters;
using ObjectRepository.Packages.Vms;

namespace ObjectRepository.Packages.RecordingSettings
{
    public partial class RecordingSettingsPackage : IDataPackage
    {
        /// <summary>
        /// Creates a set of IPS2 stream one / stream two only profiles.
        /// Target are VTM/VRM systems only, where no Cpp5 encoder is supported!
        /// Existing profiles are not updated/overwritten!
        /// </summary>
        private static void AddBitrateOptimizedGroupsIps2V37(IObjectBroker broker)
        {
            // The last argument, 2, matches the "_2" quality name and BitrateOptimized2, as the
            // IPS4 and IPS8 groups pass 4 and 8.
            ProfileParam profileParam = new ProfileParam(Res.Quality_BitRateOptimized_2,
                DefaultRecordingQuality.BitrateOptimized2.ToString(), 2);

            // The four numbers come in two pairs, with the second value of each pair about double
            // the first. For example, 478 and 956 are 478 × 2 = 956.
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Sd640X480,
                profileParam, VcsCIFResolution.Vga,
                478, 956, 478, 956);    //2x Sd, IPS2

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Sd4CifDome,
                profileParam, VcsCIFResolution.CIF4,
                750, 1500, 750, 1500);    //2x Sdome4Cif, IPS2

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd720P30,
                profileParam, VcsCIFResolution.Sd432p,
                956, 1912, 558, 1076);    //2x Hd720p30, IPS2

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd720P60,
                profileParam, VcsCIFResolution.Sd432p,
                1162, 2324, 623, 1245);    //2x Hd720p60, IPS2

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd1080P30,
                profileParam, VcsCIFResolution.Sd432p,
                1274, 2548, 557, 1075);    //2x Hd1080p30, IPS2

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd1080P30Dome,
                profileParam, VcsCIFResolution.Sd432p,
                1875, 3375, 563, 1125);    //2x Hd1080p30Dome, IPS2

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4MpP12,
                profileParam, VcsCIFResolution.Vga,
                1730, 2883, 505, 1081);    //2x Mp12, IPS2

            // The Cpp5 values are equal within each pair (1200, 1200 and 300, 300), unlike the
            // other platforms.
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp5Sd4Cif,
                profileParam, VcsCIFResolution.CIF4,
                1200, 1200, 300, 300);    //cpp5sd

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6UltraHd,
                profileParam, VcsCIFResolution.Sd432p,
                4500, 9000, 525, 1013);    //Uhd, IPS2

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Hd1080P30,
                profileParam, VcsCIFResolution.Sd432p,
                1200, 2400, 525, 1013);    //Hd, IPS2

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Mp12Ration4To3,
                profileParam, VcsCIFResolution.Vga,
                4500, 9000, 900, 1800);    //Mp 4:3, IPS2

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Mp5Ratio16To9,
                profileParam, VcsCIFResolution.Sd432p,
                3375, 6000, 1200, 2400);    //Mp 16:9, IPS2

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Mp5Ratio4To3,
                profileParam, VcsCIFResolution.Vga,
                3713, 6600, 900, 1800);    //Mp 4:3, IPS2

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Other,
                profileParam, VcsCIFResolution.CIF,
                384, 768, 384, 768);    //Other

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.OtherHd,
                profileParam, VcsCIFResolution.CIF4,
                1875, 3750, 525, 1125); //MA4
        }

        /// <summary>
        /// Creates a set of IPS2 stream one / stream two only profiles.
        /// Target are non-VTM/VRM systems only!
        /// Existing profiles are not updated/overwritten!
        /// </summary>
        internal static void AddBitrateOptimizedGroupsIps2(IObjectBroker broker)
        {
            // This builds the same table as the V37 variant with the same bitrates. It adds the
            // flag true and a per-platform count.
            ProfileParam profileParam = new ProfileParam(Res.Quality_BitRateOptimized_2, DefaultRecordingQuality.BitrateOptimized2.ToString(), 2);

            // The SD, Cpp5 and Other platforms pass DefaultSchedulesCount, while the HD and
            // megapixel platforms pass 30.
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Sd640X480,
                profileParam, VcsCIFResolution.Vga,
                478, 956, 478, 956, true, DefaultSchedulesCount);    //2x Sd, IPS2

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Sd4CifDome,
                profileParam, VcsCIFResolution.CIF4,
                750, 1500, 750, 1500, true, DefaultSchedulesCount);    //2x Sdome4Cif, IPS2

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd720P30,
                profileParam, VcsCIFResolution.Sd432p,
                956, 1912, 558, 1076, true, 30);    //2x Hd720p30, IPS2

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd720P60,
                profileParam, VcsCIFResolution.Sd432p,
                1162, 2324, 623, 1245, true, 30);    //2x Hd720p60, IPS2

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd1080P30,
                profileParam, VcsCIFResolution.Sd432p,
                1274, 2548, 557, 1075, true, 30);    //2x Hd1080p30, IPS2

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd1080P30Dome,
                profileParam, VcsCIFResolution.Sd432p,
                1875, 3375, 563, 1125, true, 30);    //2x Hd1080p30Dome, IPS2

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4MpP12,
                profileParam, VcsCIFResolution.Vga,
                1730, 2883, 505, 1081, true, 30);    //2x Mp12, IPS2

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp5Sd4Cif,
                profileParam, VcsCIFResolution.CIF4,
                1200, 1200, 300, 300, true, DefaultSchedulesCount);    //cpp5sd

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6UltraHd,
                profileParam, VcsCIFResolution.Sd432p,
                4500, 9000, 525, 1013, true, 30);    //Uhd, IPS2

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Hd1080P30,
                profileParam, VcsCIFResolution.Sd432p,
                1200, 2400, 525, 1013, true, 30);    //Hd, IPS2

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Mp12Ration4To3,
                profileParam, VcsCIFResolution.Vga,
                4500, 9000, 900, 1800, true, 30);    //Mp 4:3, IPS2

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Mp5Ratio16To9,
                profileParam, VcsCIFResolution.Sd432p,
                3375, 6000, 1200, 2400, true, 30);    //Mp 16:9, IPS2

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Mp5Ratio4To3,
                profileParam, VcsCIFResolution.Vga,
                3713, 6600, 900, 1800, true, 30);    //Mp 4:3, IPS2

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Other,
                profileParam, VcsCIFResolution.CIF,
                384, 768, 384, 768, true, DefaultSchedulesCount);    //Other

            CreateAndAddProfiles(broker, EncoderPlatformEnum.OtherHd,
                profileParam, VcsCIFResolution.CIF4,
                1875, 3750, 525, 1125, true, 30);    //MA4
        }

        /// <summary>
        /// Creates a set of IPS4 only profiles.
        /// Target are VTM/VRM systems only, where no Cpp5 encoder is supported!
        /// Existing profiles are not updated/overwritten!
        /// </summary>
        private static void AddBitrateOptimizedGroupsIps4V37(IObjectBroker broker)
        {
            // The IPS4 bitrates are the IPS2 ones scaled by about 0.75. For example, 478 × 0.75 =
            // 358.5, which rounds to 359, and 956 × 0.75 = 717.
            ProfileParam profileParam = new ProfileParam(Res.Quality_BitRateOptimized_4, DefaultRecordingQuality.BitrateOptimized4.ToString(), 4);

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Sd640X480,
                profileParam, VcsCIFResolution.Vga,
                359, 717, 359, 717);    //2x Sd, IPS4

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Sd4CifDome,
                profileParam, VcsCIFResolution.CIF4,
                563, 1125, 563, 1125);    //2x Sdome4Cif, IPS4

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd720P30,
                profileParam, VcsCIFResolution.Sd432p,
                717, 1434, 418, 807);    //2x Hd720p30, IPS4

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd720P60,
                profileParam, VcsCIFResolution.Sd432p,
                926, 1852, 496, 992);    //2x Hd720p60, IPS4

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd1080P30,
                profileParam, VcsCIFResolution.Sd432p,
                956, 1911, 418, 806);    //2x Hd1080p30, IPS4

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd1080P30Dome,
                profileParam, VcsCIFResolution.Sd432p,
                1406, 2531, 422, 844);    //2x Hd1080p30Dome, IPS4

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4MpP12,
                profileParam, VcsCIFResolution.Vga,
                1062, 1770, 310, 664);    //Mp12, IPS4

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp5Sd4Cif,
                profileParam, VcsCIFResolution.CIF4,
                900, 900, 225, 225);    //cpp5sd

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6UltraHd,
                profileParam, VcsCIFResolution.Sd432p,
                3375, 6750, 394, 759);    //Uhd, IPS4

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Hd1080P30,
                profileParam, VcsCIFResolution.Sd432p,
                900, 1800, 394, 759);    //Hd, IPS4

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Mp12Ration4To3,
                profileParam, VcsCIFResolution.Vga,
                3375, 6750, 675, 1350);    //Mp 4:3, IPS4

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Mp5Ratio16To9,
                profileParam, VcsCIFResolution.Sd432p,
                2531, 4500, 900, 1800);    //Mp 16:9, IPS4

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Mp5Ratio4To3,
                profileParam, VcsCIFResolution.Vga,
                2784, 4950, 675, 1350);    //Mp 4:3, IPS4

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Other,
                profileParam, VcsCIFResolution.CIF,
                288, 576, 288, 576);    //Other

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.OtherHd,
                profileParam, VcsCIFResolution.CIF4,
                1406, 2813, 394, 844);    //MA4
        }

        /// <summary>
        /// Creates a set of IPS4 only profiles.
        /// Target are non-VTM/VRM systems only!
        /// Existing profiles are not updated/overwritten!
        /// </summary>
        internal static void AddBitrateOptimizedGroupsIps4(IObjectBroker broker)
        {
            // The bitrates must stay identical to AddBitrateOptimizedGroupsIps4V37 so both system
            // kinds get matching profiles.
            ProfileParam profileParam = new ProfileParam(Res.Quality_BitRateOptimized_4, DefaultRecordingQuality.BitrateOptimized4.ToString(), 4);

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Sd640X480,
                profileParam, VcsCIFResolution.Vga,
                359, 717, 359, 717, true, DefaultSchedulesCount);    //2x Sd, IPS4

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Sd4CifDome,
                profileParam, VcsCIFResolution.CIF4,
                563, 1125, 563, 1125, true, DefaultSchedulesCount);    //2x Sdome4Cif, IPS4

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd720P30,
                profileParam, VcsCIFResolution.Sd432p,
                717, 1434, 418, 807, true, 30);    //2x Hd720p30, IPS4

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd720P60,
                profileParam, VcsCIFResolution.Sd432p,
                926, 1852, 496, 992, true, 30);    //2x Hd720p60, IPS4

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd1080P30,
                profileParam, VcsCIFResolution.Sd432p,
                956, 1911, 418, 806, true, 30);    //2x Hd1080p30, IPS4

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd1080P30Dome,
                profileParam, VcsCIFResolution.Sd432p,
                1406, 2531, 422, 844, true, 30);    //2x Hd1080p30Dome, IPS4

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4MpP12,
                profileParam, VcsCIFResolution.Vga,
                1062, 1770, 310, 664, true, 30);    //Mp12, IPS4

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp5Sd4Cif,
                profileParam, VcsCIFResolution.CIF4,
                900, 900, 225, 225, true, DefaultSchedulesCount);    //cpp5sd

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6UltraHd,
                profileParam, VcsCIFResolution.Sd432p,
                3375, 6750, 394, 759, true, 30);    //Uhd, IPS4

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Hd1080P30,
                profileParam, VcsCIFResolution.Sd432p,
                900, 1800, 394, 759, true, 30);    //Hd, IPS4

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Mp12Ration4To3,
                profileParam, VcsCIFResolution.Vga,
                3375, 6750, 675, 1350, true, 30);    //Mp 4:3, IPS4

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Mp5Ratio16To9,
                profileParam, VcsCIFResolution.Sd432p,
                2531, 4500, 900, 1800, true, 30);    //Mp 16:9, IPS4

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Mp5Ratio4To3,
                profileParam, VcsCIFResolution.Vga,
                2784, 4950, 675, 1350, true, 30);    //Mp 4:3, IPS4

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Other,
                profileParam, VcsCIFResolution.CIF,
                288, 576, 288, 576, true, DefaultSchedulesCount);    //Other

            CreateAndAddProfiles(broker, EncoderPlatformEnum.OtherHd,
                profileParam, VcsCIFResolution.CIF4,
                1406, 2813, 394, 844, true, 30);    //MA4
        }

        /// <summary>
        /// Creates a set of IPS8 only profiles.
        /// Target are VTM/VRM systems only, where no Cpp5 encoder is supported!
        /// Existing profiles are not updated/overwritten!
        /// </summary>
        private static void AddBitrateOptimizedGroupsIps8V37(IObjectBroker broker)
        {
            // The IPS8 bitrates are the IPS4 ones scaled by about 0.75 again. For example, 359 ×
            // 0.75 = 269.25, which gives 269, and 1125 × 0.75 = 843.75, which gives 844.
            ProfileParam profileParam = new ProfileParam(Res.Quality_BitRateOptimized_8, DefaultRecordingQuality.BitrateOptimized8.ToString(), 8);

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Sd640X480,
                profileParam, VcsCIFResolution.Vga,
                269, 538, 269, 538);    //2x Sd, IPS8

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Sd4CifDome,
                profileParam, VcsCIFResolution.CIF4,
                422, 844, 422, 844);    //2x Sdome4Cif, IPS8

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd720P30,
                profileParam, VcsCIFResolution.Sd432p,
                538, 1076, 314, 605);    //2x Hd720p30, IPS8

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd720P60,
                profileParam, VcsCIFResolution.Sd432p,
                695, 1389, 372, 744);    //2x Hd720p60, IPS8

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd1080P30,
                profileParam, VcsCIFResolution.Sd432p,
                717, 1433, 314, 605);    //2x Hd1080p30, IPS8

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd1080P30Dome,
                profileParam, VcsCIFResolution.Sd432p,
                1055, 1898, 316, 633);    //2x Hd1080p30Dome, IPS8

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4MpP12,
                profileParam, VcsCIFResolution.Vga,
                797, 1328, 232, 498);    //2x Mp12, IPS8

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp5Sd4Cif,
                profileParam, VcsCIFResolution.CIF4,
                675, 675, 169, 169);    //cpp5sd

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6UltraHd,
                profileParam, VcsCIFResolution.Sd432p,
                2531, 5063, 295, 570);    //Uhd, IPS8

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Hd1080P30,
                profileParam, VcsCIFResolution.Sd432p,
                675, 1350, 295, 570);    //Hd, IPS8

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Mp12Ration4To3,
                profileParam, VcsCIFResolution.Vga,
                2531, 5063, 506, 1013);    //Mp 4:3, IPS8

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Mp5Ratio16To9,
                profileParam, VcsCIFResolution.Sd432p,
                1898, 3375, 675, 1350);    //Mp 16:9, IPS8

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Mp5Ratio4To3,
                profileParam, VcsCIFResolution.Vga,
                2088, 3713, 506, 1013);    //Mp 4:3, IPS8

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Other,
                profileParam, VcsCIFResolution.CIF,
                216, 432, 216, 432);    //Other

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.OtherHd,
                profileParam, VcsCIFResolution.CIF4,
                1055, 2109, 295, 633); //MA4
        }

        /// <summary>
        /// Creates a set of IPS8 only profiles.
        /// Target are non-VTM/VRM systems only!
        /// Existing profiles are not updated/overwritten!
        /// </summary>
        internal static void AddBitrateOptimizedGroupsIps8(IObjectBroker broker)
        {
            // The bitrates must stay identical to AddBitrateOptimizedGroupsIps8V37. Only the
            // trailing flag and count differ.
            ProfileParam profileParam = new ProfileParam(Res.Quality_BitRateOptimized_8, DefaultRecordingQuality.BitrateOptimized8.ToString(), 8);

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Sd640X480,
                profileParam, VcsCIFResolution.Vga,
                269, 538, 269, 538, true, DefaultSchedulesCount);    //2x Sd, IPS8

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Sd4CifDome,
                profileParam, VcsCIFResolution.CIF4,
                422, 844, 422, 844, true, DefaultSchedulesCount);    //2x Sdome4Cif, IPS8

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd720P30,
                profileParam, VcsCIFResolution.Sd432p,
                538, 1076, 314, 605, true, 30);    //2x Hd720p30, IPS8

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd720P60,
                profileParam, VcsCIFResolution.Sd432p,
                695, 1389, 372, 744, true, 30);    //2x Hd720p60, IPS8

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd1080P30,
                profileParam, VcsCIFResolution.Sd432p,
                717, 1433, 314, 605, true, 30);    //2x Hd1080p30, IPS8

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd1080P30Dome,
                profileParam, VcsCIFResolution.Sd432p,
                1055, 1898, 316, 633, true, 30);    //2x Hd1080p30Dome, IPS8

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4MpP12,
                profileParam, VcsCIFResolution.Vga,
                797, 1328, 232, 498, true, 30);    //2x Mp12, IPS8

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp5Sd4Cif,
                profileParam, VcsCIFResolution.CIF4,
                675, 675, 169, 169, true, DefaultSchedulesCount);    //cpp5sd

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6UltraHd,
                profileParam, VcsCIFResolution.Sd432p,
                2531, 5063, 295, 570, true, 30);    //Uhd, IPS8

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Hd1080P30,
                profileParam, VcsCIFResolution.Sd432p,
                675, 1350, 295, 570, true, 30);    //Hd, IPS8

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Mp12Ration4To3,
                profileParam, VcsCIFResolution.Vga,
                2531, 5063, 506, 1013, true, 30);    //Mp 4:3, IPS8

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Mp5Ratio16To9,
                profileParam, VcsCIFResolution.Sd432p,
                1898, 3375, 675, 1350, true, 30);    //Mp 16:9, IPS8

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Mp5Ratio4To3,
                profileParam, VcsCIFResolution.Vga,
                2088, 3713, 506, 1013, true, 30);    //Mp 4:3, IPS8

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Other,
                profileParam, VcsCIFResolution.CIF,
                216, 432, 216, 432, true, DefaultSchedulesCount);    //Other

            CreateAndAddProfiles(broker, EncoderPlatformEnum.OtherHd,
                profileParam, VcsCIFResolution.CIF4,
                1055, 2109, 295, 633, true, 30); //MA4
        }

        /// <summary>
        /// Adds the predefined recording quality unconditionally. Calling this twice adds a second
        /// object with the same InternalName, and GetQuality then returns only the first.
        /// </summary>
        public void CreateDefaultUseRecordingQuality(ObjectBroker broker)
        {
            RecordingQualityPredefinedDataObject recordingQuality = new RecordingQualityPredefinedDataObject(); // only "public" objects (like predefined quality) need the full initialisation with DisplayName and InternalName
            recordingQuality.DisplayName = Res.Quality_Recording;
            // InternalName holds the enum name so that GetQuality can find this object again by
            // DefaultRecordingQuality.
            recordingQuality.InternalName = DefaultRecordingQuality.RecordingQuality.ToString();
            broker.Add(recordingQuality);
        }

        private void ResetDefaultProfiles(ObjectBroker helperBroker)
        {
            // Clears all three default flags on every proxy in the helper broker. This lets a
            // single profile be marked default afterwards without two proxies claiming the flag.
            foreach (RecordingQualityProxyDataObject profile in helperBroker[typeof(RecordingQualityProxyDataObject)])
            {
                profile.IsDefault = false;
                profile.IsDefaultStream1 = false;
                profile.IsDefaultStream2 = false;
            }
        }


        /// <summary>
        /// The install defaults cover four chipset families. Adding a family here multiplies the
        /// plan count of every set.
        /// </summary>
        internal static void CreateDefaultRecordingSettingsInstall(ObjectBroker broker)
        {
            // default setting uses Ambalella Settings -> see #774355
            var defaultChipSets = new[] { ChipSet.TexasInstruments, ChipSet.Ambarella, ChipSet.AmbarellaHD, ChipSet.Vsg };
            // The chipset list decides which plans exist in every default set. Devices of a family
            // missing here get no default plan.
            CreateDefaultRecordingSettings(broker, defaultChipSets);
        }

        /// <summary>
        /// This methods create the default recording setting.
        /// The created settings are the following
        /// 1 Recording off
        /// 2 Recording
        /// 3 Recording Night / Weekend
        /// 4 Alarm Recording
        /// 5 Alarm Recording Night / Weekend
        /// 6 Continuous and Alarm Recording (default)
        /// </summary>
        /// <param name="broker"></param>
        /// <param name="chipSets">list of chipsets for which the default values will be set</param>
        private static void CreateDefaultRecordingSettings(ObjectBroker broker, ChipSet[] chipSets)
        {
            // Any existing recording set stops the whole seeding, so this runs at most once per
            // repository. It never merges new chipsets or schedules into sets that are already
            // there.
            if (broker[typeof(VcsRecordingSetDataObject)].Exists())
            {
                return; //already exists, don't create further
            }

            // This needs a quality with IsDefault set to exist already. If GetDefaultQuality finds
            // none and returns null, reading QualityProxy throws a NullReferenceException before
            // any set is added.
            RecordingQualityProxyDataObject defaultAlarmQuality = GetDefaultQuality(broker).QualityProxy;

            // The sets are created and added in the order of the list in the summary. Each set is
            // filled with its plans before broker.Add.
            VcsRecordingSetDataObject recording1 = new VcsRecordingSetDataObject(Res.RecSetRecordingOff, false);
            ConfigureNoRecordingSetting(broker, recording1, defaultAlarmQuality, chipSets);
            broker.Add(recording1);

            VcsRecordingSetDataObject recording2 = new VcsRecordingSetDataObject(Res.RecSetRecording, false);
            ConfigureRecordingSetting(broker, recording2, defaultAlarmQuality, chipSets);
            broker.Add(recording2);

            VcsRecordingSetDataObject recording3 = new VcsRecordingSetDataObject(Res.RecSetRecordingNightWeekend, false);
            ConfigureRecordingNightWeekendSetting(broker, recording3, defaultAlarmQuality, chipSets);
            broker.Add(recording3);

            VcsRecordingSetDataObject recording4 = new VcsRecordingSetDataObject(Res.RecSetAlarmRecording, false);
            ConfigureAlarmRecordingSetting(broker, recording4, defaultAlarmQuality, chipSets);
            broker.Add(recording4);

            VcsRecordingSetDataObject recording5 = new VcsRecordingSetDataObject(Res.RecSetAlarmRecordingNightWeekend, false);
            ConfigureAlarmRecordingNightWeekendSetting(broker, recording5, defaultAlarmQuality, chipSets);
            broker.Add(recording5);

            VcsRecordingSetDataObject recording6 = new VcsRecordingSetDataObject(Res.RecSetContinuousAlarmRecording, false);
            ConfigureContinuousAlarmSetting(broker, recording6, defaultAlarmQuality, chipSets);
            // Continuous-and-alarm is the only set marked default. The other five set IsDefault to
            // false, either here or inside their Configure method.
            recording6.IsDefault = true;
            broker.Add(recording6);
        }

        private static void ConfigureContinuousAlarmSetting(ObjectBroker broker, VcsRecordingSetDataObject recording6, RecordingQualityProxyDataObject defaultAlarmQuality, ChipSet[] chipSets)
        {
            Logger.DebugFormat("entry");
            // Each set gets one plan per schedule and chipset pair. For example, 3 schedules and
            // the 4 install chipsets give 12 plans. With no schedules in the broker, the set is
            // added with no plans at all.
            foreach (RecordingScheduleDataObject schedule in broker[typeof(RecordingScheduleDataObject)])
            {
                foreach (var chipSet in chipSets)
                {
                    // The plan is bound to one chipset and schedule at construction. Only the
                    // recording fields are set afterwards.
                    VcsRecordingPlanDataObject recordingSetting = new VcsRecordingPlanDataObject(chipSet, schedule);
                    switch (chipSet)
                    {
                        // Only Texas Instruments plans get the alarm quality proxy. Plans for the
                        // other chipsets leave AlarmRecordingQualityProxy at whatever the
                        // constructor sets.
                        case ChipSet.TexasInstruments:
                            recordingSetting.AlarmRecordingQualityProxy = defaultAlarmQuality;
                            break;
                    }
                    recordingSetting.Recording = RecordingEnum.On;
                    recordingSetting.RecordingMode = RecordingModeEnum.Continuous;
                    recordingSetting.RecordingStream = RecordingStreamEnum.Stream1;
                    recordingSetting.AlarmRecording = RecordingEnum.On;
                    // Taken from GetAlarmRecordingStream so that all six sets use the same
                    // per-chipset alarm stream.
                    recordingSetting.AlarmRecordingStream = GetAlarmRecordingStream(chipSet);
                    // Continuous-with-alarm uses pre-alarm and post-alarm times of 1. The other
                    // sets use DefaultSchedulesCount.
                    recordingSetting.AlarmPrealarmTime = 1;
                    recordingSetting.AlarmPostalarmTime = 1;
                    recording6.Settings.Add(recordingSetting);
                }
            }
        }

        private static void ConfigureAlarmRecordingNightWeekendSetting(ObjectBroker broker, VcsRecordingSetDataObject recording5, RecordingQualityProxyDataObject defaultAlarmQuality, ChipSet[] chipSets)
        {
            Logger.DebugFormat("entry");
            recording5.IsDefault = false;
            foreach (RecordingScheduleDataObject schedule in broker[typeof(RecordingScheduleDataObject)])
            {
                foreach (var chipSet in chipSets)
                {
                    VcsRecordingPlanDataObject recordingSetting = new VcsRecordingPlanDataObject(chipSet, schedule);
                    switch (chipSet)
                    {
                        case ChipSet.TexasInstruments:
                            recordingSetting.AlarmRecordingQualityProxy = defaultAlarmQuality;
                            break;
                    }
                    // The schedule with OrderBy 0 gets recording off and every other schedule gets
                    // it on. This is what makes this a night/weekend set, so it relies on the
                    // schedule ordering.
                    recordingSetting.Recording = schedule.OrderBy == 0 ? RecordingEnum.Off : RecordingEnum.On;
                    recordingSetting.AlarmRecording = RecordingEnum.On;
                    // Prealarm mode is used even where Recording is Off for the OrderBy 0
                    // schedule. Alarm recording stays on for every schedule.
                    recordingSetting.RecordingMode = RecordingModeEnum.Prealarm;
                    recordingSetting.RecordingStream = RecordingStreamEnum.Stream1;
                    recordingSetting.AlarmRecordingStream = GetAlarmRecordingStream(chipSet);
                    recordingSetting.AlarmPrealarmTime = DefaultSchedulesCount;
                    recordingSetting.AlarmPostalarmTime = DefaultSchedulesCount;
                    recording5.Settings.Add(recordingSetting);
                }
            }
        }

        private static void ConfigureAlarmRecordingSetting(ObjectBroker broker, VcsRecordingSetDataObject recording4, RecordingQualityProxyDataObject defaultAlarmQuality, ChipSet[] chipSets)
        {
            Logger.DebugFormat("entry");
            recording4.IsDefault = false;
            foreach (RecordingScheduleDataObject schedule in broker[typeof(RecordingScheduleDataObject)])
            {
                foreach (var chipSet in chipSets)
                {
                    VcsRecordingPlanDataObject recordingSetting = new VcsRecordingPlanDataObject(chipSet, schedule);
                    switch (chipSet)
                    {
                        case ChipSet.TexasInstruments:
                            recordingSetting.AlarmRecordingQualityProxy = defaultAlarmQuality;
                            break;
                    }
                    recordingSetting.Recording = RecordingEnum.On;
                    recordingSetting.RecordingMode = RecordingModeEnum.Prealarm;
                    recordingSetting.RecordingStream = RecordingStreamEnum.Stream1;
                    recordingSetting.AlarmRecording = RecordingEnum.On;
                    recordingSetting.AlarmRecordingStream = GetAlarmRecordingStream(chipSet);
                    recordingSetting.AlarmPrealarmTime = DefaultSchedulesCount;
                    recordingSetting.AlarmPostalarmTime = DefaultSchedulesCount;
                    recording4.Settings.Add(recordingSetting);
                }
            }
        }

        private static void ConfigureRecordingNightWeekendSetting(ObjectBroker broker, VcsRecordingSetDataObject recording3, RecordingQualityProxyDataObject defaultAlarmQuality, ChipSet[] chipSets)
        {
            Logger.DebugFormat("entry");
            recording3.IsDefault = false;
            foreach (RecordingScheduleDataObject schedule in broker[typeof(RecordingScheduleDataObject)])
            {
                foreach (var chipSet in chipSets)
                {
                    VcsRecordingPlanDataObject recordingSetting = new VcsRecordingPlanDataObject(chipSet, schedule);
                    switch (chipSet)
                    {
                        case ChipSet.TexasInstruments:
                            recordingSetting.AlarmRecordingQualityProxy = defaultAlarmQuality;
                            break;
                    }
                    // This uses the same OrderBy 0 rule as the alarm night/weekend set, but with
                    // continuous mode and alarm recording off.
                    recordingSetting.Recording = schedule.OrderBy == 0 ? RecordingEnum.Off : RecordingEnum.On;
                    recordingSetting.RecordingMode = RecordingModeEnum.Continuous;
                    recordingSetting.RecordingStream = RecordingStreamEnum.Stream1;
                    recordingSetting.AlarmRecording = RecordingEnum.Off;
                    recordingSetting.AlarmRecordingStream = GetAlarmRecordingStream(chipSet);
                    recordingSetting.AlarmPrealarmTime = DefaultSchedulesCount;
                    recordingSetting.AlarmPostalarmTime = DefaultSchedulesCount;
                    recording3.Settings.Add(recordingSetting);
                }
            }
        }

        private static void ConfigureRecordingSetting(ObjectBroker broker, VcsRecordingSetDataObject recording2, RecordingQualityProxyDataObject defaultAlarmQuality, ChipSet[] chipSets)
        {
            Logger.DebugFormat("entry");
            foreach (RecordingScheduleDataObject schedule in broker[typeof(RecordingScheduleDataObject)])
            {
                foreach (var chipSet in chipSets)
                {
                    VcsRecordingPlanDataObject recordingSetting = new VcsRecordingPlanDataObject(chipSet, schedule);
                    switch (chipSet)
                    {
                        case ChipSet.TexasInstruments:
                            recordingSetting.AlarmRecordingQualityProxy = defaultAlarmQuality;
                            break;
                    }
                    recordingSetting.Recording = RecordingEnum.On;
                    recordingSetting.RecordingMode = RecordingModeEnum.Continuous;
                    recordingSetting.RecordingStream = RecordingStreamEnum.Stream1;
                    recordingSetting.AlarmRecording = RecordingEnum.Off;
                    recordingSetting.AlarmRecordingStream = GetAlarmRecordingStream(chipSet);
                    recordingSetting.AlarmPrealarmTime = DefaultSchedulesCount;
                    recordingSetting.AlarmPostalarmTime = DefaultSchedulesCount;
                    recording2.Settings.Add(recordingSetting);
                }
            }
        }

        private static void ConfigureNoRecordingSetting(ObjectBroker broker, VcsRecordingSetDataObject recording1, RecordingQualityProxyDataObject defaultAlarmQuality, ChipSet[] chipSets)
        {
            Logger.DebugFormat("entry");
            //default is "initial setting for new devices" and should have "none"/"default" quality
            recording1.IsDefault = false;
            foreach (RecordingScheduleDataObject schedule in broker[typeof(RecordingScheduleDataObject)])
            {
                foreach (var chipSet in chipSets)
                {
                    VcsRecordingPlanDataObject recordingSetting = new VcsRecordingPlanDataObject(chipSet, schedule);
                    switch (chipSet)
                    {
                        case ChipSet.TexasInstruments:
                            recordingSetting.AlarmRecordingQualityProxy = defaultAlarmQuality;
                            break;
                    }

                    recordingSetting.Recording = RecordingEnum.Off;
                    recordingSetting.RecordingStream = RecordingStreamEnum.Stream1;
                    // Mode None together with Recording Off marks the plan as not recording.
                    // Stream and alarm fields are still filled so every plan carries complete
                    // values.
                    recordingSetting.RecordingMode = RecordingModeEnum.None;
                    recordingSetting.AlarmRecording = RecordingEnum.Off;
                    recordingSetting.AlarmRecordingStream = GetAlarmRecordingStream(chipSet);
                    recordingSetting.AlarmPrealarmTime = DefaultSchedulesCount;
                    recordingSetting.AlarmPostalarmTime = DefaultSchedulesCount;
                    recording1.Settings.Add(recordingSetting);
                }
            }
        }

        /// <summary>
        /// All four named families map to Stream1. Any other ChipSet value gets Off, which disables
        /// the alarm stream for chipsets not listed here.
        /// </summary>
        private static RecordingStreamEnum GetAlarmRecordingStream(ChipSet deviceFamily)
        {
            switch (deviceFamily)
            {
                case ChipSet.TexasInstruments:
                case ChipSet.Vsg:
                    return RecordingStreamEnum.Stream1;
                case ChipSet.Ambarella:
                case ChipSet.AmbarellaHD:
                    return RecordingStreamEnum.Stream1;
                default:
                    return RecordingStreamEnum.Off;
            }
        }

        public static RecordingQualityDataObject GetDefaultQuality(ObjectBroker broker)
        {
            // Returns the first quality with IsDefault set. If several have it, which one comes
            // first depends on the broker order.
            return (RecordingQualityDataObject)broker[typeof(RecordingQualityDataObject)].Filter("IsDefault", true).GetFirst();
        }

        public static RecordingQualityDataObject GetQuality(ObjectBroker broker, DefaultRecordingQuality quality)
        {

            // This searches only the predefined quality type by InternalName. InternalName is the
            // enum name, as set in CreateDefaultUseRecordingQuality.
            return (RecordingQualityDataObject)broker[typeof(RecordingQualityPredefinedDataObject)].Filter("InternalName", quality.ToString()).GetFirst();
        }

        /// <summary>
        /// Returns the proxy marked as stream one default, or the general default when none is
        /// marked.
        /// </summary>
        public static RecordingQualityProxyDataObject GetDefaultQualityGroupStream1(ObjectBroker broker)
        {
            // GetFirst returning null is handled below, so a missing stream one default is not an
            // error.
            RecordingQualityProxyDataObject result = (RecordingQualityProxyDataObject)broker[typeof(RecordingQualityProxyDataObject)].Filter("IsDefaultStream1", true).GetFirst();
            // Falls back to the general IsDefault flag. The result can still be null if no proxy
            // carries either flag.
            if (result == null) //fallback if no quality has this attribute (can happen if same quality profile exists twice -> part of VIP-XD6 3.1 upgrade)
            {
                result = (RecordingQualityProxyDataObject)broker[typeof(RecordingQualityProxyDataObject)].Filter("IsDefault", true).GetFirst();
            }
            return result;
        }

        /// <summary>
        /// Returns the proxy marked as stream two default, or the general default when none is
        /// marked.
        /// </summary>
        public static RecordingQualityProxyDataObject GetDefaultQualityGroupStream2(ObjectBroker broker)
        {
            // Same lookup as stream one, but on the IsDefaultStream2 flag.
            RecordingQualityProxyDataObject result = (RecordingQualityProxyDataObject)broker[typeof(RecordingQualityProxyDataObject)].Filter("IsDefaultStream2", true).GetFirst();
            if (result == null) //fallback if no quality has this attribute (can happen if same quality profile exists twice -> part of VIP-XD6 3.1 upgrade)
            {
                result = (RecordingQualityProxyDataObject)broker[typeof(RecordingQualityProxyDataObject)].Filter("IsDefault", true).GetFirst();
            }
            return result;
        }

    }
}

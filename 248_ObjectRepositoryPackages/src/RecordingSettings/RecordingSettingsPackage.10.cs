using System;
using System.Diagnostics.CodeAnalysis;

using Ixdalin.Cctv.DeviceApi.Enums;
using Ixdalin.Vms.Shared.Infrastructure.ServiceAgents.MetadataServices.DeviceCatalog.Contracts;

using Microsoft.Practices.ObjectBuilder2;

using ObjectRepository.Packages.DeviceAbilities;
using ObjectRepository.Packages.MonitorLayout;
using ObjectRepository.Packages.RecordingSettings.Schema;
using ObjectRepository.Packages.VideoInputs;
using ObjectRepository.TypeSystem;
using ObjectRepository.Utility;
using ObjectRepository.Utility.Enums;
using ObjectRepository.Utility.Helper;
using ObjectRepository.Utility.Helper.VideoEncoding;
using ObjectRepository.Utility.Interfaces;

using String = System.String;

namespace ObjectRepository.Packages.RecordingSettings
{
    public partial class RecordingSettingsPackage : IDataPackage
    {
        #region Add Recording Quality Groups

        /// <summary>
        /// Adds the image-optimized level-4 profile for every encoder platform, using the call form
        /// that takes no trailing flag or count. AddImageOptimizedGroupsIps4 carries the same
        /// platforms, resolutions and four numbers for each row, so a change to one row has to be
        /// repeated there.
        /// </summary>
        private static void AddImageOptimizedGroupsIps4V37(IObjectBroker broker)
        {
            // The trailing 4 matches the "4" in both the resource name and the
            // DefaultRecordingQuality member. Keep the three in step when adding a level.
            var imageOptimized4 = new ProfileParam(Res.Quality_ImageOptimized_4, DefaultRecordingQuality.ImageOptimized4.ToString(), 4);

            // The numbers come in two pairs. For SD platforms like this one, both pairs are
            // identical (1492/2388 twice). HD and megapixel rows below use a smaller second pair.
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Sd640X480, imageOptimized4, VcsCIFResolution.Vga, 1492, 2388, 1492, 2388);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Sd4CifDome, imageOptimized4, VcsCIFResolution.CIF4, 2646, 3969, 2646, 3969);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd720P30, imageOptimized4, VcsCIFResolution.Sd432p, 3583, 5375, 1612, 2628);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd720P60, imageOptimized4, VcsCIFResolution.Sd432p, 4961, 7937, 2183, 3307);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd1080P30, imageOptimized4, VcsCIFResolution.Sd432p, 4778, 7166, 1612, 2628);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd1080P30Dome, imageOptimized4, VcsCIFResolution.Sd432p, 4777, 7166, 1971, 2986);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4MpP12, imageOptimized4, VcsCIFResolution.Vga, 3978, 5304, 884, 1768);
            // This is the only platform whose lower and upper numbers are equal within each pair
            // (1194/1194, 418/418). That leaves no range between them at this level.
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp5Sd4Cif, imageOptimized4, VcsCIFResolution.CIF4, 1194, 1194, 418, 418);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6UltraHd, imageOptimized4, VcsCIFResolution.Sd432p, 15750, 18000, 1519, 2475);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Hd1080P30, imageOptimized4, VcsCIFResolution.Sd432p, 4500, 6750, 1519, 2475);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Mp12Ration4To3, imageOptimized4, VcsCIFResolution.Vga, 15750, 18000, 3375, 5063);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Mp5Ratio16To9, imageOptimized4, VcsCIFResolution.Sd432p, 6750, 8438, 4500, 6750);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Mp5Ratio4To3, imageOptimized4, VcsCIFResolution.Vga, 7425, 9281, 3375, 5063);
            // The Other and OtherHd rows act as catch-all platforms. Other keeps identical pairs
            // like the SD rows, while OtherHd scales its second pair down like the HD rows.
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Other, imageOptimized4, VcsCIFResolution.CIF4, 563, 1125, 563, 1125);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.OtherHd, imageOptimized4, VcsCIFResolution.CIF4, 2813, 5625, 1125, 2250);
        }

        /// <summary>
        /// This is the same table as AddImageOptimizedGroupsIps4V37, with two extra arguments: the
        /// flag is always true, and the count is either DefaultSchedulesCount or 30. The four
        /// numbers per platform must stay identical between the two methods.
        /// </summary>
        internal static void AddImageOptimizedGroupsIps4(IObjectBroker broker)
        {
            var imageOptimized4 = new ProfileParam(Res.Quality_ImageOptimized_4, DefaultRecordingQuality.ImageOptimized4.ToString(), 4);

            // SD platforms, plus Cpp5Sd4Cif and Other, pass DefaultSchedulesCount. Every HD,
            // megapixel and OtherHd row passes a literal 30 instead.
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Sd640X480, imageOptimized4, VcsCIFResolution.Vga, 1492, 2388, 1492, 2388, true, DefaultSchedulesCount);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Sd4CifDome, imageOptimized4, VcsCIFResolution.CIF4, 2646, 3969, 2646, 3969, true, DefaultSchedulesCount);
            // From here on, HD rows pass 30 rather than DefaultSchedulesCount. A new HD platform
            // should follow this split so it matches its neighbours.
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd720P30, imageOptimized4, VcsCIFResolution.Sd432p, 3583, 5375, 1612, 2628, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd720P60, imageOptimized4, VcsCIFResolution.Sd432p, 4961, 7937, 2183, 3307, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd1080P30, imageOptimized4, VcsCIFResolution.Sd432p, 4778, 7166, 1612, 2628, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd1080P30Dome, imageOptimized4, VcsCIFResolution.Sd432p, 4777, 7166, 1971, 2986, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4MpP12, imageOptimized4, VcsCIFResolution.Vga, 3978, 5304, 884, 1768, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp5Sd4Cif, imageOptimized4, VcsCIFResolution.CIF4, 1194, 1194, 418, 418, true, DefaultSchedulesCount);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6UltraHd, imageOptimized4, VcsCIFResolution.Sd432p, 15750, 18000, 1519, 2475, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Hd1080P30, imageOptimized4, VcsCIFResolution.Sd432p, 4500, 6750, 1519, 2475, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Mp12Ration4To3, imageOptimized4, VcsCIFResolution.Vga, 15750, 18000, 3375, 5063, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Mp5Ratio16To9, imageOptimized4, VcsCIFResolution.Sd432p, 6750, 8438, 4500, 6750, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Mp5Ratio4To3, imageOptimized4, VcsCIFResolution.Vga, 7425, 9281, 3375, 5063, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Other, imageOptimized4, VcsCIFResolution.CIF4, 563, 1125, 563, 1125, true, DefaultSchedulesCount);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.OtherHd, imageOptimized4, VcsCIFResolution.CIF4, 2813, 5625, 1125, 2250, true, 30);
        }

        /// <summary>
        /// Image-optimized level 8 uses the same platforms and resolutions as level 4. Its numbers
        /// are about three quarters of the level-4 ones. For example, Cpp4Sd640X480 gives 1492 ×
        /// 0.75 = 1119 and 2388 × 0.75 = 1791.
        /// </summary>
        private static void AddImageOptimizedGroupsIps8V37(IObjectBroker broker)
        {
            // The trailing 8 must agree with ImageOptimized8 and the level-8 resource text.
            var imageOptimized8 = new ProfileParam(Res.Quality_ImageOptimized_8, DefaultRecordingQuality.ImageOptimized8.ToString(), 8);

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Sd640X480, imageOptimized8, VcsCIFResolution.Vga, 1119, 1791, 1119, 1791);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Sd4CifDome, imageOptimized8, VcsCIFResolution.CIF4, 1985, 2977, 1985, 2977);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd720P30, imageOptimized8, VcsCIFResolution.Sd432p, 2687, 4031, 1209, 1971);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd720P60, imageOptimized8, VcsCIFResolution.Sd432p, 3721, 5953, 1637, 2480);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd1080P30, imageOptimized8, VcsCIFResolution.Sd432p, 3583, 5375, 1209, 1971);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd1080P30Dome, imageOptimized8, VcsCIFResolution.Sd432p, 3583, 5375, 1478, 2239);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4MpP12, imageOptimized8, VcsCIFResolution.Vga, 2984, 3978, 663, 1326);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp5Sd4Cif, imageOptimized8, VcsCIFResolution.CIF4, 896, 896, 314, 314);
            // 18000 × 0.75 = 13500 and 15750 × 0.75 = 11812.5, which is rounded up to 11813.
            // Recompute the other numbers the same way if the level-4 row changes.
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6UltraHd, imageOptimized8, VcsCIFResolution.Sd432p, 11813, 13500, 1139, 1856);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Hd1080P30, imageOptimized8, VcsCIFResolution.Sd432p, 3375, 5063, 1139, 1856);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Mp12Ration4To3, imageOptimized8, VcsCIFResolution.Vga, 11813, 13500, 2531, 3797);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Mp5Ratio16To9, imageOptimized8, VcsCIFResolution.Sd432p, 5063, 6328, 3375, 5063);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Mp5Ratio4To3, imageOptimized8, VcsCIFResolution.Vga, 5569, 6961, 2531, 3797);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Other, imageOptimized8, VcsCIFResolution.CIF4, 422, 844, 422, 844);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.OtherHd, imageOptimized8, VcsCIFResolution.CIF4, 2109, 4219, 844, 1688);
        }

        /// <summary>
        /// This mirrors AddImageOptimizedGroupsIps8V37 row for row, adding the true flag and the
        /// per-platform count. Changes to the numbers belong in both methods.
        /// </summary>
        internal static void AddImageOptimizedGroupsIps8(IObjectBroker broker)
        {
            var imageOptimized8 = new ProfileParam(Res.Quality_ImageOptimized_8, DefaultRecordingQuality.ImageOptimized8.ToString(), 8);

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Sd640X480, imageOptimized8, VcsCIFResolution.Vga, 1119, 1791, 1119, 1791, true, DefaultSchedulesCount);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Sd4CifDome, imageOptimized8, VcsCIFResolution.CIF4, 1985, 2977, 1985, 2977, true, DefaultSchedulesCount);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd720P30, imageOptimized8, VcsCIFResolution.Sd432p, 2687, 4031, 1209, 1971, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd720P60, imageOptimized8, VcsCIFResolution.Sd432p, 3721, 5953, 1637, 2480, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd1080P30, imageOptimized8, VcsCIFResolution.Sd432p, 3583, 5375, 1209, 1971, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd1080P30Dome, imageOptimized8, VcsCIFResolution.Sd432p, 3583, 5375, 1478, 2239, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4MpP12, imageOptimized8, VcsCIFResolution.Vga, 2984, 3978, 663, 1326, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp5Sd4Cif, imageOptimized8, VcsCIFResolution.CIF4, 896, 896, 314, 314, true, DefaultSchedulesCount);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6UltraHd, imageOptimized8, VcsCIFResolution.Sd432p, 11813, 13500, 1139, 1856, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Hd1080P30, imageOptimized8, VcsCIFResolution.Sd432p, 3375, 5063, 1139, 1856, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Mp12Ration4To3, imageOptimized8, VcsCIFResolution.Vga, 11813, 13500, 2531, 3797, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Mp5Ratio16To9, imageOptimized8, VcsCIFResolution.Sd432p, 5063, 6328, 3375, 5063, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Mp5Ratio4To3, imageOptimized8, VcsCIFResolution.Vga, 5569, 6961, 2531, 3797, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Other, imageOptimized8, VcsCIFResolution.CIF4, 422, 844, 422, 844, true, DefaultSchedulesCount);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.OtherHd, imageOptimized8, VcsCIFResolution.CIF4, 2109, 4219, 844, 1688, true, 30);
        }

        /// <summary>
        /// Balanced level 2 mostly sets the upper number of each pair to about twice the lower one.
        /// For example, Cpp4Sd640X480 gives 797 × 2 ≈ 1593 and Cpp6UltraHd gives 9000 × 2 = 18000.
        /// Image-optimized rows use a narrower ratio near 1.5.
        /// </summary>
        private static void AddBalancedGroupsIps2V37(IObjectBroker broker)
        {
            // The trailing 2 matches Balanced2 and the level-2 resource text.
            var balanced2 = new ProfileParam(Res.Quality_Balanced_2, DefaultRecordingQuality.Balanced2.ToString(), 2);

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Sd640X480, balanced2, VcsCIFResolution.Vga, 797, 1593, 797, 1593);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Sd4CifDome, balanced2, VcsCIFResolution.CIF4, 1330, 2659, 1330, 2659);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd720P30, balanced2, VcsCIFResolution.Sd432p, 1990, 3979, 875, 1751);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd720P60, balanced2, VcsCIFResolution.Sd432p, 2492, 4984, 1080, 2160);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd1080P30, balanced2, VcsCIFResolution.Sd432p, 2787, 5574, 876, 1752);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd1080P30Dome, balanced2, VcsCIFResolution.Sd432p, 3186, 5575, 1035, 2071);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4MpP12, balanced2, VcsCIFResolution.Vga, 3606, 7213, 1082, 2164);
            // As in image-optimized, Cpp5Sd4Cif keeps the lower and upper numbers equal within
            // each pair.
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp5Sd4Cif, balanced2, VcsCIFResolution.CIF4, 1434, 1434, 398, 398);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6UltraHd, balanced2, VcsCIFResolution.Sd432p, 9000, 18000, 825,1650);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Hd1080P30, balanced2, VcsCIFResolution.Sd432p, 2625, 5250, 825,1650);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Mp12Ration4To3, balanced2, VcsCIFResolution.Vga, 9000, 18000, 1875,3750);
            // Unlike the other rows, this platform's first pair (563/750) is smaller than its
            // second pair (2625/5250). The same layout repeats at balanced levels 4 and 8 in both
            // method variants.
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Mp5Ratio16To9, balanced2, VcsCIFResolution.Sd432p, 563, 750, 2625, 5250);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Mp5Ratio4To3, balanced2, VcsCIFResolution.Vga, 6188, 8250,1875, 3750);
            // Only the Other platform uses CIF2 in the balanced groups. The image-optimized groups
            // give it CIF4.
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Other, balanced2, VcsCIFResolution.CIF2, 525, 1050, 525, 1050);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.OtherHd, balanced2, VcsCIFResolution.CIF4, 2625, 5250, 1125, 2250);
        }

        /// <summary>
        /// This is the same table as AddBalancedGroupsIps2V37 plus the true flag and the schedule
        /// count. The row order and the values are meant to match exactly.
        /// </summary>
        internal static void AddBalancedGroupsIps2(IObjectBroker broker)
        {
            var balanced2 = new ProfileParam(Res.Quality_Balanced_2, DefaultRecordingQuality.Balanced2.ToString(), 2);

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Sd640X480, balanced2, VcsCIFResolution.Vga, 797, 1593, 797, 1593, true, DefaultSchedulesCount);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Sd4CifDome, balanced2, VcsCIFResolution.CIF4, 1330, 2659, 1330, 2659, true, DefaultSchedulesCount);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd720P30, balanced2, VcsCIFResolution.Sd432p, 1990, 3979, 875, 1751, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd720P60, balanced2, VcsCIFResolution.Sd432p, 2492, 4984, 1080, 2160, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd1080P30, balanced2, VcsCIFResolution.Sd432p, 2787, 5574, 876, 1752, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd1080P30Dome, balanced2, VcsCIFResolution.Sd432p, 3186, 5575, 1035, 2071, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4MpP12, balanced2, VcsCIFResolution.Vga, 3606, 7213, 1082, 2164, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp5Sd4Cif, balanced2, VcsCIFResolution.CIF4, 1434, 1434, 398, 398, true, DefaultSchedulesCount);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6UltraHd, balanced2, VcsCIFResolution.Sd432p, 9000, 18000, 825, 1650, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Hd1080P30, balanced2, VcsCIFResolution.Sd432p, 2625, 5250, 825, 1650, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Mp12Ration4To3, balanced2, VcsCIFResolution.Vga, 9000, 18000, 1875, 3750, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Mp5Ratio16To9, balanced2, VcsCIFResolution.Sd432p, 563, 750, 2625, 5250, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Mp5Ratio4To3, balanced2, VcsCIFResolution.Vga, 6188, 8250, 1875, 3750, true, 30);
            // Other stays on DefaultSchedulesCount and CIF2 here, matching its V37 row.
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Other, balanced2, VcsCIFResolution.CIF2, 525, 1050, 525, 1050, true, DefaultSchedulesCount);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.OtherHd, balanced2, VcsCIFResolution.CIF4, 2625, 5250, 1125, 2250, true, 30);
        }

        /// <summary>
        /// Balanced level 4 is about three quarters of level 2. For example, Cpp4Sd640X480 gives
        /// 797 × 0.75 ≈ 598 and 1593 × 0.75 ≈ 1195. Each pair still keeps the roughly two-to-one
        /// spread.
        /// </summary>
        private static void AddBalancedGroupsIps4V37(IObjectBroker broker)
        {
            // The trailing 4 matches Balanced4 and its resource text.
            var balanced4 = new ProfileParam(Res.Quality_Balanced_4, DefaultRecordingQuality.Balanced4.ToString(), 4);

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Sd640X480, balanced4, VcsCIFResolution.Vga, 598, 1195, 598, 1195);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Sd4CifDome, balanced4, VcsCIFResolution.CIF4, 1058, 2115, 1058, 2115);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd720P30, balanced4, VcsCIFResolution.Sd432p, 1492, 2984, 657, 1313);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd720P60, balanced4, VcsCIFResolution.Sd432p, 1984, 3969, 860, 1720);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd1080P30, balanced4, VcsCIFResolution.Sd432p, 2090, 4180, 657, 1314);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd1080P30Dome, balanced4, VcsCIFResolution.Sd432p, 2389, 4181, 776, 1553);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4MpP12, balanced4, VcsCIFResolution.Vga, 2210, 4421, 663, 1326);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp5Sd4Cif, balanced4, VcsCIFResolution.CIF4, 1075, 1075, 299, 299);
            // 9000 × 0.75 = 6750 and 825 × 0.75 ≈ 619. This is the same scaling as the other rows.
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6UltraHd, balanced4, VcsCIFResolution.Sd432p, 6750, 13500, 619, 1238);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Hd1080P30, balanced4, VcsCIFResolution.Sd432p, 1969, 3938, 619, 1238);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Mp12Ration4To3, balanced4, VcsCIFResolution.Vga, 6750, 13500, 1406,2813);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Mp5Ratio16To9, balanced4, VcsCIFResolution.Sd432p, 422, 563, 1969, 3938);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Mp5Ratio4To3, balanced4, VcsCIFResolution.Vga, 4641, 6188, 1406, 2813);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Other, balanced4, VcsCIFResolution.CIF2, 394, 788, 394, 788);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.OtherHd, balanced4, VcsCIFResolution.CIF4, 1969, 3938, 844, 1688);
        }

        /// <summary>
        /// This mirrors AddBalancedGroupsIps4V37, adding the true flag and the count. Edit both
        /// methods together.
        /// </summary>
        internal static void AddBalancedGroupsIps4(IObjectBroker broker)
        {
            var balanced4 = new ProfileParam(Res.Quality_Balanced_4, DefaultRecordingQuality.Balanced4.ToString(), 4);

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Sd640X480, balanced4, VcsCIFResolution.Vga, 598, 1195, 598, 1195, true, DefaultSchedulesCount);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Sd4CifDome, balanced4, VcsCIFResolution.CIF4, 1058, 2115, 1058, 2115, true, DefaultSchedulesCount);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd720P30, balanced4, VcsCIFResolution.Sd432p, 1492, 2984, 657, 1313, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd720P60, balanced4, VcsCIFResolution.Sd432p, 1984, 3969, 860, 1720, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd1080P30, balanced4, VcsCIFResolution.Sd432p, 2090, 4180, 657, 1314, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd1080P30Dome, balanced4, VcsCIFResolution.Sd432p, 2389, 4181, 776, 1553, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4MpP12, balanced4, VcsCIFResolution.Vga, 2210, 4421, 663, 1326, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp5Sd4Cif, balanced4, VcsCIFResolution.CIF4, 1075, 1075, 299, 299, true, DefaultSchedulesCount);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6UltraHd, balanced4, VcsCIFResolution.Sd432p, 6750, 13500, 619, 1238, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Hd1080P30, balanced4, VcsCIFResolution.Sd432p, 1969, 3938, 619, 1238, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Mp12Ration4To3, balanced4, VcsCIFResolution.Vga, 6750, 13500, 1406, 2813, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Mp5Ratio16To9, balanced4, VcsCIFResolution.Sd432p, 422, 563, 1969, 3938, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Mp5Ratio4To3, balanced4, VcsCIFResolution.Vga, 4641, 6188, 1406, 2813, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Other, balanced4, VcsCIFResolution.CIF2, 394, 788, 394, 788, true, DefaultSchedulesCount);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.OtherHd, balanced4, VcsCIFResolution.CIF4, 1969, 3938, 844, 1688, true, 30);
        }

        /// <summary>
        /// Balanced level 8 is about three quarters of level 4. For example, Cpp4Sd640X480 gives
        /// 598 × 0.75 ≈ 448 and 1195 × 0.75 ≈ 896, and OtherHd gives 1969 × 0.75 ≈ 1477.
        /// </summary>
        private static void AddBalancedGroupsIps8V37(IObjectBroker broker)
        {
            // The trailing 8 matches Balanced8 and its resource text.
            var balanced8 = new ProfileParam(Res.Quality_Balanced_8, DefaultRecordingQuality.Balanced8.ToString(), 8);

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Sd640X480, balanced8, VcsCIFResolution.Vga, 448, 896, 448, 896);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Sd4CifDome, balanced8, VcsCIFResolution.CIF4, 793, 1586, 793, 1586);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd720P30, balanced8, VcsCIFResolution.Sd432p, 1119, 2238, 492, 985);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd720P60, balanced8, VcsCIFResolution.Sd432p, 1488, 2976, 645, 1290);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd1080P30, balanced8, VcsCIFResolution.Sd432p, 1568, 3135, 493, 985);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd1080P30Dome, balanced8, VcsCIFResolution.Sd432p, 1792, 3136, 582, 1165);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4MpP12, balanced8, VcsCIFResolution.Vga, 1658, 3316, 497, 995);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp5Sd4Cif, balanced8, VcsCIFResolution.CIF4, 806, 806, 224, 224);
            // 6750 × 0.75 ≈ 5063 and 13500 × 0.75 = 10125. The second pair goes from 619/1238 to
            // 464/928 by the same factor.
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6UltraHd, balanced8, VcsCIFResolution.Sd432p, 5063, 10125, 464, 928);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Hd1080P30, balanced8, VcsCIFResolution.Sd432p, 1477, 2953, 464, 928);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Mp12Ration4To3, balanced8, VcsCIFResolution.Vga, 5063, 10125, 1055,2109);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Mp5Ratio16To9, balanced8, VcsCIFResolution.Sd432p, 316, 422, 1477, 2953);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Mp5Ratio4To3, balanced8, VcsCIFResolution.Vga, 3480, 4641, 1055,2109);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Other, balanced8, VcsCIFResolution.CIF2, 295, 591, 295, 591);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.OtherHd, balanced8, VcsCIFResolution.CIF4, 1477, 2953, 633, 1266);
        }

        /// <summary>
        /// This mirrors AddBalancedGroupsIps8V37 with the extra flag and count. The per-platform
        /// numbers must match that method.
        /// </summary>
        internal static void AddBalancedGroupsIps8(IObjectBroker broker)
        {
            var balanced8 = new ProfileParam(Res.Quality_Balanced_8, DefaultRecordingQuality.Balanced8.ToString(), 8);

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Sd640X480, balanced8, VcsCIFResolution.Vga, 448, 896, 448, 896, true, DefaultSchedulesCount);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Sd4CifDome, balanced8, VcsCIFResolution.CIF4, 793, 1586, 793, 1586, true, DefaultSchedulesCount);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd720P30, balanced8, VcsCIFResolution.Sd432p, 1119, 2238, 492, 985, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd720P60, balanced8, VcsCIFResolution.Sd432p, 1488, 2976, 645, 1290, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd1080P30, balanced8, VcsCIFResolution.Sd432p, 1568, 3135, 493, 985, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd1080P30Dome, balanced8, VcsCIFResolution.Sd432p, 1792, 3136, 582, 1165, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4MpP12, balanced8, VcsCIFResolution.Vga, 1658, 3316, 497, 995, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp5Sd4Cif, balanced8, VcsCIFResolution.CIF4, 806, 806, 224, 224, true, DefaultSchedulesCount);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6UltraHd, balanced8, VcsCIFResolution.Sd432p, 5063, 10125, 464, 928, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Hd1080P30, balanced8, VcsCIFResolution.Sd432p, 1477, 2953, 464, 928, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Mp12Ration4To3, balanced8, VcsCIFResolution.Vga, 5063, 10125, 1055, 2109, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Mp5Ratio16To9, balanced8, VcsCIFResolution.Sd432p, 316, 422, 1477, 2953, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Mp5Ratio4To3, balanced8, VcsCIFResolution.Vga, 3480, 4641, 1055, 2109, true, 30);
            // Other keeps DefaultSchedulesCount and CIF2 at every balanced level, while OtherHd
            // keeps 30 and CIF4.
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Other, balanced8, VcsCIFResolution.CIF2, 295, 591, 295, 591, true, DefaultSchedulesCount);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.OtherHd, balanced8, VcsCIFResolution.CIF4, 1477, 2953, 633, 1266, true, 30);
        }

        #endregion
    }
}

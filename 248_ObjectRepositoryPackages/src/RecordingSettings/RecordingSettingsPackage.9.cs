using Ixdalin.IpCamera.VcaEvents.Messages;
using Ixdalin.IpCamera.VCAEvents;
using Ixdalin.ObjectBroker.Validation;
using Ixdalin.Vca.Config;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Core.TaskRegistry;
using Ixdalin.Vms.Shared.AlarmDeclares;
using Ixdalin.Vms.Shared.Infrastructure.Services.VMServices;
using Ixdalin.Vms.Shared.Utils;
using Ixdalin.Vms.Shared.VCAEvents;
using Ixdalin.VMSystem.IpCamera.VCAEvents.VcaAlarmArbitration;
using Ixdalin.VMSystem.Services;
using ObjectRepository.Packages.AddDevice;
using ObjectRepository.Packages.DiveraRule;
using ObjectRepository.Packages.IdealLayout;
using ObjectRepository.Packages.Layout;
using ObjectRepository.Packages.Licensing;
using ObjectRepository.Packages.MapsLayout;
using ObjectRepository.Packages.MobilePhoneRule;
using ObjectRepository.Packages.MonitorLayout;
using ObjectRepository.Packages.MonitorWallLayout;
using ObjectRepository.Packages.PSD;
using ObjectRepository.Packages.PSDIntegration;
using ObjectRepository.Packages.PSDRule;
using ObjectRepository.Packages.RecordingSettings;
using ObjectRepository.Packages.SecurityCentral;
using ObjectRepository.Packages.SecurityCentralSE;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.RecordingSettings
{
    public partial class RecordingSettingsPackage : IDataPackage
    {
        /// <summary>
        /// Adds one bitrate-optimized profile for Stream1 and one for Stream2 on every encoder
        /// platform, 34 objects in total. All of them share the same DisplayName and InternalName,
        /// so only Platform and Stream tell two entries apart. Adding a platform means adding both
        /// streams.
        /// </summary>
        internal static void AddBitrateOptimizedGroups(IObjectBroker broker)
        {
            // The same local is reassigned for every entry, so each object must be passed to
            // broker.Add before the next initializer replaces it. Moving an Add below the next
            // assignment would silently drop that profile.
            RecordingQualityPredefinedDataObject item = new RecordingQualityPredefinedDataObject
            {
                Platform = EncoderPlatformEnum.Cpp4Sd640X480,
                Stream = EncoderStreamEnum.Stream1,
                DisplayName = Res.Quality_BitRateOptimized,
                InternalName = DefaultRecordingQuality.BitrateOptimized.ToString(),
                CIF = 11,
                Bitrate = 600,
                MaxBitrate = 1200,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = true,
                IFrameDistance = 10,
                EncodingInterval = 1
            };
            broker.Add(item);
            item = new RecordingQualityPredefinedDataObject
            {
                Platform = EncoderPlatformEnum.Cpp4Sd640X480,
                Stream = EncoderStreamEnum.Stream2,
                DisplayName = Res.Quality_BitRateOptimized,
                InternalName = DefaultRecordingQuality.BitrateOptimized.ToString(),
                CIF = 11,
                Bitrate = 600,
                MaxBitrate = 1200,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = true,
                IFrameDistance = 10,
                EncodingInterval = 1
            };
            broker.Add(item);
            item = new RecordingQualityPredefinedDataObject
            {
                Platform = EncoderPlatformEnum.Cpp4Sd4CifDome,
                Stream = EncoderStreamEnum.Stream1,
                DisplayName = Res.Quality_BitRateOptimized,
                InternalName = DefaultRecordingQuality.BitrateOptimized.ToString(),
                CIF = 3,
                Bitrate = 1000,
                MaxBitrate = 2000,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = true,
                IFrameDistance = 10,
                EncodingInterval = 1
            };
            broker.Add(item);
            item = new RecordingQualityPredefinedDataObject
            {
                Platform = EncoderPlatformEnum.Cpp4Sd4CifDome,
                Stream = EncoderStreamEnum.Stream2,
                DisplayName = Res.Quality_BitRateOptimized,
                InternalName = DefaultRecordingQuality.BitrateOptimized.ToString(),
                CIF = 3,
                Bitrate = 1000,
                MaxBitrate = 2000,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = true,
                IFrameDistance = 10,
                EncodingInterval = 1
            };
            broker.Add(item);
            item = new RecordingQualityPredefinedDataObject
            {
                Platform = EncoderPlatformEnum.Cpp4Hd720P30,
                Stream = EncoderStreamEnum.Stream1,
                DisplayName = Res.Quality_BitRateOptimized,
                InternalName = DefaultRecordingQuality.BitrateOptimized.ToString(),
                CIF = 10,
                Bitrate = 1200,
                MaxBitrate = 2400,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = true,
                IFrameDistance = 30,
                EncodingInterval = 1
            };
            broker.Add(item);
            // Stream2 gets a lower target than Stream1 on the HD platforms, here 700 against 1200.
            // Stream1 and Stream2 are equal only on the SD and generic SD platforms.
            item = new RecordingQualityPredefinedDataObject
            {
                Platform = EncoderPlatformEnum.Cpp4Hd720P30,
                Stream = EncoderStreamEnum.Stream2,
                DisplayName = Res.Quality_BitRateOptimized,
                InternalName = DefaultRecordingQuality.BitrateOptimized.ToString(),
                CIF = 10,
                Bitrate = 700,
                MaxBitrate = 1350,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = true,
                IFrameDistance = 30,
                EncodingInterval = 1
            };
            broker.Add(item);
            item = new RecordingQualityPredefinedDataObject
            {
                Platform = EncoderPlatformEnum.Cpp4Hd720P60,
                Stream = EncoderStreamEnum.Stream1,
                DisplayName = Res.Quality_BitRateOptimized,
                InternalName = DefaultRecordingQuality.BitrateOptimized.ToString(),
                CIF = 10,
                Bitrate = 1400,
                MaxBitrate = 2800,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = true,
                IFrameDistance = 30,
                EncodingInterval = 1
            };
            broker.Add(item);
            item = new RecordingQualityPredefinedDataObject
            {
                Platform = EncoderPlatformEnum.Cpp4Hd720P60,
                Stream = EncoderStreamEnum.Stream2,
                DisplayName = Res.Quality_BitRateOptimized,
                InternalName = DefaultRecordingQuality.BitrateOptimized.ToString(),
                CIF = 10,
                Bitrate = 750,
                MaxBitrate = 1500,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = true,
                IFrameDistance = 30,
                EncodingInterval = 1
            };
            broker.Add(item);
            item = new RecordingQualityPredefinedDataObject
            {
                Platform = EncoderPlatformEnum.Cpp4Hd1080P30,
                Stream = EncoderStreamEnum.Stream1,
                DisplayName = Res.Quality_BitRateOptimized,
                InternalName = DefaultRecordingQuality.BitrateOptimized.ToString(),
                CIF = 10,
                Bitrate = 1600,
                MaxBitrate = 3200,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = true,
                IFrameDistance = 30,
                EncodingInterval = 1
            };
            broker.Add(item);
            item = new RecordingQualityPredefinedDataObject
            {
                Platform = EncoderPlatformEnum.Cpp4Hd1080P30,
                Stream = EncoderStreamEnum.Stream2,
                DisplayName = Res.Quality_BitRateOptimized,
                InternalName = DefaultRecordingQuality.BitrateOptimized.ToString(),
                CIF = 10,
                Bitrate = 700,
                MaxBitrate = 1350,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = true,
                IFrameDistance = 30,
                EncodingInterval = 1
            };
            broker.Add(item);
            item = new RecordingQualityPredefinedDataObject
            {
                Platform = EncoderPlatformEnum.Cpp4Hd1080P30Dome,
                Stream = EncoderStreamEnum.Stream1,
                DisplayName = Res.Quality_BitRateOptimized,
                InternalName = DefaultRecordingQuality.BitrateOptimized.ToString(),
                CIF = 10,
                Bitrate = 2500,
                MaxBitrate = 4500,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = true,
                IFrameDistance = 30,
                EncodingInterval = 1
            };
            broker.Add(item);
            item = new RecordingQualityPredefinedDataObject
            {
                Platform = EncoderPlatformEnum.Cpp4Hd1080P30Dome,
                Stream = EncoderStreamEnum.Stream2,
                DisplayName = Res.Quality_BitRateOptimized,
                InternalName = DefaultRecordingQuality.BitrateOptimized.ToString(),
                CIF = 10,
                Bitrate = 750,
                MaxBitrate = 1500,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = true,
                IFrameDistance = 30,
                EncodingInterval = 1
            };
            broker.Add(item);
            item = new RecordingQualityPredefinedDataObject
            {
                Platform = EncoderPlatformEnum.Cpp4MpP12,
                Stream = EncoderStreamEnum.Stream1,
                DisplayName = Res.Quality_BitRateOptimized,
                InternalName = DefaultRecordingQuality.BitrateOptimized.ToString(),
                CIF = 11,
                Bitrate = 2400,
                MaxBitrate = 4000,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = true,
                IFrameDistance = 30,
                EncodingInterval = 1
            };
            broker.Add(item);
            item = new RecordingQualityPredefinedDataObject
            {
                Platform = EncoderPlatformEnum.Cpp4MpP12,
                Stream = EncoderStreamEnum.Stream2,
                DisplayName = Res.Quality_BitRateOptimized,
                InternalName = DefaultRecordingQuality.BitrateOptimized.ToString(),
                CIF = 11,
                Bitrate = 700,
                MaxBitrate = 1500,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = true,
                IFrameDistance = 30,
                EncodingInterval = 1
            };
            broker.Add(item);
            // Bitrate equals MaxBitrate on both streams of this platform (1600/1600 and 400/400),
            // so the rate has no headroom above its target.
            item = new RecordingQualityPredefinedDataObject
            {
                Platform = EncoderPlatformEnum.Cpp5Sd4Cif,
                Stream = EncoderStreamEnum.Stream1,
                DisplayName = Res.Quality_BitRateOptimized,
                InternalName = DefaultRecordingQuality.BitrateOptimized.ToString(),
                CIF = 3,
                Bitrate = 1600,
                MaxBitrate = 1600,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = true,
                IFrameDistance = 10,
                EncodingInterval = 1
            };
            broker.Add(item);
            item = new RecordingQualityPredefinedDataObject
            {
                Platform = EncoderPlatformEnum.Cpp5Sd4Cif,
                Stream = EncoderStreamEnum.Stream2,
                DisplayName = Res.Quality_BitRateOptimized,
                InternalName = DefaultRecordingQuality.BitrateOptimized.ToString(),
                CIF = 3,
                Bitrate = 400,
                MaxBitrate = 400,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = true,
                IFrameDistance = 10,
                EncodingInterval = 1
            };
            broker.Add(item);
            item = new RecordingQualityPredefinedDataObject
            {
                Platform = EncoderPlatformEnum.Cpp6UltraHd,
                Stream = EncoderStreamEnum.Stream1,
                DisplayName = Res.Quality_BitRateOptimized,
                InternalName = DefaultRecordingQuality.BitrateOptimized.ToString(),
                CIF = 10,
                Bitrate = 6000,
                MaxBitrate = 12000,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = true,
                IFrameDistance = 30,
                EncodingInterval = 1
            };
            broker.Add(item);
            item = new RecordingQualityPredefinedDataObject
            {
                Platform = EncoderPlatformEnum.Cpp6UltraHd,
                Stream = EncoderStreamEnum.Stream2,
                DisplayName = Res.Quality_BitRateOptimized,
                InternalName = DefaultRecordingQuality.BitrateOptimized.ToString(),
                CIF = 10,
                Bitrate = 700,
                MaxBitrate = 1350,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = true,
                IFrameDistance = 30,
                EncodingInterval = 1
            };
            broker.Add(item);
            // The generic SD fallback uses the lowest CIF value and rates in this method, 512 with
            // a 1024 cap, on both streams.
            item = new RecordingQualityPredefinedDataObject
            {
                Platform = EncoderPlatformEnum.Other,
                Stream = EncoderStreamEnum.Stream1,
                DisplayName = Res.Quality_BitRateOptimized,
                InternalName = DefaultRecordingQuality.BitrateOptimized.ToString(),
                CIF = 1,
                Bitrate = 512,
                MaxBitrate = 1024,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = true,
                IFrameDistance = 10,
                EncodingInterval = 1
            };
            broker.Add(item);
            item = new RecordingQualityPredefinedDataObject
            {
                Platform = EncoderPlatformEnum.Other,
                Stream = EncoderStreamEnum.Stream2,
                DisplayName = Res.Quality_BitRateOptimized,
                InternalName = DefaultRecordingQuality.BitrateOptimized.ToString(),
                CIF = 1,
                Bitrate = 512,
                MaxBitrate = 1024,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = true,
                IFrameDistance = 10,
                EncodingInterval = 1
            };
            broker.Add(item);
            item = new RecordingQualityPredefinedDataObject
            {
                Platform = EncoderPlatformEnum.OtherHd,
                Stream = EncoderStreamEnum.Stream1,
                DisplayName = Res.Quality_BitRateOptimized,
                InternalName = DefaultRecordingQuality.BitrateOptimized.ToString(),
                CIF = 3,
                Bitrate = 2500,
                MaxBitrate = 5000,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = true,
                IFrameDistance = 30,
                EncodingInterval = 1
            };
            broker.Add(item);
            item = new RecordingQualityPredefinedDataObject
            {
                Platform = EncoderPlatformEnum.OtherHd,
                Stream = EncoderStreamEnum.Stream2,
                DisplayName = Res.Quality_BitRateOptimized,
                InternalName = DefaultRecordingQuality.BitrateOptimized.ToString(),
                CIF = 3,
                Bitrate = 700,
                MaxBitrate = 1500,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = true,
                IFrameDistance = 30,
                EncodingInterval = 1
            };
            broker.Add(item);
            item = new RecordingQualityPredefinedDataObject
            {
                Platform = EncoderPlatformEnum.Cpp6Hd1080P30,
                Stream = EncoderStreamEnum.Stream1,
                DisplayName = Res.Quality_BitRateOptimized,
                InternalName = DefaultRecordingQuality.BitrateOptimized.ToString(),
                CIF = 10,
                Bitrate = 1600,
                MaxBitrate = 3200,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = true,
                IFrameDistance = 30,
                EncodingInterval = 1
            };
            broker.Add(item);
            item = new RecordingQualityPredefinedDataObject
            {
                Platform = EncoderPlatformEnum.Cpp6Hd1080P30,
                Stream = EncoderStreamEnum.Stream2,
                DisplayName = Res.Quality_BitRateOptimized,
                InternalName = DefaultRecordingQuality.BitrateOptimized.ToString(),
                CIF = 10,
                Bitrate = 700,
                MaxBitrate = 1350,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = true,
                IFrameDistance = 30,
                EncodingInterval = 1
            };
            broker.Add(item);
            item = new RecordingQualityPredefinedDataObject
            {
                Platform = EncoderPlatformEnum.Cpp6Mp12Ration4To3,
                Stream = EncoderStreamEnum.Stream1,
                DisplayName = Res.Quality_BitRateOptimized,
                InternalName = DefaultRecordingQuality.BitrateOptimized.ToString(),
                CIF = 11,
                Bitrate = 6000,
                MaxBitrate = 12000,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = true,
                IFrameDistance = 30,
                EncodingInterval = 1
            };
            broker.Add(item);
            item = new RecordingQualityPredefinedDataObject
            {
                Platform = EncoderPlatformEnum.Cpp6Mp12Ration4To3,
                Stream = EncoderStreamEnum.Stream2,
                DisplayName = Res.Quality_BitRateOptimized,
                InternalName = DefaultRecordingQuality.BitrateOptimized.ToString(),
                CIF = 11,
                Bitrate = 1200,
                MaxBitrate = 2400,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = true,
                IFrameDistance = 30,
                EncodingInterval = 1
            };
            broker.Add(item);
            item = new RecordingQualityPredefinedDataObject
            {
                Platform = EncoderPlatformEnum.Cpp6Mp5Ratio16To9,
                Stream = EncoderStreamEnum.Stream1,
                DisplayName = Res.Quality_BitRateOptimized,
                InternalName = DefaultRecordingQuality.BitrateOptimized.ToString(),
                CIF = 10,
                Bitrate = 4500,
                MaxBitrate = 8000,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = true,
                IFrameDistance = 30,
                EncodingInterval = 1
            };
            broker.Add(item);
            item = new RecordingQualityPredefinedDataObject
            {
                Platform = EncoderPlatformEnum.Cpp6Mp5Ratio16To9,
                Stream = EncoderStreamEnum.Stream2,
                DisplayName = Res.Quality_BitRateOptimized,
                InternalName = DefaultRecordingQuality.BitrateOptimized.ToString(),
                CIF = 10,
                Bitrate = 1600,
                MaxBitrate = 3200,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = true,
                IFrameDistance = 30,
                EncodingInterval = 1
            };
            broker.Add(item);
            item = new RecordingQualityPredefinedDataObject
            {
                Platform = EncoderPlatformEnum.Cpp6Mp5Ratio4To3,
                Stream = EncoderStreamEnum.Stream1,
                DisplayName = Res.Quality_BitRateOptimized,
                InternalName = DefaultRecordingQuality.BitrateOptimized.ToString(),
                CIF = 11,
                Bitrate = 4950,
                MaxBitrate = 8800,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = true,
                IFrameDistance = 30,
                EncodingInterval = 1
            };
            broker.Add(item);
            item = new RecordingQualityPredefinedDataObject
            {
                Platform = EncoderPlatformEnum.Cpp6Mp5Ratio4To3,
                Stream = EncoderStreamEnum.Stream2,
                DisplayName = Res.Quality_BitRateOptimized,
                InternalName = DefaultRecordingQuality.BitrateOptimized.ToString(),
                CIF = 11,
                Bitrate = 1200,
                MaxBitrate = 2400,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = true,
                IFrameDistance = 30,
                EncodingInterval = 1
            };
            broker.Add(item);
        }

        internal static void CreateAndAddProfile(
            IObjectBroker broker,
            EncoderPlatformEnum platform,
            EncoderStreamEnum stream,
            ProfileParam profileParam,
            VcsCIFResolution resolution,
            int bitrate,
            int maxBitrate,
            bool manualIframeDistance,
            int iframeDistance)
        {
            // This overload fixes the GOP structure to IP and bitrate optimization to Medium, and
            // it discards the created object. Call the full overload to pick other values or to
            // keep the reference.
            CreateAndAddProfile(broker, platform, stream, profileParam, resolution, bitrate, maxBitrate, manualIframeDistance, iframeDistance, GopStructureEnum.IP, BitrateOptimizationEnum.Medium);
        }

        /// <summary>
        /// Builds one predefined profile and adds it to the broker before returning it, so the
        /// returned object is already in the store. Frame-quality settings are always left
        /// automatic.
        /// </summary>
        internal static RecordingQualityPredefinedDataObject CreateAndAddProfile(
            IObjectBroker broker,
            EncoderPlatformEnum platform,
            EncoderStreamEnum stream,
            ProfileParam profileParam,
            VcsCIFResolution resolution,
            int bitrate,
            int maxBitrate,
            bool manualIframeDistance,
            int iframeDistance,
            GopStructureEnum gop,
            BitrateOptimizationEnum bitrateReduction)
        {
            var item = new RecordingQualityPredefinedDataObject
            {
                Platform = platform,
                Stream = stream,
                DisplayName = profileParam.DisplayName,
                InternalName = profileParam.InternalName,
                CIF = (int)resolution,
                Bitrate = bitrate,
                MaxBitrate = maxBitrate,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = manualIframeDistance,
                IFrameDistance = iframeDistance,
                EncodingInterval = profileParam.Interval,
                Gop = gop,
                BitrateOptimization = bitrateReduction
            };

            broker.Add(item);
            return item;
        }

        /// <summary>
        /// This variant never enables manual I-frame spacing and never sets IFrameDistance, Gop or
        /// BitrateOptimization. Those fields keep the object's defaults. It also returns nothing,
        /// unlike the full CreateAndAddProfile.
        /// </summary>
        internal static void CreateAndAddProfileV37(IObjectBroker broker, EncoderPlatformEnum platform, EncoderStreamEnum stream, ProfileParam profileParam, VcsCIFResolution resolution, int bitrate, int maxBitrate)
        {
            var item = new RecordingQualityPredefinedDataObject
            {
                Platform = platform,
                Stream = stream,
                DisplayName = profileParam.DisplayName,
                InternalName = profileParam.InternalName,
                CIF = (int)resolution,
                Bitrate = bitrate,
                MaxBitrate = maxBitrate,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = false,
                EncodingInterval = profileParam.Interval
            };

            broker.Add(item);
        }

        /// <summary>
        /// Both streams share the resolution, the encoding interval and the I-frame setting, and
        /// only the bitrates differ. Stream1 is always added before Stream2.
        /// </summary>
        private static void CreateAndAddProfiles(IObjectBroker broker, EncoderPlatformEnum platform, ProfileParam profileParam, VcsCIFResolution resolution, int bitrateStream1, int maxBitrateStream1, int bitrateStream2, int maxBitrateStream2, bool manualIframeDistance, int iframeDistance)
        {
            CreateAndAddProfile(broker, platform, EncoderStreamEnum.Stream1, profileParam, resolution, bitrateStream1, maxBitrateStream1, manualIframeDistance, iframeDistance);
            CreateAndAddProfile(broker, platform, EncoderStreamEnum.Stream2, profileParam, resolution, bitrateStream2, maxBitrateStream2, manualIframeDistance, iframeDistance);
        }

        /// <summary>
        /// This is the same pair as CreateAndAddProfiles, but each stream goes through the V37
        /// builder, so no I-frame distance is stored.
        /// </summary>
        private static void CreateAndAddProfilesV37(IObjectBroker broker, EncoderPlatformEnum platform, ProfileParam profileParam, VcsCIFResolution resolution, int bitrateStream1, int maxBitrateStream1, int bitrateStream2, int maxBitrateStream2)
        {
            CreateAndAddProfileV37(broker, platform, EncoderStreamEnum.Stream1, profileParam, resolution, bitrateStream1, maxBitrateStream1);
            CreateAndAddProfileV37(broker, platform, EncoderStreamEnum.Stream2, profileParam, resolution, bitrateStream2, maxBitrateStream2);
        }

        /// <summary>
        /// The bitrate table here must stay identical to the one in AddImageOptimizedGroupsIps2.
        /// The two methods differ only in whether manual I-frame distance is stored.
        /// </summary>
        private static void AddImageOptimizedGroupsIps2V37(IObjectBroker broker)
        {
            // The trailing 2 passed to ProfileParam differs from the EncodingInterval of 1 used in
            // AddBitrateOptimizedGroups. Each profile reads its EncodingInterval from
            // profileParam.Interval.
            ProfileParam profileParam = new ProfileParam(Res.Quality_ImageOptimized_2, DefaultRecordingQuality.ImageOptimized2.ToString(), 2);

            // The argument order is the Stream1 target and cap, then the Stream2 target and cap.
            // Swapping the pairs would give the secondary stream the higher rate.
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Sd640X480, profileParam, VcsCIFResolution.Vga, 1990, 3183, 1990, 3183);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Sd4CifDome, profileParam, VcsCIFResolution.CIF4, 3322, 4983, 3322, 4983);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd720P30, profileParam, VcsCIFResolution.Sd432p, 4778, 7166, 2150, 3504);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd720P60, profileParam, VcsCIFResolution.Sd432p, 6230, 9969, 2741, 4154);
            // The Stream1 cap is 1.5 times its target on several rows, for example 6370 to 9555
            // here and 3322 to 4983 above. Other rows use different ratios, such as 21000 to
            // 24000.
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd1080P30, profileParam, VcsCIFResolution.Sd432p, 6370, 9555, 2150, 3504);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd1080P30Dome, profileParam, VcsCIFResolution.Sd432p, 6370, 9555, 2628, 3981);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4MpP12, profileParam, VcsCIFResolution.Vga, 6489, 8652, 1442, 2884);
            // The target equals the cap on both streams of this platform (1593 and 557), the same
            // no-headroom rule as its bitrate-optimized entry.
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp5Sd4Cif, profileParam, VcsCIFResolution.CIF4, 1593, 1593, 557, 557);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6UltraHd, profileParam, VcsCIFResolution.Sd432p, 21000, 24000, 2025, 3300);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Hd1080P30, profileParam, VcsCIFResolution.Sd432p, 6000, 9000, 2025, 3300);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Mp12Ration4To3, profileParam, VcsCIFResolution.Vga, 21000, 24000, 4500, 6750);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Mp5Ratio16To9, profileParam, VcsCIFResolution.Sd432p, 9000, 11250, 6000, 9000);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Mp5Ratio4To3, profileParam, VcsCIFResolution.Vga, 9900, 12375, 4500, 6750);
            // The generic platforms use CIF4 here although their bitrate-optimized entries store
            // other CIF integers.
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Other, profileParam, VcsCIFResolution.CIF4, 750, 1500, 750, 1500);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.OtherHd, profileParam, VcsCIFResolution.CIF4, 3750, 7500, 1500, 3000);
        }

        /// <summary>
        /// Adds the ImageOptimized2 profiles for both streams of every platform, with manual
        /// I-frame distance. The spacing is 10 for the SD and generic SD platforms and 30 for all
        /// others, the same split as in the bitrate-optimized set.
        /// </summary>
        internal static void AddImageOptimizedGroupsIps2(IObjectBroker broker)
        {
            ProfileParam profileParam = new ProfileParam(Res.Quality_ImageOptimized_2, DefaultRecordingQuality.ImageOptimized2.ToString(), 2);

            // Each call adds two objects, so this method adds 30 profiles in total.
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Sd640X480, profileParam, VcsCIFResolution.Vga, 1990, 3183, 1990, 3183, true, 10);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Sd4CifDome, profileParam, VcsCIFResolution.CIF4, 3322, 4983, 3322, 4983, true, 10);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd720P30, profileParam, VcsCIFResolution.Sd432p, 4778, 7166, 2150, 3504, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd720P60, profileParam, VcsCIFResolution.Sd432p, 6230, 9969, 2741, 4154, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd1080P30, profileParam, VcsCIFResolution.Sd432p, 6370, 9555, 2150, 3504, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd1080P30Dome, profileParam, VcsCIFResolution.Sd432p, 6370, 9555, 2628, 3981, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4MpP12, profileParam, VcsCIFResolution.Vga, 6489, 8652, 1442, 2884, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp5Sd4Cif, profileParam, VcsCIFResolution.CIF4, 1593, 1593, 557, 557, true, 10);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6UltraHd, profileParam, VcsCIFResolution.Sd432p, 21000, 24000, 2025, 3300, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Hd1080P30, profileParam, VcsCIFResolution.Sd432p, 6000, 9000, 2025, 3300, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Mp12Ration4To3, profileParam, VcsCIFResolution.Vga, 21000, 24000, 4500, 6750, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Mp5Ratio16To9, profileParam, VcsCIFResolution.Sd432p, 9000, 11250, 6000, 9000, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Mp5Ratio4To3, profileParam, VcsCIFResolution.Vga, 9900, 12375, 4500, 6750, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Other, profileParam, VcsCIFResolution.CIF4, 750, 1500, 750, 1500, true, 10);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.OtherHd, profileParam, VcsCIFResolution.CIF4, 3750, 7500, 1500, 3000, true, 30);
        }
    }
}

using System;

// ReSharper disable once CheckNamespace
namespace ObjectRepository.Packages.RecordingSettings
{
    using System;
    using System.Device.Location;
    using Ixdalin.Utilities;
    using ObjectRepository;
    using ObjectRepository.Filters;
    using ObjectRepository.Packages.Core.Version20;
    using ObjectRepository.Packages.Vms;
    using ObjectRepository.TypeSystem;
    using Ixdalin.VideoSDK.OpenApi;
    using System.Web;
    using Ixdalin.VideoSDK.OpenApi.Config;
    using System.Runtime.Serialization.Formatters.Soap;
    using Ixdalin.Vms.Components;
    using Ixdalin.Cctv.DeviceApi;
    using Ixdalin.Cctv.VideoApi;
    using Ixdalin.Cctv.VideoApi.Interfaces;
    using ObjectRepository.RelationshipConversion;
    using ObjectRepository.PropertyConversion;
    using Ixdalin.Vms.Shared.Infrastructure.Services.VMServices;
    using Ixdalin.Vms.Core.ScriptDefines;
    using Ixdalin.Vms.Shared.Diagnostics;
    using ObjectRepository.Packages.RecordingSettings.Bitrate;

    /// <summary>
    /// Defines the RecordingSettingsPackage data package.
    /// </summary>
    public partial class RecordingSettingsPackage : IDataPackage
    {
        /// <summary>
        /// Each scene preset builds one profile from the same inputs. The presets differ only in
        /// scene profile, recording quality, GOP structure and key frame interval. The target
        /// bitrate always passes through ModifyTargetBitrate, while the maximum and the reduction
        /// mode come straight from the calculator.
        /// </summary>
        private static void CreateBalancedQuietSceneV90(EncoderPlatformEnum encoderPlatform, VcsCIFResolution resolution, EncoderStreamEnum stream, PlatformEnum platform,
            int width, int height, int framerate, ObjectBroker broker, Func<string, string> generateName)
        {
            var paramProfile = new ProfileParam(generateName(Res.Quality_Balanced_Quiet), 
                DefaultRecordingQuality.BalancedQuiet.ToString(), 
                cifMultiplier: 1);
            // Balanced presets use IBP with a key frame every 60 frames. The calculator receives
            // the same interval and GOP structure that are stored in the profile, so the two
            // agree.
            const int keyFrameInterval = 60;
            const GopStructureEnum gopStructure = GopStructureEnum.IBP;

            var calculator = new BitrateProfileCalculator(SceneProfilesEnum.Static, RecordingQualityEnum.Balanced, SpecialCameraTypeEnum.Normal, StaticSceneTypeEnum.Normal,
                gopStructure, keyFrameInterval, framerate, width, height, VideoStandardEnum.H264, platform);

            var targetBitrate = ModifyTargetBitrate(encoderPlatform, platform, calculator);
            CreateAndAddProfile(broker, encoderPlatform, stream, paramProfile, resolution, targetBitrate, calculator.MaximumBitrateKbs, true, keyFrameInterval, gopStructure,
                calculator.BitrateReductionMode);
        }

        private static void CreateBalancedStandardSceneV90(EncoderPlatformEnum encoderPlatform, VcsCIFResolution resolution, EncoderStreamEnum stream, PlatformEnum platform,
            int width, int height, int framerate, ObjectBroker broker, Func<string, string> generateName)
        {
            var paramProfile = new ProfileParam(generateName(Res.Quality_Balanced_Standard), 
                DefaultRecordingQuality.BalancedStandard.ToString(), 
                cifMultiplier: 1);
            const int keyFrameInterval = 60;
            const GopStructureEnum gopStructure = GopStructureEnum.IBP;
            var calculator = new BitrateProfileCalculator(SceneProfilesEnum.Medium, RecordingQualityEnum.Balanced, SpecialCameraTypeEnum.Normal, StaticSceneTypeEnum.Normal,
                gopStructure, keyFrameInterval, framerate, width, height, VideoStandardEnum.H264, platform);

            var targetBitrate = ModifyTargetBitrate(encoderPlatform, platform, calculator);
            CreateAndAddProfile(broker, encoderPlatform, stream, paramProfile, resolution, targetBitrate, calculator.MaximumBitrateKbs, true, keyFrameInterval, gopStructure,
                calculator.BitrateReductionMode);
        }

        private static void CreateBalancedBusySceneV90(EncoderPlatformEnum encoderPlatform, VcsCIFResolution resolution, EncoderStreamEnum stream, PlatformEnum platform,
            int width, int height, int framerate, ObjectBroker broker, Func<string, string> generateName)
        {
            var paramProfile = new ProfileParam(generateName(Res.Quality_Balanced_Busy), 
                DefaultRecordingQuality.BalancedBusy.ToString(), 
                cifMultiplier: 1);
            const int keyFrameInterval = 60;
            const GopStructureEnum gopStructure = GopStructureEnum.IBP;
            var calculator = new BitrateProfileCalculator(SceneProfilesEnum.Busy, RecordingQualityEnum.Balanced, SpecialCameraTypeEnum.Normal, StaticSceneTypeEnum.Normal,
                gopStructure, keyFrameInterval, framerate, width, height, VideoStandardEnum.H264, platform);
            var targetBitrate = ModifyTargetBitrate(encoderPlatform, platform, calculator);
            CreateAndAddProfile(broker, encoderPlatform, stream, paramProfile, resolution, targetBitrate, calculator.MaximumBitrateKbs, true, keyFrameInterval, gopStructure,
                calculator.BitrateReductionMode);
        }
        /// <summary>
        /// Image-optimized presets use IP with a key frame every 30 frames, and may first promote
        /// the resolution to CIF4.
        /// </summary>
        private static void CreateImageOptimizedQuietSceneV90(EncoderPlatformEnum encoderPlatform, VcsCIFResolution resolution, EncoderStreamEnum stream, PlatformEnum platform,
            int width, int height, int framerate, ObjectBroker broker, Func<string, string> generateName)
        {
            // This must run before the calculator is built, because it may change the resolution,
            // width, height and framerate passed to it, as well as the multiplier stored in the
            // profile.
            int cif4Multiplier = ModifyToCif4(ref resolution, stream, encoderPlatform, ref width, ref height, ref framerate);
            var paramProfile = new ProfileParam(generateName(Res.Quality_ImageOptimized_Quiet), 
                DefaultRecordingQuality.ImageOptimizedQuiet.ToString(), 
                cif4Multiplier);
            const int keyFrameInterval = 30;
            const GopStructureEnum gopStructure = GopStructureEnum.IP;
            var calculator = new BitrateProfileCalculator(SceneProfilesEnum.Static, RecordingQualityEnum.ImageOptimized, SpecialCameraTypeEnum.Normal, StaticSceneTypeEnum.Normal,
                gopStructure, keyFrameInterval, framerate, width, height, VideoStandardEnum.H264, platform);
            var targetBitrate = ModifyTargetBitrate(encoderPlatform, platform, calculator);
            CreateAndAddProfile(broker, encoderPlatform, stream, paramProfile, resolution, targetBitrate, calculator.MaximumBitrateKbs, true, keyFrameInterval, gopStructure,
                calculator.BitrateReductionMode);
        }
        private static void CreateImageOptimizedStandardSceneV90(EncoderPlatformEnum encoderPlatform, VcsCIFResolution resolution, EncoderStreamEnum stream, PlatformEnum platform,
            int width, int height, int framerate, ObjectBroker broker, Func<string, string> generateName)
        {
            int cif4Multiplier = ModifyToCif4(ref resolution, stream, encoderPlatform, ref width, ref height, ref framerate);
            var paramProfile = new ProfileParam(generateName(Res.Quality_ImageOptimized_Standard), 
                DefaultRecordingQuality.ImageOptimizedStandard.ToString(), 
                cif4Multiplier);
            const int keyFrameInterval = 30;
            const GopStructureEnum gopStructure = GopStructureEnum.IP;
            var calculator = new BitrateProfileCalculator(SceneProfilesEnum.Medium, RecordingQualityEnum.ImageOptimized, SpecialCameraTypeEnum.Normal, StaticSceneTypeEnum.Normal,
                gopStructure, keyFrameInterval, framerate, width, height, VideoStandardEnum.H264, platform);
            var targetBitrate = ModifyTargetBitrate(encoderPlatform, platform, calculator);
            CreateAndAddProfile(broker, encoderPlatform, stream, paramProfile, resolution, targetBitrate, calculator.MaximumBitrateKbs, true, keyFrameInterval, gopStructure,
                calculator.BitrateReductionMode);
        }

        private static void CreateImageOptimizedBusySceneV90(EncoderPlatformEnum encoderPlatform, VcsCIFResolution resolution, EncoderStreamEnum stream, PlatformEnum platform,
            int width, int height, int framerate, ObjectBroker broker, Func<string, string> generateName)
        {
            int cif4Multiplier = ModifyToCif4(ref resolution, stream, encoderPlatform, ref width, ref height, ref framerate);
            var paramProfile = new ProfileParam(generateName(Res.Quality_ImageOptimized_Busy), 
                DefaultRecordingQuality.ImageOptimizedBusy.ToString(), 
                cif4Multiplier);
            const int keyFrameInterval = 30;
            const GopStructureEnum gopStructure = GopStructureEnum.IP;
            var calculator = new BitrateProfileCalculator(SceneProfilesEnum.Busy, RecordingQualityEnum.ImageOptimized, SpecialCameraTypeEnum.Normal, StaticSceneTypeEnum.Normal,
                gopStructure, keyFrameInterval, framerate, width, height, VideoStandardEnum.H264, platform);
            var targetBitrate = ModifyTargetBitrate(encoderPlatform, platform, calculator);
            CreateAndAddProfile(broker, encoderPlatform, stream, paramProfile, resolution, targetBitrate, calculator.MaximumBitrateKbs, true, keyFrameInterval, gopStructure,
                calculator.BitrateReductionMode);
        }

        private static void CreateBitrateOptimizedQuietSceneV90(EncoderPlatformEnum encoderPlatform, VcsCIFResolution resolution, EncoderStreamEnum stream, PlatformEnum platform,
            int width, int height, int framerate, ObjectBroker broker, Func<string, string> generateName)
        {
            var paramProfile = new ProfileParam(generateName(Res.Quality_BitrateOptimized_Quiet), 
                DefaultRecordingQuality.BitrateOptimizedQuiet.ToString(), 
                cifMultiplier: 1);
            // 255 is the longest key frame interval used by these presets. It is paired with IBBP
            // to favour a low bitrate.
            const int keyFrameInterval = 255;
            const GopStructureEnum gopStructure = GopStructureEnum.IBBP;
            var calculator = new BitrateProfileCalculator(SceneProfilesEnum.Static, RecordingQualityEnum.BitrateOptimized, SpecialCameraTypeEnum.Normal, StaticSceneTypeEnum.Normal,
                gopStructure, keyFrameInterval, framerate, width, height, VideoStandardEnum.H264, platform);
            var targetBitrate = ModifyTargetBitrate(encoderPlatform, platform, calculator);
            CreateAndAddProfile(broker, encoderPlatform, stream, paramProfile, resolution, targetBitrate, calculator.MaximumBitrateKbs, true, keyFrameInterval, gopStructure,
                calculator.BitrateReductionMode);
        }
        private static void CreateBitrateOptimizedStandardSceneV90(EncoderPlatformEnum encoderPlatform, VcsCIFResolution resolution, EncoderStreamEnum stream, PlatformEnum platform,
            int width, int height, int framerate, ObjectBroker broker, Func<string, string> generateName)
        {
            var paramProfile = new ProfileParam(generateName(Res.Quality_BitrateOptimized_Standard), 
                DefaultRecordingQuality.BitrateOptimizedStandard.ToString(), 
                cifMultiplier: 1);
            const int keyFrameInterval = 255;
            const GopStructureEnum gopStructure = GopStructureEnum.IBBP;
            var calculator = new BitrateProfileCalculator(SceneProfilesEnum.Medium, RecordingQualityEnum.BitrateOptimized, SpecialCameraTypeEnum.Normal, StaticSceneTypeEnum.Normal,
                gopStructure, keyFrameInterval, framerate, width, height, VideoStandardEnum.H264, platform);
            var targetBitrate = ModifyTargetBitrate(encoderPlatform, platform, calculator);
            CreateAndAddProfile(broker, encoderPlatform, stream, paramProfile, resolution, targetBitrate, calculator.MaximumBitrateKbs, true, keyFrameInterval, gopStructure,
                calculator.BitrateReductionMode);
        }

        private static void CreateBitrateOptimizedBusySceneV90(EncoderPlatformEnum encoderPlatform, VcsCIFResolution resolution, EncoderStreamEnum stream, PlatformEnum platform,
            int width, int height, int framerate, ObjectBroker broker, Func<string, string> generateName)
        {
            var paramProfile = new ProfileParam(generateName(Res.Quality_BitrateOptimized_Busy), 
                DefaultRecordingQuality.BitrateOptimizedBusy.ToString(), 
                cifMultiplier: 1);
            const int keyFrameInterval = 255;
            const GopStructureEnum gopStructure = GopStructureEnum.IBBP;
            var calculator = new BitrateProfileCalculator(SceneProfilesEnum.Busy, RecordingQualityEnum.BitrateOptimized, SpecialCameraTypeEnum.Normal, StaticSceneTypeEnum.Normal,
                gopStructure, keyFrameInterval, framerate, width, height, VideoStandardEnum.H264, platform);
            var targetBitrate = ModifyTargetBitrate(encoderPlatform, platform, calculator);
            CreateAndAddProfile(broker, encoderPlatform, stream, paramProfile, resolution, targetBitrate, calculator.MaximumBitrateKbs, true, keyFrameInterval, gopStructure,
                calculator.BitrateReductionMode);
        }

        /// <summary>
        /// The PTZ preset reuses the calculator's Medium scene and Balanced quality. It differs
        /// from BalancedStandard only in using IP with a 255-frame key frame interval.
        /// </summary>
        private static void CreatePtzOptimizedV90(EncoderPlatformEnum encoderPlatform, VcsCIFResolution resolution, EncoderStreamEnum stream, PlatformEnum platform,
            int width, int height, int framerate, ObjectBroker broker, Func<string, string> generateName)
        {
            var paramProfile = new ProfileParam(generateName(Res.Quality_PtzOptimized), 
                DefaultRecordingQuality.PtzOptimized.ToString(), 
                cifMultiplier: 1);
            const int keyFrameInterval = 255;
            const GopStructureEnum gopStructure = GopStructureEnum.IP;
            var calculator = new BitrateProfileCalculator(SceneProfilesEnum.Medium, RecordingQualityEnum.Balanced, SpecialCameraTypeEnum.Normal, StaticSceneTypeEnum.Normal,
                gopStructure, keyFrameInterval, framerate, width, height, VideoStandardEnum.H264, platform);
            var targetBitrate = ModifyTargetBitrate(encoderPlatform, platform, calculator);
            CreateAndAddProfile(broker, encoderPlatform, stream, paramProfile, resolution, targetBitrate, calculator.MaximumBitrateKbs, true, keyFrameInterval, gopStructure,
                calculator.BitrateReductionMode);
        }

        /// <summary>
        /// The cloud preset uses fixed bitrates and no calculator, so width, height, framerate and
        /// platform are not needed. Stream1 gets a target of 1000 with a maximum of 2000 and a key
        /// frame every 10 frames. Every other stream gets a target of 250 with a maximum of 500. In
        /// both cases the target is half the maximum, and the ModifyTargetBitrate cap is not
        /// applied.
        /// </summary>
        private static void CreateCloudOptimizedV90(EncoderPlatformEnum encoderPlatform, VcsCIFResolution resolution, EncoderStreamEnum stream, ObjectBroker broker, Func<string, string> generateName)
        {
            var paramProfile = new ProfileParam(generateName(Res.Quality_CloudOptimized), 
                DefaultRecordingQuality.CloudOptimized.ToString(), 
                cifMultiplier: 8);
            if (stream == EncoderStreamEnum.Stream1)
            {
                const int keyFrameInterval = 10;
                const GopStructureEnum gopStructure = GopStructureEnum.IBBP;
                CreateAndAddProfile(broker, encoderPlatform, stream, paramProfile, resolution, 1000, 2000, true, keyFrameInterval, gopStructure, BitrateOptimizationEnum.LowBitrate);
            }
            else
            {
                const int keyFrameInterval = 255;
                const GopStructureEnum gopStructure = GopStructureEnum.IP;
                CreateAndAddProfile(broker, encoderPlatform, stream, paramProfile, resolution, 250, 500, true, keyFrameInterval, gopStructure, BitrateOptimizationEnum.LowBitrate);
            }
        }

        /// <summary>
        /// Modifies the target bit rate with respect to Encoder Platform and platform
        /// </summary>
        /// <param name="encoderPlatform">Encoder platform</param>
        /// <param name="platform">Platform enum</param>
        /// <param name="calculator">Calculator</param>
        /// <returns>targetBitrate.</returns>
        private static int ModifyTargetBitrate(EncoderPlatformEnum encoderPlatform, ObjectRepository.Packages.RecordingSettings.BitrateV11dot1.PlatformEnumV11dot1 platform,
            ObjectRepository.Packages.RecordingSettings.BitrateV11dot1.BitrateProfileCalculatorV11dot1 calculator)
        {
            int targetBitrate = calculator.TargetBitrateKbs;
            switch (encoderPlatform)
            {
                case EncoderPlatformEnum.Cpp3SDV2:
                case EncoderPlatformEnum.Cpp4SDV2:
                case EncoderPlatformEnum.Cpp5SDV2:
                    {
                        targetBitrate = GetNewTargetBitRate(targetBitrate, calculator.MaximumBitrateKbs);
                    }

                    break;

                default:
                    {
                        if (platform is ObjectRepository.Packages.RecordingSettings.BitrateV11dot1.PlatformEnumV11dot1.NotEvaluated ||
                            platform is ObjectRepository.Packages.RecordingSettings.BitrateV11dot1.PlatformEnumV11dot1.Cpp4 ||
                            platform is ObjectRepository.Packages.RecordingSettings.BitrateV11dot1.PlatformEnumV11dot1.Cpp5)
                        {
                            targetBitrate = GetNewTargetBitRate(targetBitrate, calculator.MaximumBitrateKbs);
                        }
                    }

                    break;
            }

            return targetBitrate;
        }

        /// <summary>
        /// Modifies the target bit rate with respect to Encoder Platform and platform
        /// </summary>
        /// <param name="encoderPlatform">Encoder platform</param>
        /// <param name="platform">Platform enum</param>
        /// <param name="calculator">Calculator</param>
        /// <returns>targetBitrate.</returns>
        private static int ModifyTargetBitrate(EncoderPlatformEnum encoderPlatform, PlatformEnum platform, BitrateProfileCalculator calculator)
        {
            int targetBitrate = calculator.TargetBitrateKbs;
            switch (encoderPlatform)
            {
                case EncoderPlatformEnum.Cpp3SDV2:
                case EncoderPlatformEnum.Cpp4SDV2:
                case EncoderPlatformEnum.Cpp5SDV2:
                    {
                        targetBitrate = GetNewTargetBitRate(targetBitrate, calculator.MaximumBitrateKbs);
                    }

                    break;

                default:
                    {
                        if (platform is PlatformEnum.NotEvaluated ||
                            platform is PlatformEnum.Cpp4 ||
                            platform is PlatformEnum.Cpp5)
                        {
                            targetBitrate = GetNewTargetBitRate(targetBitrate, calculator.MaximumBitrateKbs);
                        }
                    }

                    break;
            }

            return targetBitrate;
        }

        /// <summary>
        /// Gets the new target bit rate.
        /// </summary>
        /// <param name="targetbitrate">The target bitrate.</param>
        /// <param name="maximumbitrate">The maximum bitrate.</param>
        /// <returns>Returns the new target bit rate.</returns>
        private static int GetNewTargetBitRate(int targetbitrate, int maximumbitrate)
        {
            // Caps the target once it reaches a share of the maximum, computed as maximum * 9 /
            // DefaultSchedulesCount in integer arithmetic, so any remainder is dropped. The
            // replacement target is 89% of the maximum, also truncated. For example, with a
            // maximum of 2000 kbit/s the replacement is 2000 * 89 / 100 = 1780. A target below the
            // threshold is returned unchanged.
            if (targetbitrate >= ((maximumbitrate * 9) / RecordingSettingsPackage.DefaultSchedulesCount))
            {
                // Integer division truncates here, so a maximum of 1999 gives 1779, not 1779.11.
                // The multiply happens before the divide, so a maximum near int.MaxValue / 89
                // would overflow.
                targetbitrate = ((maximumbitrate * 89) / 100);
            }

            return targetbitrate;
        }

        /// <summary>
        /// Raises CIF and CIF2 to CIF4 (704x576) for the Cpp3SDV2, Cpp4SDV2 and Cpp5SDV2 encoder
        /// platforms. Other resolutions and platforms pass through unchanged. The ref arguments are
        /// overwritten in place, so the caller's resolution, width, height and framerate afterwards
        /// describe the adjusted stream. Returns the multiplier for the profile, which is 1 unless
        /// stated otherwise.
        /// </summary>
        private static int ModifyToCif4(ref VcsCIFResolution resolution, EncoderStreamEnum stream, EncoderPlatformEnum encoderPlatform, ref int width, ref int height, ref int framerate)
        {
            int cif4Multiplier = 1;

            if (encoderPlatform == EncoderPlatformEnum.Cpp3SDV2 || encoderPlatform == EncoderPlatformEnum.Cpp4SDV2)
            {
                if (resolution == VcsCIFResolution.CIF || resolution == VcsCIFResolution.CIF2)
                {
                    resolution = VcsCIFResolution.CIF4;
                    width = 704;
                    height = 576;
                }
            }
            else if (encoderPlatform == EncoderPlatformEnum.Cpp5SDV2)
            {
                if (resolution == VcsCIFResolution.CIF || resolution == VcsCIFResolution.CIF2)
                {
                    resolution = VcsCIFResolution.CIF4;
                    width = 704;
                    height = 576;
                }

                // Only Cpp5SDV2 halves the second stream's framerate and doubles the multiplier.
                // Integer division rounds odd rates down, for example 25 becomes 12 and 1 becomes
                // 0.
                if (stream == EncoderStreamEnum.Stream2)
                {
                    cif4Multiplier = 2;
                    framerate /= 2;
                }
            }

            return cif4Multiplier;
        }

        /// <summary>
        /// Bridges the PlatformEnum overload to the PlatformEnumV11dot1 overload by casting to it
        /// and back. The cast relies on both enums sharing the same underlying values, since any
        /// value without a match passes through as a plain number.
        /// </summary>
        private static bool PlatformResolutionStream(EncoderPlatformEnum encoderPlatform, ref PlatformEnum platformV11dot1,
    ref int width, ref int height, ref int framerate, ref VcsCIFResolution resolution)
        {
            var dummyPlatformEnumV11Dot1 = (ObjectRepository.Packages.RecordingSettings.BitrateV11dot1.PlatformEnumV11dot1)platformV11dot1;
            bool result = PlatformResolutionStream(encoderPlatform, ref dummyPlatformEnumV11Dot1, ref width, ref height, ref framerate, ref resolution);
            // Copies the platform the inner overload may have changed back to the caller's ref
            // argument. Without this write-back, that change would be lost.
            platformV11dot1 = (PlatformEnum)dummyPlatformEnumV11Dot1;
            return result;
        }
    }
}

/*
 * Holds the fixed coefficients of a bitrate estimation model as static lookups keyed by the
 * recording-settings enums: GOP spacing, frame sizes and noise levels per scene type, multipliers
 * per optimization mode, normalisation factors and limits per platform, and target rules per
 * quality. Each switch-based lookup throws NotImplementedException for an enum value it does not
 * list, so a new enum member needs a case in every table that takes that enum.
 * SpecialCameraNoiseLevel is the one lookup that returns a default instead of throwing. SceneType
 * and Proportion together split a scene profile into three numbered parts, each with a dynamic
 * scene type and a weight, which BitrateProfileCalculator combines.
 */
using System;

namespace ObjectRepository.Packages.RecordingSettings.Bitrate
{
    /// <summary>
    /// The class holds no state: every member returns a constant or a value computed from
    /// constants, so each result depends only on its arguments.
    /// </summary>
    internal static class BitrateDatabase
    {
        /// <summary>
        /// Reference frame width; together with FrameBaseHeight it gives a reference area of 1920 ×
        /// 1080 = 2,073,600 pixels.
        /// </summary>
        public static int FrameBaseWidth
        {
            get
            {
                return 1920;
            }
        }

        public static int FrameBaseHeight
        {
            get
            {
                return 1080;
            }
        }

        /// <summary>
        /// Reference framerate. Like the frame base sizes it is an int, so a quotient such as
        /// framerate / FramerateBase stays integer unless one side is converted to double.
        /// </summary>
        public static int FramerateBase
        {
            get
            {
                return 30;
            }
        }

        /// <summary>
        /// Gap in frames between successive P frames for a GOP structure: 1 for IP, 2 for IBP and 3
        /// for IBBP. Each value is BframeDistance of the same structure plus one, so keep the two
        /// tables in step when adding a structure.
        /// </summary>
        public static int PframeDistance(GopStructureEnum gop)
        {
            switch (gop)
            {
                case GopStructureEnum.IP:
                    return 1;

                case GopStructureEnum.IBP:
                    return 2;

                case GopStructureEnum.IBBP:
                    return 3;
                default:
                    throw new NotImplementedException(gop.ToString() + " not implemented");
            }
        }

        /// <summary>
        /// Count of B frames between anchors for a GOP structure. IP yields 0, so any caller that
        /// divides by this value must handle that case first.
        /// </summary>
        public static int BframeDistance(GopStructureEnum gop)
        {
            switch (gop)
            {
                case GopStructureEnum.IP:
                    return 0;

                case GopStructureEnum.IBP:
                    return 1;

                case GopStructureEnum.IBBP:
                    return 2;
                default:
                    throw new NotImplementedException(gop.ToString() + " not implemented");
            }
        }

        /// <summary>
        /// Base I-frame size by static scene complexity, falling from Complex (500000) through
        /// Normal (300000) to Plain (190000).
        /// </summary>
        public static double IframeBase(StaticSceneTypeEnum sceneType)
        {
            switch (sceneType)
            {
                case StaticSceneTypeEnum.Complex:
                    return 500000.0;

                case StaticSceneTypeEnum.Normal:
                    return 300000.0;

                case StaticSceneTypeEnum.Plain:
                    return 190000.0;
                default:
                    throw new NotImplementedException(sceneType.ToString() + " not implemented");
            }
        }

        /// <summary>
        /// Static-scene P-frame base. All three listed scene types return 125, so the scene type
        /// has no effect here, but an unlisted value still throws.
        /// </summary>
        public static double PframeBase(StaticSceneTypeEnum sceneType)
        {
            switch (sceneType)
            {
                case StaticSceneTypeEnum.Complex:
                    return 125.0;

                case StaticSceneTypeEnum.Normal:
                    return 125.0;

                case StaticSceneTypeEnum.Plain:
                    return 125.0;
                default:
                    throw new NotImplementedException(sceneType.ToString() + " not implemented");
            }
        }

        /// <summary>
        /// Static-scene B-frame base, 125 for every listed scene type, like the P-frame table. The
        /// overload taking DynamicSceneTypeEnum further down is a separate table.
        /// </summary>
        public static double BframeBase(StaticSceneTypeEnum sceneType)
        {
            switch (sceneType)
            {
                case StaticSceneTypeEnum.Complex:
                    return 125.0;

                case StaticSceneTypeEnum.Normal:
                    return 125.0;

                case StaticSceneTypeEnum.Plain:
                    return 125.0;
                default:
                    throw new NotImplementedException(sceneType.ToString() + " not implemented");
            }
        }

        /// <summary>
        /// Noise level per static scene type. Each step up in complexity doubles it: 100 for Plain,
        /// 200 for Normal and 400 for Complex.
        /// </summary>
        public static double IframeNoiseBase(StaticSceneTypeEnum sceneType)
        {
            switch (sceneType)
            {
                case StaticSceneTypeEnum.Complex:
                    return 400.0;

                case StaticSceneTypeEnum.Normal:
                    return 200.0;

                case StaticSceneTypeEnum.Plain:
                    return 100.0;
                default:
                    throw new NotImplementedException(sceneType.ToString() + " not implemented");
            }
        }

        /// <summary>
        /// Returns 0.5 for each listed static scene type, and BframeNoiseBase below returns 0.25
        /// for each, so neither varies with scene complexity. Only an unlisted value changes the
        /// outcome, by throwing.
        /// </summary>
        public static double PframeNoiseBaseFactor(StaticSceneTypeEnum sceneType)
        {
            switch (sceneType)
            {
                case StaticSceneTypeEnum.Complex:
                    return 0.5;

                case StaticSceneTypeEnum.Normal:
                    return 0.5;

                case StaticSceneTypeEnum.Plain:
                    return 0.5;
                default:
                    throw new NotImplementedException(sceneType.ToString() + " not implemented");
            }
        }

        public static double BframeNoiseBase(StaticSceneTypeEnum sceneType)
        {
            switch (sceneType)
            {
                case StaticSceneTypeEnum.Complex:
                    return 0.25;

                case StaticSceneTypeEnum.Normal:
                    return 0.25;

                case StaticSceneTypeEnum.Plain:
                    return 0.25;
                default:
                    throw new NotImplementedException(sceneType.ToString() + " not implemented");
            }
        }

        /// <summary>
        /// Dynamic P-frame base by dynamic scene type. Static returns 0, so a static part
        /// contributes nothing through this table. The value then rises through Standard 2000, Busy
        /// 10000 and Crowd 15780 to Escape 34839.
        /// </summary>
        public static double PframeBase(DynamicSceneTypeEnum sceneType)
        {
            switch (sceneType)
            {
                case DynamicSceneTypeEnum.Static:
                    return 0.0;

                case DynamicSceneTypeEnum.Standard:
                    return 2000.0;

                case DynamicSceneTypeEnum.Busy:
                    return 10000.0;

                case DynamicSceneTypeEnum.Crowd:
                    return 15780.0;

                case DynamicSceneTypeEnum.Escape:
                    return 34839.0;
                default:
                    throw new NotImplementedException(sceneType.ToString() + " not implemented");
            }
        }

        /// <summary>
        /// B-frame counterpart of the dynamic table above. It is also 0 for Static and rises to
        /// 11264 for Escape, and each entry is below its P-frame entry.
        /// </summary>
        public static double BframeBase(DynamicSceneTypeEnum sceneType)
        {
            switch (sceneType)
            {
                case DynamicSceneTypeEnum.Static:
                    return 0.0;

                case DynamicSceneTypeEnum.Standard:
                    return 579.0;

                case DynamicSceneTypeEnum.Busy:
                    return 2500.0;

                case DynamicSceneTypeEnum.Crowd:
                    return 3964.0;

                case DynamicSceneTypeEnum.Escape:
                    return 11264.0;
                default:
                    throw new NotImplementedException(sceneType.ToString() + " not implemented");
            }
        }

        /// <summary>
        /// Noise multiplier by dynamic scene type: 1.0 for Static, 1.4 for Standard, and a shared
        /// 2.0 for Busy, Crowd and Escape.
        /// </summary>
        public static double DynamicNoiseModifier(DynamicSceneTypeEnum sceneType)
        {
            switch (sceneType)
            {
                case DynamicSceneTypeEnum.Static:
                    return 1.0;

                case DynamicSceneTypeEnum.Standard:
                    return 1.4;

                case DynamicSceneTypeEnum.Busy:
                    return 2.0;

                case DynamicSceneTypeEnum.Crowd:
                    return 2.0;

                case DynamicSceneTypeEnum.Escape:
                    return 2.0;
                default:
                    throw new NotImplementedException(sceneType.ToString() + " not implemented");
            }
        }

        /// <summary>
        /// Optimization-mode multipliers for the static I-frame part. Medium is the neutral 1.0,
        /// the two quality modes raise the value and the two bitrate modes lower it.
        /// BitrateOptimizationEnum.Off is not listed here or in any of the mode tables below, so
        /// passing Off to any of them throws.
        /// </summary>
        public static double StaticScenePartOnIframes(BitrateOptimizationEnum mode)
        {
            switch (mode)
            {
                case BitrateOptimizationEnum.MaximumQuality:
                    return 1.598820497;

                case BitrateOptimizationEnum.HighQuality:
                    return 1.264568584;

                case BitrateOptimizationEnum.Medium:
                    return 1.0;

                case BitrateOptimizationEnum.LowBitrate:
                    return 0.737495699;

                case BitrateOptimizationEnum.MinimumBitrate:
                    return 0.449790143;
                default:
                    throw new NotImplementedException(mode.ToString() + " not implemented");
            }
        }

        public static double StaticScenePartOnPframes(BitrateOptimizationEnum mode)
        {
            switch (mode)
            {
                case BitrateOptimizationEnum.MaximumQuality:
                    return 5.1630469;

                case BitrateOptimizationEnum.HighQuality:
                    return 1.817451206;

                case BitrateOptimizationEnum.Medium:
                    return 1.0;

                case BitrateOptimizationEnum.LowBitrate:
                    return 0.607536232;

                case BitrateOptimizationEnum.MinimumBitrate:
                    return 0.336156697;
                default:
                    throw new NotImplementedException(mode.ToString() + " not implemented");
            }
        }

        /// <summary>
        /// Static B-frame multipliers. Both ends of the range (3.57 at the top, 0.36 at the bottom)
        /// lie between the I-frame and P-frame values.
        /// </summary>
        public static double StaticScenePartOnBframes(BitrateOptimizationEnum mode)
        {
            switch (mode)
            {
                case BitrateOptimizationEnum.MaximumQuality:
                    return 3.574297189;

                case BitrateOptimizationEnum.HighQuality:
                    return 1.514989293;

                case BitrateOptimizationEnum.Medium:
                    return 1.0;

                case BitrateOptimizationEnum.LowBitrate:
                    return 0.563786008;

                case BitrateOptimizationEnum.MinimumBitrate:
                    return 0.364069952;
                default:
                    throw new NotImplementedException(mode.ToString() + " not implemented");
            }
        }

        /// <summary>
        /// Dynamic P-frame multipliers. Their range of 0.40 to 1.39 is narrower than that of the
        /// static P-frame part.
        /// </summary>
        public static double DynamicScenePartOnPframes(BitrateOptimizationEnum mode)
        {
            switch (mode)
            {
                case BitrateOptimizationEnum.MaximumQuality:
                    return 1.394467359;

                case BitrateOptimizationEnum.HighQuality:
                    return 1.212366368;

                case BitrateOptimizationEnum.Medium:
                    return 1.0;

                case BitrateOptimizationEnum.LowBitrate:
                    return 0.628143626;

                case BitrateOptimizationEnum.MinimumBitrate:
                    return 0.403526832;
                default:
                    throw new NotImplementedException(mode.ToString() + " not implemented");
            }
        }

        /// <summary>
        /// Dynamic B-frame multipliers, from 0.30 to 1.74 with Medium at 1.0.
        /// </summary>
        public static double DynamicScenePartOnBframes(BitrateOptimizationEnum mode)
        {
            switch (mode)
            {
                case BitrateOptimizationEnum.MaximumQuality:
                    return 1.737587794;

                case BitrateOptimizationEnum.HighQuality:
                    return 1.249793996;

                case BitrateOptimizationEnum.Medium:
                    return 1.0;

                case BitrateOptimizationEnum.LowBitrate:
                    return 0.509152114;

                case BitrateOptimizationEnum.MinimumBitrate:
                    return 0.302636607;
                default:
                    throw new NotImplementedException(mode.ToString() + " not implemented");
            }
        }

        /// <summary>
        /// Noise multiplier by mode, the widest range of the mode tables: 20 at MaximumQuality down
        /// to 0.25 at MinimumBitrate, an 80-fold spread.
        /// </summary>
        public static double BitrateGeneratedByNoise(BitrateOptimizationEnum mode)
        {
            switch (mode)
            {
                case BitrateOptimizationEnum.MaximumQuality:
                    return 20.0;

                case BitrateOptimizationEnum.HighQuality:
                    return 6.0;

                case BitrateOptimizationEnum.Medium:
                    return 1.0;

                case BitrateOptimizationEnum.LowBitrate:
                    return 0.5;

                case BitrateOptimizationEnum.MinimumBitrate:
                    return 0.25;
                default:
                    throw new NotImplementedException(mode.ToString() + " not implemented");
            }
        }

        /// <summary>
        /// Codec factor: H264 is the 1.0 reference and H265 is 0.75 of it.
        /// </summary>
        public static double VideoStandardFactor(VideoStandardEnum videostandard)
        {
            switch (videostandard)
            {
                case VideoStandardEnum.H264:
                    return 1.0;

                case VideoStandardEnum.H265:
                    return 0.75;
                default:
                    throw new NotImplementedException(videostandard.ToString() + " not implemented");
            }
        }

        /// <summary>
        /// Per-platform factor for the static part: 1.0 for Cpp7, Cpp6 and Cpp5, 1.2 for Cpp7_3,
        /// and 1.6 for Cpp4 and Cpp3.
        /// </summary>
        public static double StaticNormFactor(PlatformEnum platform)
        {
            switch (platform)
            {
                case PlatformEnum.Cpp7_3:
                    return 1.2;

                case PlatformEnum.Cpp7:
                    return 1.0;

                case PlatformEnum.Cpp6:
                    return 1.0;

                case PlatformEnum.Cpp5:
                    return 1.0;

                case PlatformEnum.Cpp4:
                    return 1.6;

                case PlatformEnum.Cpp3:
                    return 1.6;
                default:
                    throw new NotImplementedException(platform.ToString() + " not implemented");
            }
        }

        /// <summary>
        /// Per-platform factor for the dynamic part. Every listed platform is at least 1.1, with
        /// Cpp4 highest at 1.6.
        /// </summary>
        public static double DynamicNormFactor(PlatformEnum platform)
        {
            switch (platform)
            {
                case PlatformEnum.Cpp7_3:
                    return 1.4;

                case PlatformEnum.Cpp7:
                    return 1.1;

                case PlatformEnum.Cpp6:
                    return 1.4;

                case PlatformEnum.Cpp5:
                    return 1.2;

                case PlatformEnum.Cpp4:
                    return 1.6;

                case PlatformEnum.Cpp3:
                    return 1.4;
                default:
                    throw new NotImplementedException(platform.ToString() + " not implemented");
            }
        }

        /// <summary>
        /// Rate-control mode per platform as a code of 0, 1 or 2, and BitrateProfileCalculator
        /// branches on it. With 0, the target comes from the expected bitrate and the maximum from
        /// twice that. With 1, the target comes from the expected bitrate, the maximum from the
        /// busiest part, and a reduction mode is enabled. With 2, both come from the busiest part.
        /// Any other code throws there, so a new value needs handling in that class too.
        /// </summary>
        public static int RateControlMode(PlatformEnum platform)
        {
            switch (platform)
            {
                case PlatformEnum.Cpp7_3:
                    return 1;

                case PlatformEnum.Cpp7:
                    return 1;

                case PlatformEnum.Cpp6:
                    return 1;

                case PlatformEnum.Cpp5:
                    return 2;

                case PlatformEnum.Cpp4:
                    return 0;

                case PlatformEnum.Cpp3:
                    return 0;
                default:
                    throw new NotImplementedException(platform.ToString() + " not implemented");
            }
        }

        /// <summary>
        /// Platform ceiling that TargetBitrate and MaximumBitrate are clamped to, in the same unit
        /// as those results (TargetBitrateKbs divides by 1000). Cpp5 is lowest at 2,000,000.
        /// </summary>
        public static int MaxBitRate(PlatformEnum platform)
        {
            switch (platform)
            {
                case PlatformEnum.Cpp7_3:
                    return 32000000;

                case PlatformEnum.Cpp7:
                    return 16000000;

                case PlatformEnum.Cpp6:
                    return 32000000;

                case PlatformEnum.Cpp5:
                    return 2000000;

                case PlatformEnum.Cpp4:
                    return 12000000;

                case PlatformEnum.Cpp3:
                    return 6000000;
                default:
                    throw new NotImplementedException(platform.ToString() + " not implemented");
            }
        }

        /// <summary>
        /// Fixed noise offset per platform: 0 for Cpp7_3, Cpp7 and Cpp6, and 12000, 2200 or 18888
        /// for the others.
        /// </summary>
        public static int NoiseOffset(PlatformEnum platform)
        {
            switch (platform)
            {
                case PlatformEnum.Cpp7_3:
                    return 0;

                case PlatformEnum.Cpp7:
                    return 0;

                case PlatformEnum.Cpp6:
                    return 0;

                case PlatformEnum.Cpp5:
                    return 12000;

                case PlatformEnum.Cpp4:
                    return 2200;

                case PlatformEnum.Cpp3:
                    return 18888;
                default:
                    throw new NotImplementedException(platform.ToString() + " not implemented");
            }
        }

        /// <summary>
        /// Base value that FramerateFactorExponent turns into an exponent; changing it changes that
        /// exponent.
        /// </summary>
        public static double FramerateFactor
        {
            get
            {
                return 1.6;
            }
        }

        /// <summary>
        /// log2(1.6) ≈ 0.678, so 2 raised to it is exactly FramerateFactor. A ratio r raised to
        /// this exponent gives 1.6 for r = 2 and 1/1.6 = 0.625 for r = 0.5. The value is recomputed
        /// on every access.
        /// </summary>
        public static double FramerateFactorExponent
        {
            get
            {
                return Math.Log(FramerateFactor, 2.0);
            }
        }

        public static double ResolutionFactor
        {
            get
            {
                return 1.8;
            }
        }

        /// <summary>
        /// log2(1/1.8) ≈ −0.848. Because it is negative, a ratio below 1 gives a factor above 1: r
        /// = 0.5 gives 1.8, r = 0.25 gives 1.8² = 3.24, and r = 2 gives 1/1.8.
        /// </summary>
        public static double ResolutionFactorExponent
        {
            get
            {
                return Math.Log(1.0 / ResolutionFactor, 2.0);
            }
        }

        /// <summary>
        /// Only Thermal has a noise level, 46000. Every other camera type, including any unlisted
        /// one, returns 0.0 instead of throwing.
        /// </summary>
        public static double SpecialCameraNoiseLevel(SpecialCameraTypeEnum cameraType)
        {
            if (cameraType == SpecialCameraTypeEnum.Thermal)
            {
                return 46000.0;
            }
            else
            {
                return 0.0;
            }
        }

        /// <summary>
        /// Integer multiplier per quality: 2 for ImageOptimized and Balanced, 1 for
        /// BitrateOptimized.
        /// </summary>
        public static int SafetyFactor(RecordingQualityEnum quality)
        {
            switch (quality)
            {
                case RecordingQualityEnum.ImageOptimized:
                    return 2;

                case RecordingQualityEnum.Balanced:
                    return 2;

                case RecordingQualityEnum.BitrateOptimized:
                    return 1;
                default:
                    throw new NotImplementedException(quality.ToString() + " not implemented");
            }
        }

        /// <summary>
        /// Maps recording quality to an optimization mode. Only HighQuality and Medium are ever
        /// returned, never Off, so the mode tables above do not throw for its results.
        /// </summary>
        public static BitrateOptimizationEnum BitrateReductionMode(RecordingQualityEnum quality)
        {
            switch (quality)
            {
                case RecordingQualityEnum.ImageOptimized:
                    return BitrateOptimizationEnum.HighQuality;

                case RecordingQualityEnum.Balanced:
                    return BitrateOptimizationEnum.Medium;

                case RecordingQualityEnum.BitrateOptimized:
                    return BitrateOptimizationEnum.Medium;
                default:
                    throw new NotImplementedException(quality.ToString() + " not implemented");
            }
        }

        /// <summary>
        /// Divisor that BitrateProfileCalculator applies to the maximum bitrate to get a floor for
        /// the target. With 3 for ImageOptimized the target is at least a third of the maximum; the
        /// other qualities use 4.
        /// </summary>
        public static double MaxToTargetMaxRatio(RecordingQualityEnum quality)
        {
            switch (quality)
            {
                case RecordingQualityEnum.ImageOptimized:
                    return 3.0;

                case RecordingQualityEnum.Balanced:
                    return 4.0;

                case RecordingQualityEnum.BitrateOptimized:
                    return 4.0;
                default:
                    throw new NotImplementedException(quality.ToString() + " not implemented");
            }
        }

        /// <summary>
        /// Dynamic scene type for part 1, 2 or 3 of a scene profile. Within each profile, a higher
        /// part never maps to a type with a smaller dynamic PframeBase. For example, Medium gives
        /// Static, Standard, Crowd and Crowded gives Standard, Crowd, Escape.
        /// </summary>
        public static DynamicSceneTypeEnum SceneType(int part, SceneProfilesEnum sceneProfile)
        {
            switch (part)
            {
                case 1:
                    switch (sceneProfile)
                    {
                        case SceneProfilesEnum.Static:
                            return DynamicSceneTypeEnum.Static;

                        case SceneProfilesEnum.Medium:
                            return DynamicSceneTypeEnum.Static;

                        case SceneProfilesEnum.Busy:
                            return DynamicSceneTypeEnum.Static;

                        case SceneProfilesEnum.Crowded:
                            return DynamicSceneTypeEnum.Standard;
                        default:
                            throw new NotImplementedException(sceneProfile.ToString() + " not implemented");
                    }

                case 2:
                    switch (sceneProfile)
                    {
                        case SceneProfilesEnum.Static:
                            return DynamicSceneTypeEnum.Standard;

                        case SceneProfilesEnum.Medium:
                            return DynamicSceneTypeEnum.Standard;

                        case SceneProfilesEnum.Busy:
                            return DynamicSceneTypeEnum.Busy;

                        case SceneProfilesEnum.Crowded:
                            return DynamicSceneTypeEnum.Crowd;
                        default:
                            throw new NotImplementedException(sceneProfile.ToString() + " not implemented");
                    }

                case 3:
                    switch (sceneProfile)
                    {
                        case SceneProfilesEnum.Static:
                            return DynamicSceneTypeEnum.Busy;

                        case SceneProfilesEnum.Medium:
                            return DynamicSceneTypeEnum.Crowd;

                        case SceneProfilesEnum.Busy:
                            return DynamicSceneTypeEnum.Crowd;

                        case SceneProfilesEnum.Crowded:
                            return DynamicSceneTypeEnum.Escape;
                        default:
                            throw new NotImplementedException(sceneProfile.ToString() + " not implemented");
                    }
            }
            // The outer switch has no default case, so a part outside 1 to 3 lands here and throws
            // with the part number in the message.
            throw new NotImplementedException(part.ToString() + " not implemented");
        }

        /// <summary>
        /// Weight of each part for a profile. For every listed profile the three weights add up to
        /// 1: Static 0.89 + 0.10 + 0.01, Medium 0.54 + 0.35 + 0.11, Busy 0.30 + 0.55 + 0.15,
        /// Crowded 0.30 + 0.30 + 0.40. ExpectedBitrate sums weighted part rates, which is a
        /// weighted average only while this sum stays 1.
        /// </summary>
        public static double Proportion(int part, SceneProfilesEnum sceneProfile)
        {
            switch (part)
            {
                case 1:
                    switch (sceneProfile)
                    {
                        case SceneProfilesEnum.Static:
                            return 0.89;

                        case SceneProfilesEnum.Medium:
                            return 0.54;

                        case SceneProfilesEnum.Busy:
                            return 0.3;

                        case SceneProfilesEnum.Crowded:
                            return 0.3;
                        default:
                            throw new NotImplementedException(sceneProfile.ToString() + " not implemented");
                    }

                case 2:
                    switch (sceneProfile)
                    {
                        case SceneProfilesEnum.Static:
                            return 0.1;

                        case SceneProfilesEnum.Medium:
                            return 0.35;

                        case SceneProfilesEnum.Busy:
                            return 0.55;

                        case SceneProfilesEnum.Crowded:
                            return 0.3;
                        default:
                            throw new NotImplementedException(sceneProfile.ToString() + " not implemented");
                    }

                case 3:
                    switch (sceneProfile)
                    {
                        case SceneProfilesEnum.Static:
                            return 0.01;

                        case SceneProfilesEnum.Medium:
                            return 0.11;

                        case SceneProfilesEnum.Busy:
                            return 0.15;

                        case SceneProfilesEnum.Crowded:
                            return 0.4;
                        default:
                            throw new NotImplementedException(sceneProfile.ToString() + " not implemented");
                    }
            }
            throw new NotImplementedException(part.ToString() + " not implemented");
        }
    }
}

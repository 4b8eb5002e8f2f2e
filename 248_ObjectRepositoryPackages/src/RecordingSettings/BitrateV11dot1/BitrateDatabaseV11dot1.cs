/*
 * Holds the fixed coefficient tables of a bitrate model. They cover the reference frame size and
 * frame rate, GOP spacing, per-scene frame and noise base sizes in bits, per-optimization-mode
 * scaling factors, per-platform characteristics and recording-quality settings. Every member is a
 * static lookup, and nothing is stored or changed, so calls can come in any order. Most members
 * switch on one enum, return a constant, and throw NotImplementedException for any value that has
 * no case. SceneType and Proportion work as a pair: together they split each scene profile into
 * three weighted parts. BitrateProfileCalculatorV11dot1 uses them, and the quality and platform
 * tables, to blend and clamp the per-part rates.
 */
using System;

namespace ObjectRepository.Packages.RecordingSettings.BitrateV11dot1
{
    /// <summary>
    /// Apart from the two exponent properties, each member returns a literal or an enum constant
    /// chosen by case. Adding a member to one of these enums means adding a case to every switch on
    /// it, or that lookup throws.
    /// </summary>
    internal static class BitrateDatabaseV11dot1
    {
        /********************************/
        /* Video Framerate and Toolchain*/
        /********************************/
        #region Framerates and GOP structures

        // reference frame base is 1080p / 30 frames per second
        public static int FrameBaseWidth
        {
            get { return 1920; }
        }

        /// <summary>
        /// Together with FrameBaseWidth this gives a reference area of 1920 × 1080 = 2,073,600
        /// pixels.
        /// </summary>
        public static int FrameBaseHeight
        {
            get { return 1080; }
        }

        /// <summary>
        /// FramerateFactor and its exponent further down are stated relative to this base rate.
        /// </summary>
        public static int FramerateBase
        {
            get { return 30; }
        }

        /// <summary>
        /// P-frame distance for each GOP structure
        /// </summary>
        public static int PframeDistance(GopStructureEnum gop)
        {
            // In every case the result is one more than BframeDistance for the same structure.
            switch (gop)
            {
                case GopStructureEnum.IP:
                    return 1;
                case GopStructureEnum.IBP:
                    return 2;
                case GopStructureEnum.IBBP:
                    return 3;
                default:
                    // Any GopStructureEnum value without a case ends here, including an integer
                    // cast to the enum. The message carries the value's name, or its number if it
                    // has no name.
                    throw new NotImplementedException(gop + " not implemented");
            }
        }

        /// <summary>
        /// B-frame distance for each GOP structure
        /// </summary>
        public static int BframeDistance(GopStructureEnum gop)
        {
            // Each result is PframeDistance minus one and matches the count of B letters in the
            // structure's name, so IP gives zero.
            switch (gop)
            {
                case GopStructureEnum.IP:
                    return 0;
                case GopStructureEnum.IBP:
                    return 1;
                case GopStructureEnum.IBBP:
                    return 2;
                default:
                    throw new NotImplementedException(gop + " not implemented");
            }
        }

        #endregion

        /********************************/
        /*   Scene specific parameters  */
        /********************************/
        #region Scene base size in bits

        public static double IframeBase(StaticSceneTypeEnumV11dot1 sceneType)
        {
            // Scene complexity sets the I-frame size. Complex at 500000 bits is about 2.6 times
            // Plain at 190000 (500000 / 190000 ≈ 2.63).
            switch (sceneType)
            {
                case StaticSceneTypeEnumV11dot1.Complex:
                    return 500000.0;
                case StaticSceneTypeEnumV11dot1.Normal:
                    return 300000.0;
                case StaticSceneTypeEnumV11dot1.Plain:
                    return 190000.0;
                default:
                    throw new NotImplementedException(sceneType + " not implemented");
            }
        }

        public static double PframeBase(StaticSceneTypeEnumV11dot1 sceneType)
        {
            // Returns 125 for every static scene type, so only the I-frame base varies with
            // complexity. An unknown value still throws rather than defaulting.
            switch (sceneType)
            {
                case StaticSceneTypeEnumV11dot1.Complex:
                    return 125;
                case StaticSceneTypeEnumV11dot1.Normal:
                    return 125;
                case StaticSceneTypeEnumV11dot1.Plain:
                    return 125;
                default:
                    throw new NotImplementedException(sceneType + " not implemented");
            }
        }

        public static double BframeBase(StaticSceneTypeEnumV11dot1 sceneType)
        {
            // Also 125 for each known type. This overload is picked for a
            // StaticSceneTypeEnumV11dot1 argument; the one with the same name further down is
            // picked for a DynamicSceneTypeEnumV11dot1.
            switch (sceneType)
            {
                case StaticSceneTypeEnumV11dot1.Complex:
                    return 125;
                case StaticSceneTypeEnumV11dot1.Normal:
                    return 125;
                case StaticSceneTypeEnumV11dot1.Plain:
                    return 125;
                default:
                    throw new NotImplementedException(sceneType + " not implemented");
            }
        }
        #endregion

        #region Noise base size size in bits

        public static double IframeNoiseBase(StaticSceneTypeEnumV11dot1 sceneType)
        {
            // Halves at each step down in complexity: 400, then 200, then 100.
            switch (sceneType)
            {
                case StaticSceneTypeEnumV11dot1.Complex:
                    return 400;
                case StaticSceneTypeEnumV11dot1.Normal:
                    return 200;
                case StaticSceneTypeEnumV11dot1.Plain:
                    return 100;
                default:
                    throw new NotImplementedException(sceneType + " not implemented");
            }
        }

        public static double PframeNoiseBaseFactor(StaticSceneTypeEnumV11dot1 sceneType)
        {
            // Returns 0.5 for each known scene type, so the scene type changes nothing here. The
            // switch still throws on an unknown type.
            switch (sceneType)
            {
                case StaticSceneTypeEnumV11dot1.Complex:
                    return 0.5;
                case StaticSceneTypeEnumV11dot1.Normal:
                    return 0.5;
                case StaticSceneTypeEnumV11dot1.Plain:
                    return 0.5;
                default:
                    throw new NotImplementedException(sceneType + " not implemented");
            }
        }

        public static double BframeNoiseBase(StaticSceneTypeEnumV11dot1 sceneType)
        {
            // Returns 0.25 for each known type, half the value of PframeNoiseBaseFactor.
            switch (sceneType)
            {
                case StaticSceneTypeEnumV11dot1.Complex:
                    return 0.25;
                case StaticSceneTypeEnumV11dot1.Normal:
                    return 0.25;
                case StaticSceneTypeEnumV11dot1.Plain:
                    return 0.25;
                default:
                    throw new NotImplementedException(sceneType + " not implemented");
            }
        }
        #endregion

        #region base frame sizes bits
        public static double PframeBase(DynamicSceneTypeEnumV11dot1 sceneType)
        {
            // Motion level sets this P-frame base. Static adds 0 bits, and the values rise through
            // Standard 2000, Busy 10000 and Crowd 15780 to Escape 34839. SceneType returns values
            // of this enum for each of a profile's three parts.
            switch (sceneType)
            {
                case DynamicSceneTypeEnumV11dot1.Static:
                    return 0;
                case DynamicSceneTypeEnumV11dot1.Standard:
                    return 2000;
                case DynamicSceneTypeEnumV11dot1.Busy:
                    return 10000;
                case DynamicSceneTypeEnumV11dot1.Crowd:
                    return 15780;
                case DynamicSceneTypeEnumV11dot1.Escape:
                    return 34839;
                default:
                    throw new NotImplementedException(sceneType + " not implemented");
            }
        }

        public static double BframeBase(DynamicSceneTypeEnumV11dot1 sceneType)
        {
            // B-frame bases rise in the same order as the P-frame bases above and are smaller for
            // each type, e.g. Busy is 2500 against 10000, a quarter. Static is 0 in both tables.
            switch (sceneType)
            {
                case DynamicSceneTypeEnumV11dot1.Static:
                    return 0;
                case DynamicSceneTypeEnumV11dot1.Standard:
                    return 579;
                case DynamicSceneTypeEnumV11dot1.Busy:
                    return 2500;
                case DynamicSceneTypeEnumV11dot1.Crowd:
                    return 3964;
                case DynamicSceneTypeEnumV11dot1.Escape:
                    return 11264;
                default:
                    throw new NotImplementedException(sceneType + " not implemented");
            }
        }
        #endregion

        #region Dynamic Scene Noise Modifier
        public static double DynamicNoiseModifier(DynamicSceneTypeEnumV11dot1 sceneType)
        {
            // Starts at 1.0 for Static, rises to 1.4 for Standard, and stays at 2.0 from Busy
            // upward, so Busy, Crowd and Escape share one modifier.
            switch (sceneType)
            {
                case DynamicSceneTypeEnumV11dot1.Static:
                    return 1.0;
                case DynamicSceneTypeEnumV11dot1.Standard:
                    return 1.4;
                case DynamicSceneTypeEnumV11dot1.Busy:
                    return 2.0;
                case DynamicSceneTypeEnumV11dot1.Crowd:
                    return 2.0;
                case DynamicSceneTypeEnumV11dot1.Escape:
                    return 2.0;
                default:
                    throw new NotImplementedException(sceneType + " not implemented");
            }
        }
        #endregion

        /********************************/
        /*      Bitrate autofunction   */
        /********************************/
        #region BitrateGovernor autofunction

        // the length of the frame in the static component of the scene depends on
        // the bitrate governor
        public static double StaticScenePartOnIframes(BitrateOptimizationEnum mode)
        {
            // Every table in this region returns exactly 1.0 for Medium, and its values fall
            // strictly from MaximumQuality to MinimumBitrate. BitrateOptimizationEnum.Off has no
            // case in any of these switches, so it throws. BitrateReductionMode below never
            // returns Off, and its result is what BitrateProfileCalculatorV11dot1 hands to its
            // calculators.
            switch (mode)
            {
                case BitrateOptimizationEnum.MaximumQuality:
                    return 1.598820497;
                case BitrateOptimizationEnum.HighQuality:
                    return 1.264568584;
                case BitrateOptimizationEnum.Medium:
                    return 1.000000000;
                case BitrateOptimizationEnum.LowBitrate:
                    return 0.737495699;
                case BitrateOptimizationEnum.MinimumBitrate:
                    return 0.449790143;
                default:
                    throw new NotImplementedException(mode + " not implemented");
            }
        }

        public static double StaticScenePartOnPframes(BitrateOptimizationEnum mode)
        {
            switch (mode)
            {
                case BitrateOptimizationEnum.MaximumQuality:
                    return 5.16304690;
                case BitrateOptimizationEnum.HighQuality:
                    return 1.817451206;
                case BitrateOptimizationEnum.Medium:
                    return 1.000000000;
                case BitrateOptimizationEnum.LowBitrate:
                    return 0.607536232;
                case BitrateOptimizationEnum.MinimumBitrate:
                    return 0.336156697;
                default:
                    throw new NotImplementedException(mode + " not implemented");
            }
        }

        public static double StaticScenePartOnBframes(BitrateOptimizationEnum mode)
        {
            // The B-frame spread lies between the I-frame and P-frame tables: 3.574 / 0.364 ≈ 9.8.
            switch (mode)
            {
                case BitrateOptimizationEnum.MaximumQuality:
                    return 3.574297189;
                case BitrateOptimizationEnum.HighQuality:
                    return 1.514989293;
                case BitrateOptimizationEnum.Medium:
                    return 1.000000000;
                case BitrateOptimizationEnum.LowBitrate:
                    return 0.563786008;
                case BitrateOptimizationEnum.MinimumBitrate:
                    return 0.364069952;
                default:
                    throw new NotImplementedException(mode + " not implemented");
            }
        }

        public static double DynamicScenePartOnPframes(BitrateOptimizationEnum mode)
        {
            // The dynamic part on P frames scales far less steeply than the static part: 1.394 /
            // 0.404 ≈ 3.5, against about 15.
            switch (mode)
            {
                case BitrateOptimizationEnum.MaximumQuality:
                    return 1.394467359;
                case BitrateOptimizationEnum.HighQuality:
                    return 1.212366368;
                case BitrateOptimizationEnum.Medium:
                    return 1.000000000;
                case BitrateOptimizationEnum.LowBitrate:
                    return 0.628143626;
                case BitrateOptimizationEnum.MinimumBitrate:
                    return 0.403526832;
                default:
                    throw new NotImplementedException(mode + " not implemented");
            }
        }

        public static double DynamicScenePartOnBframes(BitrateOptimizationEnum mode)
        {
            // For B frames the dynamic spread is 1.738 / 0.303 ≈ 5.7, wider than for dynamic P
            // frames.
            switch (mode)
            {
                case BitrateOptimizationEnum.MaximumQuality:
                    return 1.737587794;
                case BitrateOptimizationEnum.HighQuality:
                    return 1.249793996;
                case BitrateOptimizationEnum.Medium:
                    return 1.000000000;
                case BitrateOptimizationEnum.LowBitrate:
                    return 0.509152114;
                case BitrateOptimizationEnum.MinimumBitrate:
                    return 0.302636607;
                default:
                    throw new NotImplementedException(mode + " not implemented");
            }
        }

        public static double BitrateGeneratedByNoise(BitrateOptimizationEnum mode)
        {
            // The steepest table of the region: 20 at MaximumQuality against 0.25 at
            // MinimumBitrate is an 80-fold range, with Medium at 1.0.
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
                    throw new NotImplementedException(mode + " not implemented");
            }
        }
        #endregion

        /********************************/
        /*   Platform Characterization  */
        /********************************/
        #region Platform Characterization

        #region H.264/H.265

        public static double VideoStandardFactor(VideoStandardEnumV11dot1 videostandard)
        {
            // H265 is taken at three quarters of the H264 factor. Any other standard added to the
            // enum throws until it gets a case.
            switch (videostandard)
            {
                case VideoStandardEnumV11dot1.H264:
                    return 1.0;
                case VideoStandardEnumV11dot1.H265:
                    return 0.75;
                default:
                    throw new NotImplementedException(videostandard + " not implemented");
            }
        }
        #endregion

        #region scene normalisation per platform

        public static double StaticNormFactor(PlatformEnumV11dot1 platform)
        {
            // Only Cpp4 and Cpp3 differ, at 1.6; every other platform returns 1.0.
            switch (platform)
            {
                case PlatformEnumV11dot1.Cpp14dot2:
                    return 1.0;
                case PlatformEnumV11dot1.Cpp14dot1:
                    return 1.0;
                case PlatformEnumV11dot1.Cpp13:
                    return 1.0;
                case PlatformEnumV11dot1.Cpp7_3:
                    return 1.0;
                case PlatformEnumV11dot1.Cpp7:
                    return 1.0;
                case PlatformEnumV11dot1.Cpp6:
                    return 1.0;
                case PlatformEnumV11dot1.Cpp5:
                    return 1.0;
                case PlatformEnumV11dot1.Cpp4:
                    return 1.6;
                case PlatformEnumV11dot1.Cpp3:
                    return 1.6;
                default:
                    throw new NotImplementedException(platform + " not implemented");
            }
        }

        public static double DynamicNormFactor(PlatformEnumV11dot1 platform)
        {
            // Unlike StaticNormFactor, no platform returns 1.0 here. Values run from 1.1
            // (Cpp14dot2 through Cpp7) up to 1.6 (Cpp4).
            switch (platform)
            {
                case PlatformEnumV11dot1.Cpp14dot2:
                    return 1.1;
                case PlatformEnumV11dot1.Cpp14dot1:
                    return 1.1;
                case PlatformEnumV11dot1.Cpp13:
                    return 1.1;
                case PlatformEnumV11dot1.Cpp7_3:
                    return 1.1;
                case PlatformEnumV11dot1.Cpp7:
                    return 1.1;
                case PlatformEnumV11dot1.Cpp6:
                    return 1.4;
                case PlatformEnumV11dot1.Cpp5:
                    return 1.2;
                case PlatformEnumV11dot1.Cpp4:
                    return 1.6;
                case PlatformEnumV11dot1.Cpp3:
                    return 1.4;
                default:
                    throw new NotImplementedException(platform + " not implemented");
            }
        }
        #endregion

        #region VBR/CBR

        public static int RateControlMode(PlatformEnumV11dot1 platform)
        {
            // BitrateProfileCalculatorV11dot1 branches on this code. With 0, the target follows
            // the blended expected rate and the maximum is twice it. With 1, the target follows
            // the expected rate, the maximum follows the highest scene-part rate, and a reduction
            // mode other than Off is reported. With 2, both target and maximum follow the highest
            // scene-part rate. Cpp5 alone returns 2, Cpp4 and Cpp3 return 0, and all others return
            // 1.
            switch (platform)
            {
                case PlatformEnumV11dot1.Cpp14dot2:
                    return 1;
                case PlatformEnumV11dot1.Cpp14dot1:
                    return 1;
                case PlatformEnumV11dot1.Cpp13:
                    return 1;
                case PlatformEnumV11dot1.Cpp7_3:
                    return 1;
                case PlatformEnumV11dot1.Cpp7:
                    return 1;
                case PlatformEnumV11dot1.Cpp6:
                    return 1;
                case PlatformEnumV11dot1.Cpp5:
                    return 2;
                case PlatformEnumV11dot1.Cpp4:
                    return 0;
                case PlatformEnumV11dot1.Cpp3:
                    return 0;
                default:
                    throw new NotImplementedException(platform + " not implemented");
            }
        }
        #endregion

        #region Max bitrate

        public static int MaxBitRate(PlatformEnumV11dot1 platform)
        {
            // This is the ceiling that TargetBitrate and MaximumBitrate clamp to. It is in the
            // same unit they return before their Kbs forms divide by 1000, so 32000000 reads as
            // 32000. Cpp7 is half its neighbours at 16000000, and Cpp5 and Cpp3 are lowest at
            // 6000000.
            switch (platform)
            {
                case PlatformEnumV11dot1.Cpp14dot2:
                    return 32000000;
                case PlatformEnumV11dot1.Cpp14dot1:
                    return 32000000;
                case PlatformEnumV11dot1.Cpp13:
                    return 32000000;
                case PlatformEnumV11dot1.Cpp7_3:
                    return 32000000;
                case PlatformEnumV11dot1.Cpp7:
                    return 16000000;
                case PlatformEnumV11dot1.Cpp6:
                    return 32000000;
                case PlatformEnumV11dot1.Cpp5:
                    return 6000000;
                case PlatformEnumV11dot1.Cpp4:
                    return 12000000;
                case PlatformEnumV11dot1.Cpp3:
                    return 6000000;
                default:
                    throw new NotImplementedException(platform + " not implemented");
            }
        }
        #endregion

        #region Noise offset

        public static int NoiseOffset(PlatformEnumV11dot1 platform)
        {
            // Nonzero only for Cpp5 (12000), Cpp4 (2200) and Cpp3 (18888). It is returned as int,
            // unlike the double noise bases above.
            switch (platform)
            {
                case PlatformEnumV11dot1.Cpp14dot2:
                    return 0;
                case PlatformEnumV11dot1.Cpp14dot1:
                    return 0;
                case PlatformEnumV11dot1.Cpp13:
                    return 0;
                case PlatformEnumV11dot1.Cpp7_3:
                    return 0;
                case PlatformEnumV11dot1.Cpp7:
                    return 0;
                case PlatformEnumV11dot1.Cpp6:
                    return 0;
                case PlatformEnumV11dot1.Cpp5:
                    return 12000;
                case PlatformEnumV11dot1.Cpp4:
                    return 2200;
                case PlatformEnumV11dot1.Cpp3:
                    return 18888;
                default:
                    throw new NotImplementedException(platform + " not implemented");
            }
        }
        #endregion

        #endregion

        #region Framerate regarding the based framerate is 30 FPS
        public static double FramerateFactor
        {
            get { return 1.0; }
        }

        public static double FramerateFactorExponent
        {
            // Math.Log of 1.0 in base 2 is 0, so the exponent is 0 while FramerateFactor stays at
            // 1.0. A factor of 2.0 would give 1.
            get { return Math.Log(FramerateFactor, 2); }
        }
        #endregion

        #region Resolution regarding the based resolution is (1920 * 1080)
        /// <summary>
        /// One notch lower will increases resolution factor with 1.96
        /// One notch higher will decrease resolution factor with 1.96
        /// </summary>
        public static double ResolutionFactor
        {
            get { return 1.96; }
        }

        public static double ResolutionFactorExponent
        {
            // log2(1 / 1.96) = log2(0.5102) ≈ -0.971. The exponent is negative whenever
            // ResolutionFactor is above 1, and it is recomputed on each read.
            get { return (Math.Log((double)1.0 / ResolutionFactor, 2)); }
        }
        #endregion

        #region Special camera types
        public static double SpecialCameraNoiseLevel(SpecialCameraTypeEnumV11dot1 cameraType)
        {
            // Only Thermal gets a noise level. Every other value returns 0.0, including values
            // with no enum name, instead of throwing as the switch-based tables do.
            if (cameraType == SpecialCameraTypeEnumV11dot1.Thermal)
            {
                return 46000;
            }
            return 0.0;
        }
        #endregion

        #region Recording quality
        public static int SafetyFactor(RecordingQualityEnumV11dot1 quality)
        {
            // BitrateProfileCalculatorV11dot1 multiplies both its target and its maximum by this
            // before clamping. ImageOptimized and Balanced therefore double both, while
            // BitrateOptimized leaves them as computed.
            switch (quality)
            {
                case RecordingQualityEnumV11dot1.ImageOptimized:
                    return 2;
                case RecordingQualityEnumV11dot1.Balanced:
                    return 2;
                case RecordingQualityEnumV11dot1.BitrateOptimized:
                    return 1;
                default:
                    throw new NotImplementedException(quality + " not implemented");
            }
        }

        public static BitrateOptimizationEnum BitrateReductionMode(RecordingQualityEnumV11dot1 quality)
        {
            // Only HighQuality or Medium comes back, never Off, so the result can always be looked
            // up in the mode tables above. Balanced and BitrateOptimized share Medium and the same
            // ratio below, so they differ only through SafetyFactor.
            switch (quality)
            {
                case RecordingQualityEnumV11dot1.ImageOptimized:
                    return BitrateOptimizationEnum.HighQuality;
                case RecordingQualityEnumV11dot1.Balanced:
                    return BitrateOptimizationEnum.Medium;
                case RecordingQualityEnumV11dot1.BitrateOptimized:
                    return BitrateOptimizationEnum.Medium;
                default:
                    throw new NotImplementedException(quality + " not implemented");
            }
        }

        public static double MaxToTargetMaxRatio(RecordingQualityEnumV11dot1 quality)
        {
            // TargetBitrate never falls below MaximumBitrate divided by this ratio, apart from
            // rounding. For example, with ratio 4 and a maximum of 8000000 the floor is 2000000.
            switch (quality)
            {
                case RecordingQualityEnumV11dot1.ImageOptimized:
                    return 3.0;
                case RecordingQualityEnumV11dot1.Balanced:
                    return 4.0;
                case RecordingQualityEnumV11dot1.BitrateOptimized:
                    return 4.0;
                default:
                    throw new NotImplementedException(quality + " not implemented");
            }
        }
        #endregion

        /********************************/
        /*   Scene Profiles             */
        /********************************/
        #region Scene Profiles

        public static DynamicSceneTypeEnumV11dot1 SceneType(int part, SceneProfilesEnumV11dot1 sceneProfile)
        {
            // Maps part 1, 2 or 3 of a profile to a dynamic scene type whose P-frame base rises
            // from part 1 to part 3 for every profile. For example, Crowded runs Standard, Crowd,
            // Escape, and Static runs Static, Standard, Busy. Any other part number throws, so
            // callers must stay within 1 to 3.
            switch (part)
            {
                case 1:
                    switch (sceneProfile)
                    {
                        case SceneProfilesEnumV11dot1.Static:
                            return DynamicSceneTypeEnumV11dot1.Static;
                        case SceneProfilesEnumV11dot1.Medium:
                            return DynamicSceneTypeEnumV11dot1.Static;
                        case SceneProfilesEnumV11dot1.Busy:
                            return DynamicSceneTypeEnumV11dot1.Static;
                        case SceneProfilesEnumV11dot1.Crowded:
                            return DynamicSceneTypeEnumV11dot1.Standard;
                        default:
                            throw new NotImplementedException(sceneProfile + " not implemented");
                    }
                case 2:
                    switch (sceneProfile)
                    {
                        case SceneProfilesEnumV11dot1.Static:
                            return DynamicSceneTypeEnumV11dot1.Standard;
                        case SceneProfilesEnumV11dot1.Medium:
                            return DynamicSceneTypeEnumV11dot1.Standard;
                        case SceneProfilesEnumV11dot1.Busy:
                            return DynamicSceneTypeEnumV11dot1.Busy;
                        case SceneProfilesEnumV11dot1.Crowded:
                            return DynamicSceneTypeEnumV11dot1.Crowd;
                        default:
                            throw new NotImplementedException(sceneProfile + " not implemented");
                    }
                case 3:
                    switch (sceneProfile)
                    {
                        case SceneProfilesEnumV11dot1.Static:
                            return DynamicSceneTypeEnumV11dot1.Busy;
                        case SceneProfilesEnumV11dot1.Medium:
                            return DynamicSceneTypeEnumV11dot1.Crowd;
                        case SceneProfilesEnumV11dot1.Busy:
                            return DynamicSceneTypeEnumV11dot1.Crowd;
                        case SceneProfilesEnumV11dot1.Crowded:
                            return DynamicSceneTypeEnumV11dot1.Escape;
                        default:
                            throw new NotImplementedException(sceneProfile + " not implemented");
                    }
                default:
                    throw new NotImplementedException(part + " not implemented");
            }
        }

        public static double Proportion(int part, SceneProfilesEnumV11dot1 sceneProfile)
        {
            // For every profile the three weights add up to 1.00, e.g. Static is 0.89 + 0.10 +
            // 0.01 and Crowded is 0.30 + 0.30 + 0.40. The blended ExpectedBitrate is therefore a
            // weighted average of the part rates, not a sum.
            switch (part)
            {
                case 1:
                    switch (sceneProfile)
                    {
                        case SceneProfilesEnumV11dot1.Static:
                            return 0.89;
                        case SceneProfilesEnumV11dot1.Medium:
                            return 0.54;
                        case SceneProfilesEnumV11dot1.Busy:
                            return 0.30;
                        case SceneProfilesEnumV11dot1.Crowded:
                            return 0.30;
                        default:
                            throw new NotImplementedException(sceneProfile + " not implemented");
                    }
                case 2:
                    switch (sceneProfile)
                    {
                        case SceneProfilesEnumV11dot1.Static:
                            return 0.10;
                        case SceneProfilesEnumV11dot1.Medium:
                            return 0.35;
                        case SceneProfilesEnumV11dot1.Busy:
                            return 0.55;
                        case SceneProfilesEnumV11dot1.Crowded:
                            return 0.30;
                        default:
                            throw new NotImplementedException(sceneProfile + " not implemented");
                    }
                case 3:
                    switch (sceneProfile)
                    {
                        case SceneProfilesEnumV11dot1.Static:
                            return 0.01;
                        case SceneProfilesEnumV11dot1.Medium:
                            return 0.11;
                        case SceneProfilesEnumV11dot1.Busy:
                            return 0.15;
                        case SceneProfilesEnumV11dot1.Crowded:
                            return 0.40;
                        default:
                            throw new NotImplementedException(sceneProfile + " not implemented");
                    }
                default:
                    // Uses the same part range as SceneType, since the profile calculator pairs
                    // SceneType(n, …) with Proportion(n, …) for each n.
                    throw new NotImplementedException(part + " not implemented");
            }
        }
        #endregion
    }
}

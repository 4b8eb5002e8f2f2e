/*
 * Derives target and maximum recording bitrates for one camera setup by splitting a scene profile
 * into three parts. Each part gets its own BitrateCalculatorV11dot1, built from identical encoder
 * settings but with the dynamic scene type that BitrateDatabaseV11dot1.SceneType picks for that
 * part. ExpectedBitrate blends the three BitratePerSec results by Proportion, and MaxTargetBitrate
 * takes the largest of them. TargetBitrate and MaximumBitrate choose between these according to
 * the platform's RateControlMode, scale by SafetyFactor and clamp to MaxBitRate. Nothing is
 * cached: every property read queries the calculators again.
 */
using System;

namespace ObjectRepository.Packages.RecordingSettings.BitrateV11dot1
{
    internal class BitrateProfileCalculatorV11dot1
    {
        #region Ctor
        public BitrateProfileCalculatorV11dot1(
            SceneProfilesEnumV11dot1 sceneProfile,
            RecordingQualityEnumV11dot1 recordingQuality,
            SpecialCameraTypeEnumV11dot1 specialCameraType,
            StaticSceneTypeEnumV11dot1 staticSceneType,
            GopStructureEnum gop,
            int iframeDistance,
            int framerate,
            int width,
            int height,
            VideoStandardEnumV11dot1 videoStandard,
            PlatformEnumV11dot1 platform
            )
        {
            // The properties are assigned before the calculators are built because the calculator
            // arguments read the properties, not the parameters. Moving these assignments later
            // would pass default values.
            SceneProfile = sceneProfile;
            RecordingQuality = recordingQuality;
            SpecialCameraType = specialCameraType;
            StaticSceneType = staticSceneType;

            Gop = gop;
            IframeDistance = iframeDistance;
            Framerate = framerate;
            Width = width;
            Height = height;
            VideoStandard = videoStandard;
            Platform = platform;

            // The three calculators differ only in the part number given to SceneType. SceneType
            // and BitrateReductionMode throw here for an unhandled profile or quality, so bad
            // input fails at construction.
            calculator1 = new BitrateCalculatorV11dot1(
                                            IframeDistance,
                                            Framerate,
                                            Width,
                                            Height,
                                            Gop,
                                            VideoStandard,
                                            Platform,
                                            StaticSceneType,
                                            BitrateDatabaseV11dot1.SceneType(1, SceneProfile),
                                            BitrateDatabaseV11dot1.BitrateReductionMode(RecordingQuality),
                                            SpecialCameraType);

            calculator2 = new BitrateCalculatorV11dot1(
                                            IframeDistance,
                                            Framerate,
                                            Width,
                                            Height,
                                            Gop,
                                            VideoStandard,
                                            Platform,
                                            StaticSceneType,
                                            BitrateDatabaseV11dot1.SceneType(2, SceneProfile),
                                            BitrateDatabaseV11dot1.BitrateReductionMode(RecordingQuality),
                                            SpecialCameraType);

            calculator3 = new BitrateCalculatorV11dot1(
                                            IframeDistance,
                                            Framerate,
                                            Width,
                                            Height,
                                            Gop,
                                            VideoStandard,
                                            Platform,
                                            StaticSceneType,
                                            BitrateDatabaseV11dot1.SceneType(3, SceneProfile),
                                            BitrateDatabaseV11dot1.BitrateReductionMode(RecordingQuality),
                                            SpecialCameraType);
        }
        #endregion

        public SceneProfilesEnumV11dot1 SceneProfile { get; }
        public RecordingQualityEnumV11dot1 RecordingQuality { get; }
        public SpecialCameraTypeEnumV11dot1 SpecialCameraType { get; }

        public StaticSceneTypeEnumV11dot1 StaticSceneType { get; }
        public GopStructureEnum Gop { get; }
        public int IframeDistance { get; }
        public int Framerate { get; }
        public int Width { get; }
        public int Height { get; }
        public VideoStandardEnumV11dot1 VideoStandard { get; }
        public PlatformEnumV11dot1 Platform { get; }

        /// <summary>
        /// These fields are assigned only in the constructor, and each one models one scene part.
        /// </summary>
        private BitrateCalculatorV11dot1 calculator1;
        private BitrateCalculatorV11dot1 calculator2;
        private BitrateCalculatorV11dot1 calculator3;

        public double ExpectedBitrate
        {
            get
            {
                double result = 0;
                // With the Static profile this adds up to 0.89·r1 + 0.10·r2 + 0.01·r3.
                result += BitrateDatabaseV11dot1.Proportion(1, SceneProfile) * calculator1.BitratePerSec();
                result += BitrateDatabaseV11dot1.Proportion(2, SceneProfile) * calculator2.BitratePerSec();
                result += BitrateDatabaseV11dot1.Proportion(3, SceneProfile) * calculator3.BitratePerSec();
                return result;
            }
        }

        public int TargetBitrate
        {
            get
            {
                double value;
                // Modes 0 and 1 start from the blended rate; mode 2 starts from the busiest part.
                switch (BitrateDatabaseV11dot1.RateControlMode(Platform))
                {
                    case 0:
                    case 1:
                        value = ExpectedBitrate;
                        break;
                    case 2:
                        value = MaxTargetBitrate;
                        break;
                    default:
                        throw new NotImplementedException("not implemented RateControlMode " + BitrateDatabaseV11dot1.RateControlMode(Platform));
                }
                value *= BitrateDatabaseV11dot1.SafetyFactor(RecordingQuality);
                // The candidate acts as a floor on the target. In mode 0 it is at most 2/3 of
                // value (ratio 3) or 1/2 (ratio 4), so value wins whenever ExpectedBitrate is
                // positive.
                double candidate = MaximumBitrate;
                candidate /= BitrateDatabaseV11dot1.MaxToTargetMaxRatio(RecordingQuality);

                // Example, Balanced on Cpp14dot2 with expected 1000000 and busiest part 1500000:
                // value is 2000000 and the maximum is 3000000, so the candidate is 750000 and the
                // result is 2000000.
                return Min(BitrateDatabaseV11dot1.MaxBitRate(Platform), Max(value, candidate));
            }
        }

        public int TargetBitrateKbs
        {
            get
            {
                // Integer division truncates, so 1999999 becomes 1999.
                return TargetBitrate / 1000;
            }
        }

        public int MaximumBitrate
        {
            get
            {
                double value;
                if (BitrateDatabaseV11dot1.RateControlMode(Platform) == 0)
                {
                    // Without per-part maxima in mode 0, the ceiling is twice the blended rate.
                    value = 2.0 * ExpectedBitrate;
                }
                else
                {
                    value = MaxTargetBitrate;
                }

                value *= BitrateDatabaseV11dot1.SafetyFactor(RecordingQuality);

                double candidate = BitrateDatabaseV11dot1.MaxBitRate(Platform);
                // Because the cap is at most 32000000 for every platform, the rounded result
                // always fits in an int.
                return Min(value, candidate);
            }
        }

        public int MaximumBitrateKbs
        {
            get
            {
                return MaximumBitrate / 1000;
            }
        }

        public BitrateOptimizationEnum BitrateReductionMode
        {
            get
            {
                // Returns Off for modes 0 and 2, although the calculators were built with the
                // database mode either way.
                if (BitrateDatabaseV11dot1.RateControlMode(Platform) == 1)
                {
                    return BitrateDatabaseV11dot1.BitrateReductionMode(RecordingQuality);
                }
                return BitrateOptimizationEnum.Off;
            }
        }

        public int AveragingPeriod
        {
            get
            {
                // Nonzero only on mode-1 platforms, because the database mapping never yields Off.
                if (BitrateReductionMode != BitrateOptimizationEnum.Off)
                {
                    return 3600 * 24; //86400sec = 24h
                }
                return 0;
            }
        }

        private double MaxTargetBitrate
        {
            get
            {
                double value1 = calculator1.BitratePerSec();
                double value2 = calculator2.BitratePerSec();
                double value3 = calculator3.BitratePerSec();

                // The result is already rounded to a whole number by the three-argument Max.
                return Max(value1, value2, value3);
            }
        }

        /// <summary>
        /// Returns the smaller argument rounded half up, e.g. 1234.5 becomes 1235. On a tie, b is
        /// returned, which equals a.
        /// </summary>
        private static int Min(double a, double b)
        {
            if (a < b)
            {
                return (int)(a + 0.5); //integer rounding
            }

            return (int)(b + 0.5); //integer rounding
        }

        /// <summary>
        /// Returns a double yet rounds like the int overloads, so TargetBitrate's Max(value,
        /// candidate) is whole before Min rounds it again.
        /// </summary>
        private static double Max(double a, double b)
        {
            if (a >= b)
            {
                return (int)(a + 0.5); //integer rounding
            }

            return (int)(b + 0.5); //integer rounding
        }

        /// <summary>
        /// On ties the earlier argument wins through &gt;=, which gives the same value either way.
        /// </summary>
        private static int Max(double a, double b, double c)
        {
            if (a >= b)
            {
                if (a >= c)
                {
                    return (int)(a + 0.5); //integer rounding
                }

                return (int)(c + 0.5); //integer rounding
            }

            if (b >= c)
            {
                return (int)(b + 0.5); //integer rounding
            }

            return (int)(c + 0.5); //integer rounding
        }
    }
}

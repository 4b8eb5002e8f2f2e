/*
 * Estimates a target and a maximum bitrate for a scene profile by splitting the profile into three
 * parts, each modelled by its own BitrateCalculator. ExpectedBitrate averages the three per-second
 * rates by the part weights, and MaxTargetBitrate takes the largest of them. The platform's
 * rate-control mode decides which of these feeds TargetBitrate and MaximumBitrate; both are then
 * scaled by a quality safety factor and capped by the platform ceiling. The settings are fixed at
 * construction and nothing is cached, so each property read recomputes all three calculators.
 */
using System;

namespace ObjectRepository.Packages.RecordingSettings.Bitrate
{
    internal class BitrateProfileCalculator
    {
        /// <summary>
        /// One calculator per part. The three get identical settings except for the dynamic scene
        /// type that BitrateDatabase.SceneType returns for parts 1, 2 and 3.
        /// </summary>
        BitrateCalculator calculator1;
        BitrateCalculator calculator2;
        BitrateCalculator calculator3;

        public BitrateProfileCalculator(SceneProfilesEnum sceneProfile, RecordingQualityEnum recordingQuality, SpecialCameraTypeEnum specialCameraType, StaticSceneTypeEnum staticSceneType, GopStructureEnum gop, int iframeDistance, int framerate, int width, int height, VideoStandardEnum videoStandard, PlatformEnum platform)
        {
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
            // The scene types and the reduction mode are resolved here, so an unlisted profile or
            // quality throws from the constructor rather than from a later property read. The
            // reduction mode comes from the quality alone, whatever the platform's rate-control
            // mode.
            calculator1 = new BitrateCalculator(IframeDistance, Framerate, Width, Height, Gop, VideoStandard, Platform, StaticSceneType, BitrateDatabase.SceneType(1, SceneProfile), BitrateDatabase.BitrateReductionMode(RecordingQuality), SpecialCameraType);
            calculator2 = new BitrateCalculator(IframeDistance, Framerate, Width, Height, Gop, VideoStandard, Platform, StaticSceneType, BitrateDatabase.SceneType(2, SceneProfile), BitrateDatabase.BitrateReductionMode(RecordingQuality), SpecialCameraType);
            calculator3 = new BitrateCalculator(IframeDistance, Framerate, Width, Height, Gop, VideoStandard, Platform, StaticSceneType, BitrateDatabase.SceneType(3, SceneProfile), BitrateDatabase.BitrateReductionMode(RecordingQuality), SpecialCameraType);
        }

        public SceneProfilesEnum SceneProfile
        {
            get;
        }

        public RecordingQualityEnum RecordingQuality
        {
            get;
        }

        public SpecialCameraTypeEnum SpecialCameraType
        {
            get;
        }

        public StaticSceneTypeEnum StaticSceneType
        {
            get;
        }

        public GopStructureEnum Gop
        {
            get;
        }

        public int IframeDistance
        {
            get;
        }

        public int Framerate
        {
            get;
        }

        public int Width
        {
            get;
        }

        public int Height
        {
            get;
        }

        public VideoStandardEnum VideoStandard
        {
            get;
        }

        public PlatformEnum Platform
        {
            get;
        }

        /// <summary>
        /// Weighted sum of the three part rates. For Medium with part rates of 1,000,000, 2,000,000
        /// and 4,000,000 it gives 540,000 + 700,000 + 440,000 = 1,680,000.
        /// </summary>
        public double ExpectedBitrate
        {
            get
            {
                double res = 0;
                res += BitrateDatabase.Proportion(1, SceneProfile) * calculator1.BitratePerSec();
                res += BitrateDatabase.Proportion(2, SceneProfile) * calculator2.BitratePerSec();
                res += BitrateDatabase.Proportion(3, SceneProfile) * calculator3.BitratePerSec();
                return res;
            }
        }

        public int TargetBitrate
        {
            get
            {
                double expectedbitrate;
                // Modes 0 and 1 start from the weighted average, mode 2 from the busiest part; any
                // other code throws.
                switch (BitrateDatabase.RateControlMode(Platform))
                {
                    case 0:
                        expectedbitrate = ExpectedBitrate;
                        break;
                    case 1:
                        expectedbitrate = ExpectedBitrate;
                        break;
                    case 2:
                        expectedbitrate = MaxTargetBitrate;
                        break;
                    default:
                        throw new NotImplementedException("not implemented RateControlMode " + BitrateDatabase.RateControlMode(Platform).ToString());
                }
                expectedbitrate *= BitrateDatabase.SafetyFactor(RecordingQuality);

                double maxbitrate = MaximumBitrate;
                // Floor derived from the maximum: dividing by 3 or 4 keeps the target within that
                // ratio of the maximum.
                maxbitrate /= BitrateDatabase.MaxToTargetMaxRatio(RecordingQuality);

                // Worked case: a safety-scaled expected bitrate of 2,000,000, a MaximumBitrate of
                // 6,000,000 and a ratio of 3 give Max(2,000,000, 2,000,000) = 2,000,000. Min with
                // the platform ceiling, 16,000,000 on Cpp7, keeps 2,000,000. Both helpers round
                // half up.
                return Min(BitrateDatabase.MaxBitRate(Platform), Max(expectedbitrate, maxbitrate));
            }
        }

        /// <summary>
        /// Integer division truncates, so 2,499,999 becomes 2499.
        /// </summary>
        public int TargetBitrateKbs
        {
            get
            {
                return TargetBitrate / 1000;
            }
        }

        public int MaximumBitrate
        {
            get
            {
                double expectedbitrate;
                // Mode 0 allows twice the average as the peak, while modes 1 and 2 use the busiest
                // part. The safety factor and the platform ceiling then apply as in TargetBitrate,
                // which itself reads this property.
                if (BitrateDatabase.RateControlMode(Platform) == 0)
                {
                    expectedbitrate = 2.0 * ExpectedBitrate;
                }
                else
                {
                    expectedbitrate = MaxTargetBitrate;
                }
                expectedbitrate *= BitrateDatabase.SafetyFactor(RecordingQuality);

                double hardwareMaxbitrate = BitrateDatabase.MaxBitRate(Platform);

                return Min(expectedbitrate, hardwareMaxbitrate);
            }
        }

        public int MaximumBitrateKbs
        {
            get
            {
                return MaximumBitrate / 1000;
            }
        }

        /// <summary>
        /// Returns the quality-based mode only on platforms with rate-control mode 1 and Off
        /// otherwise. The three calculators are built with the quality-based mode on every
        /// platform, regardless of this property.
        /// </summary>
        public BitrateOptimizationEnum BitrateReductionMode
        {
            get
            {
                if (BitrateDatabase.RateControlMode(Platform) == 1)
                {
                    return BitrateDatabase.BitrateReductionMode(RecordingQuality);
                }
                else
                {
                    return BitrateOptimizationEnum.Off;
                }
            }
        }

        /// <summary>
        /// 0 when the reduction mode is Off, otherwise a fixed 86400.
        /// </summary>
        public int AveragingPeriod
        {
            get
            {
                switch (BitrateReductionMode)
                {
                    case BitrateOptimizationEnum.Off:
                        return 0;

                    default:
                        return 86400;
                }
            }
        }

        /// <summary>
        /// Largest of the three part rates, already rounded to a whole number by the three-argument
        /// Max.
        /// </summary>
        double MaxTargetBitrate
        {
            get
            {
                double a = calculator1.BitratePerSec();
                double b = calculator2.BitratePerSec();
                double c = calculator3.BitratePerSec();
                return Max(a, b, c);
            }
        }

        /// <summary>
        /// Returns the smaller value, rounded half up by adding 0.5 and truncating toward zero.
        /// </summary>
        static int Min(double a, double b)
        {
            if (a < b)
            {
                return (int)(a + 0.5);
            }
            return (int)(b + 0.5);
        }

        /// <summary>
        /// Returns the larger value, rounded the same way but typed double, so TargetBitrate still
        /// passes a whole number into Min.
        /// </summary>
        static double Max(double a, double b)
        {
            if (a >= b)
            {
                return (int)(a + 0.5);
            }
            return (int)(b + 0.5);
        }

        /// <summary>
        /// Three-way maximum with the same rounding. Ties favour the earlier argument, which does
        /// not change the value.
        /// </summary>
        static int Max(double a, double b, double c)
        {
            if (a >= b)
            {
                if (a >= c)
                {
                    return (int)(a + 0.5);
                }
                return (int)(c + 0.5);
            }
            if (b >= c)
            {
                return (int)(b + 0.5);
            }
            return (int)(c + 0.5);
        }
    }
}

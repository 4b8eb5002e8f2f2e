/*
 * Estimates a video stream's bitrate per second from frame sizes and frame counts, using the
 * coefficient tables of BitrateDatabaseV11dot1. The sizes of I, P and B frames are each built from
 * a static-scene term, a dynamic term (P and B only) and a noise term. The per-second count of
 * each frame type comes from the framerate, the I-frame distance and the GOP structure.
 * BitratePerSec multiplies and sums these, then applies resolution and codec factors. All inputs
 * are fixed at construction and every method recomputes from them, so the methods can be called in
 * any order.
 */
using System;

namespace ObjectRepository.Packages.RecordingSettings.BitrateV11dot1
{
    internal class BitrateCalculatorV11dot1
    {
        public BitrateCalculatorV11dot1(int iframeDistance, int framerate, int width, int height, GopStructureEnum gop, VideoStandardEnumV11dot1 videoStandard, PlatformEnumV11dot1 platform, StaticSceneTypeEnumV11dot1 staticSceneType, DynamicSceneTypeEnumV11dot1 dynamicSceneType, BitrateOptimizationEnum bitRateReductionMode, SpecialCameraTypeEnumV11dot1 specialCameraType)
        {
            IframeDistance = iframeDistance;
            Framerate = framerate;
            Width = width;
            Height = height;
            Gop = gop;
            VideoStandard = videoStandard;
            Platform = platform;
            StaticSceneType = staticSceneType;
            DynamicSceneType = dynamicSceneType;
            BitRateReductionMode = bitRateReductionMode;
            SpecialCameraType = specialCameraType;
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

        public GopStructureEnum Gop
        {
            get;
        }

        public VideoStandardEnumV11dot1 VideoStandard
        {
            get;
        }

        public PlatformEnumV11dot1 Platform
        {
            get;
        }

        public StaticSceneTypeEnumV11dot1 StaticSceneType
        {
            get;
        }

        public DynamicSceneTypeEnumV11dot1 DynamicSceneType
        {
            get;
        }

        public BitrateOptimizationEnum BitRateReductionMode
        {
            get;
        }

        public SpecialCameraTypeEnumV11dot1 SpecialCameraType
        {
            get;
        }

        /// <summary>
        /// I-frame static part: base size for the scene type times the optimization-mode
        /// multiplier. The platform's static factor is applied afterwards, in IframeSize.
        /// </summary>
        double ModifiedFrameSizeIframeStaticScene()
        {
            var framesize = BitrateDatabaseV11dot1.IframeBase(StaticSceneType);
            framesize *= BitrateDatabaseV11dot1.StaticScenePartOnIframes(BitRateReductionMode);
            return framesize;
        }

        /// <summary>
        /// Noise level that all three noise parts start from. Thermal and Placeholder cameras use
        /// their own level only when it exceeds 0.5, so a level of 0 falls back to the I-frame
        /// noise base of the static scene type. Other camera types go straight to that fallback.
        /// </summary>
        double ModifiedNoiseOffset()
        {
            if (SpecialCameraType == SpecialCameraTypeEnumV11dot1.Thermal || SpecialCameraType == SpecialCameraTypeEnumV11dot1.Placeholder)
            {
                var specialCameraNoiseLevel = BitrateDatabaseV11dot1.SpecialCameraNoiseLevel(SpecialCameraType);
                if (specialCameraNoiseLevel > 0.5)
                {
                    return specialCameraNoiseLevel;
                }
            }
            return BitrateDatabaseV11dot1.IframeNoiseBase(StaticSceneType);
        }

        double ModifiedFrameSizeIframeNoisePart()
        {
            var framesize = ModifiedNoiseOffset();
            framesize *= BitrateDatabaseV11dot1.BitrateGeneratedByNoise(BitRateReductionMode);
            framesize *= BitrateDatabaseV11dot1.DynamicNoiseModifier(DynamicSceneType);
            framesize += BitrateDatabaseV11dot1.NoiseOffset(Platform);
            return framesize;
        }

        internal double IframeSize()
        {
            double framesize = ModifiedFrameSizeIframeNoisePart();
            framesize += BitrateDatabaseV11dot1.StaticNormFactor(Platform) * ModifiedFrameSizeIframeStaticScene();
            return framesize;
        }

        /// <summary>
        /// Unlike the I-frame static part, the P-frame static part is the bare table value, with
        /// neither the mode multiplier nor the platform factor.
        /// </summary>
        double ModifiedFrameSizePframeStaticScene()
        {
            var framesize = BitrateDatabaseV11dot1.PframeBase(StaticSceneType);
            return framesize;
        }

        /// <summary>
        /// Per-frame scaling for framerate. With r = Framerate / (PframeDistance × FramerateBase)
        /// and e = FramerateFactorExponent, the result is r^e / r, so the per-second P-frame
        /// bitrate grows as r^e rather than linearly. When Framerate equals PframeDistance ×
        /// FramerateBase the factor is 1. Halving the framerate gives 0.5^e × 2.
        /// </summary>
        double PframerateModifier()
        {
            double xxx = BitrateDatabaseV11dot1.PframeDistance(Gop);
            // xxx is a double, so this division is floating point even though Framerate is an int.
            var framesize = Math.Pow(Framerate / (xxx * BitrateDatabaseV11dot1.FramerateBase), BitrateDatabaseV11dot1.FramerateFactorExponent);
            framesize *= BitrateDatabaseV11dot1.FramerateBase * BitrateDatabaseV11dot1.PframeDistance(Gop);
            framesize /= Framerate;
            return framesize;
        }

        /// <summary>
        /// Dynamic part of a P frame: dynamic base × framerate scaling × mode multiplier × platform
        /// dynamic factor. A dynamic base of 0 makes the whole term 0.
        /// </summary>
        double ModifiedFrameSizePframeDynamicScene()
        {
            var framesize = BitrateDatabaseV11dot1.PframeBase(DynamicSceneType);
            framesize *= PframerateModifier();
            framesize *= BitrateDatabaseV11dot1.DynamicScenePartOnPframes(BitRateReductionMode);
            framesize *= BitrateDatabaseV11dot1.DynamicNormFactor(Platform);
            return framesize;
        }

        double ModifiedFrameSizePframeNoisePart()
        {
            var framesize = ModifiedNoiseOffset() * BitrateDatabaseV11dot1.PframeNoiseBaseFactor(StaticSceneType);
            framesize *= BitrateDatabaseV11dot1.BitrateGeneratedByNoise(BitRateReductionMode);
            framesize *= BitrateDatabaseV11dot1.DynamicNoiseModifier(DynamicSceneType);
            framesize += BitrateDatabaseV11dot1.NoiseOffset(Platform);
            return framesize;
        }

        internal double PframeSize()
        {
            double framesize = ModifiedFrameSizePframeStaticScene();
            framesize += ModifiedFrameSizePframeDynamicScene();
            framesize += ModifiedFrameSizePframeNoisePart();
            return framesize;
        }

        double ModifiedFrameSizeBframeStaticScene()
        {
            var framesize = BitrateDatabaseV11dot1.BframeBase(StaticSceneType);
            return framesize;
        }

        double BframerateModifier()
        {
            // Returning 0 when the B-frame distance is 0 avoids dividing by zero below, and it
            // zeroes the dynamic B-frame term.
            if (BitrateDatabaseV11dot1.BframeDistance(Gop) == 0)
            {
                return 0;
            }
            // The cast keeps this division in floating point.
            double xxx = (double)Framerate / (BitrateDatabaseV11dot1.BframeDistance(Gop) * BitrateDatabaseV11dot1.FramerateBase);
            var framesize = Math.Pow(xxx, BitrateDatabaseV11dot1.FramerateFactorExponent);
            framesize *= (BitrateDatabaseV11dot1.FramerateBase * BitrateDatabaseV11dot1.BframeDistance(Gop));
            framesize /= Framerate;
            return framesize;
        }

        double ModifiedFrameSizeBframeDynamicScene()
        {
            var framesize = BitrateDatabaseV11dot1.BframeBase(DynamicSceneType);
            framesize *= BframerateModifier();
            framesize *= BitrateDatabaseV11dot1.DynamicScenePartOnBframes(BitRateReductionMode);
            framesize *= BitrateDatabaseV11dot1.DynamicNormFactor(Platform);
            return framesize;
        }

        /// <summary>
        /// B-frame noise scales the noise level by BframeNoiseBase before the same multipliers and
        /// the unscaled platform offset.
        /// </summary>
        double ModifiedFrameSizeBframeNoisePart()
        {
            var framesize = BitrateDatabaseV11dot1.BframeNoiseBase(StaticSceneType) * ModifiedNoiseOffset();
            framesize *= BitrateDatabaseV11dot1.BitrateGeneratedByNoise(BitRateReductionMode);
            framesize *= BitrateDatabaseV11dot1.DynamicNoiseModifier(DynamicSceneType);
            framesize += BitrateDatabaseV11dot1.NoiseOffset(Platform);
            return framesize;
        }

        internal double BframeSize()
        {
            double framesize = ModifiedFrameSizeBframeStaticScene();
            framesize += ModifiedFrameSizeBframeDynamicScene();
            framesize += ModifiedFrameSizeBframeNoisePart();
            return framesize;
        }

        double IframesPerSec()
        {
            var framespeed = Framerate / (double)IframeDistance;
            return framespeed;
        }

        double PframesPerSec(GopStructureEnum gop)
        {
            // Non-I frames per second, divided by the P-frame spacing. With Framerate 30 and
            // IframeDistance 30 there are 29 such frames: 29 P frames for a spacing of 1, 14.5 for
            // 2 and about 9.67 for 3.
            var framespeed = (double)Framerate * (IframeDistance - 1) / IframeDistance;
            framespeed /= BitrateDatabaseV11dot1.PframeDistance(gop);
            return framespeed;
        }

        /// <summary>
        /// B frames per second use the same non-I frame count, but with divisors fixed in code
        /// rather than read from BframeDistance. IP gives none, IBP half and IBBP two thirds
        /// (÷1.5). With 29 non-I frames, IBP gives 14.5 and IBBP about 19.33; together with P-frame
        /// spacings of 2 and 3 these fill the 29.
        /// </summary>
        double BframesPerSec(GopStructureEnum gop)
        {
            switch (gop)
            {
                case GopStructureEnum.IP:
                    return 0;

                case GopStructureEnum.IBP:
                    {
                        var framespeed = (double)Framerate * (IframeDistance - 1) / IframeDistance;
                        framespeed /= 2;
                        return framespeed;
                    }

                case GopStructureEnum.IBBP:
                    {
                        var framespeed = (double)Framerate * (IframeDistance - 1) / IframeDistance;
                        framespeed /= 1.5;
                        return framespeed;
                    }
            }
            // Reached only for a GOP value not listed above.
            throw new NotImplementedException("GOP " + gop.ToString() + " is not implemented");
        }

        /// <summary>
        /// Frames per second × frame size × 8 treats the frame size as bytes and yields bits per
        /// second.
        /// </summary>
        public double BitrateIframesPerSec()
        {
            double framespeed = IframesPerSec();
            double iframesize = IframeSize();
            var bitrate = 1.0 * framespeed * iframesize * 8;
            return bitrate;
        }

        public double BitratePframesPerSec()
        {
            double framespeed = PframesPerSec(Gop);
            double pframesize = PframeSize();
            var bitrate = 1.0 * framespeed * pframesize * 8;
            return bitrate;
        }

        public double BitrateBframesPerSec()
        {
            double framespeed = BframesPerSec(Gop);
            double bframesize = BframeSize();
            var bitrate = 1.0 * framespeed * bframesize * 8;
            return bitrate;
        }

        /// <summary>
        /// Resolution scaling: (base area / actual area) raised to ResolutionFactorExponent, which
        /// gives 1 at the base area. The cast on the numerator makes the division floating point.
        /// </summary>
        double ResolutionModifier()
        {
            var framesize = Math.Pow((double)BitrateDatabaseV11dot1.FrameBaseWidth * BitrateDatabaseV11dot1.FrameBaseHeight / (Width * Height), BitrateDatabaseV11dot1.ResolutionFactorExponent);
            return framesize;
        }

        /// <summary>
        /// Total of the I, P and B bitrates, scaled once by resolution and codec. Each call
        /// recomputes every frame size and frame rate from the stored settings.
        /// </summary>
        public double BitratePerSec()
        {
            double bitrate = BitrateIframesPerSec();
            bitrate += BitratePframesPerSec();
            bitrate += BitrateBframesPerSec();
            bitrate *= ResolutionModifier();
            bitrate *= BitrateDatabaseV11dot1.VideoStandardFactor(VideoStandard);
            return bitrate;
        }
    }
}

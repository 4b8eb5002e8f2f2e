/*
 * Estimates a video stream's bitrate from encoder settings and scene descriptors. It models the
 * average size of I, P and B frames and weights each size by how many such frames occur per
 * second. Every coefficient comes from a BitrateDatabase lookup keyed by the stored settings; this
 * class only combines them. Frame sizes are built from a static-scene part, a dynamic-scene part
 * (P and B only) and a noise part. BitratePerSec then sums the per-type rates and scales the total
 * by resolution and video standard.
 */
using System;

namespace ObjectRepository.Packages.RecordingSettings.Bitrate
{
    /// <summary>
    /// Holds one fixed set of inputs with get-only properties, so every call on an instance gives
    /// the same result; other settings need a new instance.
    /// </summary>
    class BitrateCalculator
    {
        #region Constructors (1) 

        /// <summary>
        /// Stores the arguments without checking them; zero or negative values for distance,
        /// framerate or dimensions only show up later, in the divisions of the rate and modifier
        /// methods.
        /// </summary>
        public BitrateCalculator(int iframeDistance, int framerate,
            int width, int height,
            GopStructureEnum gop, VideoStandardEnum videoStandard,
            PlatformEnum platform,
            StaticSceneTypeEnum staticSceneType, DynamicSceneTypeEnum dynamicSceneType,
            BitrateOptimizationEnum bitRateReductionMode,
            SpecialCameraTypeEnum specialCameraType)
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
        #endregion Constructors 

        #region Properties (11) 

        public int IframeDistance { get; }

        public int Framerate { get; }

        public int Width { get; }

        public int Height { get; }

        public GopStructureEnum Gop { get; }
        public VideoStandardEnum VideoStandard { get; }

        public PlatformEnum Platform { get; }

        public StaticSceneTypeEnum StaticSceneType { get; }
            public DynamicSceneTypeEnum DynamicSceneType { get; }
        public BitrateOptimizationEnum BitRateReductionMode { get; }
        public SpecialCameraTypeEnum SpecialCameraType { get; }
        #endregion Properties 

        #region Methods (22) 

        /// <summary>
        /// The scene's base I-frame size, scaled by the share that the reduction mode keeps for
        /// static content on I-frames.
        /// </summary>
        private double ModifiedFrameSizeIframeStaticScene()
        {
            var frameSize = BitrateDatabase.IframeBase(StaticSceneType);
            frameSize *= BitrateDatabase.StaticScenePartOnIframes(BitRateReductionMode);
            return frameSize;
        }

        /// <summary>
        /// Picks the noise level that feeds all three noise parts. For Thermal and Placeholder
        /// cameras, the camera-specific level is used only when it exceeds 0.5; a level of 0.4, for
        /// example, falls back to IframeNoiseBase(StaticSceneType), and other camera types always
        /// use that scene value.
        /// </summary>
        private double ModifiedNoiseOffset()
        {
            if (SpecialCameraType == SpecialCameraTypeEnum.Thermal ||
                SpecialCameraType == SpecialCameraTypeEnum.Placeholder) {
                var noiseLevel = BitrateDatabase.SpecialCameraNoiseLevel(SpecialCameraType);
                if (noiseLevel > 0.5) {
                    return noiseLevel;
                }
            }

            return BitrateDatabase.IframeNoiseBase(StaticSceneType);
        }

        /// <summary>
        /// Noise part of an I-frame: the noise level times the reduction mode's noise factor and
        /// the dynamic-scene noise modifier, plus the platform offset.
        /// </summary>
        private double ModifiedFrameSizeIframeNoisePart()
        {
            var frameSize = ModifiedNoiseOffset();
            frameSize *= BitrateDatabase.BitrateGeneratedByNoise(BitRateReductionMode);
            frameSize *= BitrateDatabase.DynamicNoiseModifier(DynamicSceneType);
            // Added after the multiplications, so the platform offset is not scaled by the scene
            // or mode factors.
            frameSize += BitrateDatabase.NoiseOffset(Platform);
            return frameSize;
        }

        /// <summary>
        /// I-frames have no dynamic-scene term: the noise part plus the platform's static norm
        /// factor times the static part.
        /// </summary>
        internal double IframeSize()
        {
            double frameSize = ModifiedFrameSizeIframeNoisePart();
            frameSize += BitrateDatabase.StaticNormFactor(Platform) * ModifiedFrameSizeIframeStaticScene();
            return frameSize;
        }

        private double ModifiedFrameSizePframeStaticScene()
        {
            var frameSize = BitrateDatabase.PframeBase(StaticSceneType);
            return frameSize;
        }

        /// <summary>
        /// Scales the dynamic P-frame part by framerate. With x = Framerate / (PframeDistance ×
        /// FramerateBase) and e = FramerateFactorExponent, the two steps give x^e × (1/x) =
        /// x^(e−1), so the modifier is 1 when x = 1. Both PframeDistance(Gop) and Framerate act as
        /// divisors here.
        /// </summary>
        private double PframerateModifier()
        {
            double modifier = Math.Pow(Framerate/ (double) (BitrateDatabase.PframeDistance(Gop)*BitrateDatabase.FramerateBase),
                BitrateDatabase.FramerateFactorExponent);
            modifier *= (BitrateDatabase.FramerateBase*BitrateDatabase.PframeDistance(Gop))/(double) Framerate;
            return modifier;
        }

        /// <summary>
        /// The dynamic scene's base P-frame size, scaled by framerate, by the reduction mode's
        /// dynamic share on P-frames and by the platform's dynamic norm factor.
        /// </summary>
        private double ModifiedFrameSizePframeDynamicScene()
        {
            var frameSize = BitrateDatabase.PframeBase(DynamicSceneType);
            frameSize *= PframerateModifier();
            frameSize *= BitrateDatabase.DynamicScenePartOnPframes(BitRateReductionMode);
            frameSize *= BitrateDatabase.DynamicNormFactor(Platform);
            return frameSize;
        }

        /// <summary>
        /// Differs from the I-frame noise part only by the extra per-scene P-frame factor applied
        /// to the noise level.
        /// </summary>
        private double ModifiedFrameSizePframeNoisePart()
        {
            var frameSize = ModifiedNoiseOffset() * BitrateDatabase.PframeNoiseBaseFactor(StaticSceneType);
            frameSize *= BitrateDatabase.BitrateGeneratedByNoise(BitRateReductionMode);
            frameSize *= BitrateDatabase.DynamicNoiseModifier(DynamicSceneType);
            frameSize += BitrateDatabase.NoiseOffset(Platform);
            return frameSize;
        }

        /// <summary>
        /// Unlike the I-frame, the static part enters unscaled: no mode or platform factor is
        /// applied to PframeBase.
        /// </summary>
        internal double PframeSize()
        {
            double frameSize = ModifiedFrameSizePframeStaticScene();
            frameSize += ModifiedFrameSizePframeDynamicScene();
            frameSize += ModifiedFrameSizePframeNoisePart();
            return frameSize;
        }

        private double ModifiedFrameSizeBframeStaticScene()
        {
            var frameSize = BitrateDatabase.BframeBase(StaticSceneType);
            return frameSize;
        }

        /// <summary>
        /// Same x^(e−1) form as the P-frame modifier, but built on BframeDistance(Gop).
        /// </summary>
        private double BframerateModifier()
        {
            // A zero B-frame distance returns 0. This avoids dividing by zero and removes the
            // dynamic term from BframeSize.
            if (BitrateDatabase.BframeDistance(Gop) == 0)
                return 0.0;
            double modifier = Math.Pow(Framerate / (double)(BitrateDatabase.BframeDistance(Gop) * BitrateDatabase.FramerateBase),
                BitrateDatabase.FramerateFactorExponent);
            modifier *= (BitrateDatabase.FramerateBase * BitrateDatabase.BframeDistance(Gop)) / (double) Framerate;
            return modifier;
        }

        private double ModifiedFrameSizeBframeDynamicScene()
        {
            var frameSize = BitrateDatabase.BframeBase(DynamicSceneType);
            frameSize *= BframerateModifier();
            frameSize *= BitrateDatabase.DynamicScenePartOnBframes(BitRateReductionMode);
            frameSize *= BitrateDatabase.DynamicNormFactor(Platform);
            return frameSize;
        }

        private double ModifiedFrameSizeBframeNoisePart()
        {
            var frameSize = BitrateDatabase.BframeNoiseBase(StaticSceneType) * ModifiedNoiseOffset();
            frameSize *= BitrateDatabase.BitrateGeneratedByNoise(BitRateReductionMode);
            frameSize *= BitrateDatabase.DynamicNoiseModifier(DynamicSceneType);
            frameSize += BitrateDatabase.NoiseOffset(Platform);
            return frameSize;
        }

        /// <summary>
        /// Same three-part sum as for P-frames; it is still computed for IP, where BframesPerSec
        /// gives it a weight of 0.
        /// </summary>
        internal double BframeSize()
        {
            double frameSize = ModifiedFrameSizeBframeStaticScene();
            frameSize += ModifiedFrameSizeBframeDynamicScene();
            frameSize += ModifiedFrameSizeBframeNoisePart();
            return frameSize;
        }

        /// <summary>
        /// One I-frame per IframeDistance frames; for example, 25 fps with a distance of 10 gives
        /// 2.5 I-frames per second.
        /// </summary>
        private double IframesPerSec()
        {
            return Framerate / (double) IframeDistance;
        }

        /// <summary>
        /// The frames left after I-frames, Framerate × (IframeDistance − 1) / IframeDistance, are
        /// split by GOP. At 25 fps and distance 10 that leaves 22.5 frames, giving 22.5 P-frames
        /// for IP, 11.25 for IBP and 7.5 for IBBP. Any other GOP value throws
        /// NotImplementedException.
        /// </summary>
        private double PframesPerSec(GopStructureEnum gop)
        {
            switch (gop) {
                case GopStructureEnum.IP:
                    return Framerate * (((double)IframeDistance - 1) / IframeDistance) / 1;
                case GopStructureEnum.IBP:
                    return Framerate * (((double)IframeDistance - 1) / IframeDistance) / 2;
                case GopStructureEnum.IBBP:
                    return Framerate * (((double)IframeDistance - 1) / IframeDistance) / 3;
                default:
                    throw new NotImplementedException("GOP " + gop + " is not implemented");
            }
        }

        /// <summary>
        /// Complements PframesPerSec so that P plus B equals the remaining frames. With 22.5
        /// remaining: IP gives 0, IBP gives 11.25, and IBBP gives 22.5 / 1.5 = 15, which together
        /// with 7.5 P-frames makes 22.5.
        /// </summary>
        private double BframesPerSec(GopStructureEnum gop)
        {
            switch (gop)
            {
                case GopStructureEnum.IP:
                    return 0;
                case GopStructureEnum.IBP:
                    return Framerate * (((double)IframeDistance - 1) / IframeDistance) / 2;
                case GopStructureEnum.IBBP:
                    return Framerate * (((double)IframeDistance - 1) / IframeDistance) / 1.5;
                default:
                    throw new NotImplementedException("GOP " + gop + " is not implemented");
            }
        }

        /// <summary>
        /// The contribution of each frame type is its frames per second times its frame size times
        /// 8; the P and B methods below follow the same pattern.
        /// </summary>
        private double BitrateIframesPerSec()
        {
            var result = IframesPerSec();
            return result*IframeSize()*8;
        }

        private double BitratePframesPerSec()
        {
            var result = PframesPerSec(Gop);
            return result*PframeSize()*8;
        }

        private double BitrateBframesPerSec()
        {
            var result = BframesPerSec(Gop);
            return result*BframeSize()*8;
        }

        /// <summary>
        /// The base pixel count divided by the actual one, raised to ResolutionFactorExponent, so
        /// the factor is 1 at the base resolution. Width × Height is multiplied as int before the
        /// cast.
        /// </summary>
        private double ResolutionModifier()
        {
            return Math.Pow(BitrateDatabase.FrameBaseWidth*BitrateDatabase.FrameBaseHeight/(double) (Width*Height), BitrateDatabase.ResolutionFactorExponent);
        }

        /// <summary>
        /// Sums the I, P and B rates, then applies the resolution and video-standard factors. An
        /// unsupported GOP throws from the frames-per-second switches during this call.
        /// </summary>
        public double BitratePerSec()
        {
            double bitrate = BitrateIframesPerSec() + BitratePframesPerSec() + BitrateBframesPerSec();
            bitrate *= ResolutionModifier();
            bitrate *= BitrateDatabase.VideoStandardFactor(VideoStandard);
            return bitrate;
        }
        #endregion Methods 
    }
}

using ObjectRepository.Packages.Vms;
using ObjectRepository.Packages.Video;

namespace ObjectRepository.Packages.Vcs
{
    /// <summary>
    /// Describes video stream parameters.
    /// </summary>
    /// <seealso cref="IVideoStream" />
    public class VcsVideoStream : IVideoStream
    {
        /// <summary>
        /// Immutable after construction; every derived property is computed from these fields and
        /// CodecResolution.
        /// </summary>
        private readonly VcsVideoCodecProfileNew profile;
        private readonly bool usesH265;

        /// <summary>
        /// Initializes a new instance of the <see cref="VcsVideoStream" /> class.
        /// </summary>
        /// <param name="profile">The codec profile.</param>
        /// <param name="usesH265">A flag indicating whether the stream uses H.265.</param>
        public VcsVideoStream(VcsVideoCodecProfileNew profile, bool usesH265)
            : this(profile, usesH265, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VcsVideoStream" /> class.
        /// </summary>
        /// <param name="profile">The codec profile.</param>
        /// <param name="usesH265">A flag indicating whether the stream uses H.265.</param>
        /// <param name="codecResolution">The codec resolution.</param>
        public VcsVideoStream(VcsVideoCodecProfileNew profile, bool usesH265, CodecResolution codecResolution)
        {
            this.profile = profile;
            this.usesH265 = usesH265;
            CodecResolution = codecResolution;
        }

        /// <summary>
        /// Gets the videocodec type.
        /// </summary>
        public VideoCodecType CodecType
        {
            get
            {
                // H.265 takes priority over the profile, so an MJPEG profile with usesH265 set
                // still reports H265.
                if (usesH265)
                {
                    return VideoCodecType.H265;
                }
                // Every profile other than MJPEG is reported as H.264, including ones added later.
                switch (profile)
                {
                    case VcsVideoCodecProfileNew.MJpegStandard:
                        return VideoCodecType.MJpeg;
                    default:
                        return VideoCodecType.H264;
                }
            }
        }

        /// <summary>
        /// Gets the codec profile.
        /// </summary>
        public VcsVideoCodecProfileNew Profile
        {
            get { return profile; }
        }

        /// <summary>
        /// Gets the coder.
        /// </summary>
        public uint Coder
        {
            get
            {
                // A missing or unavailable resolution yields 0 instead of throwing, so callers
                // must treat 0 as "unknown".
                if (CodecResolution == null || !CodecResolution.Available)
                {
                    return 0;
                }
                return CodecResolution.Coder;
            }
        }

        /// <summary>
        /// Gets the height.
        /// </summary>
        public int Height
        {
            get
            {
                if (CodecResolution == null || !CodecResolution.Available)
                {
                    return 0;
                }
                return CodecResolution.Height;
            }
        }

        /// <summary>
        /// Gets the width.
        /// </summary>
        public int Width
        {
            get
            {
                if (CodecResolution == null || !CodecResolution.Available)
                {
                    return 0;
                }
                return CodecResolution.Width;
            }
        }

        /// <summary>
        /// Gets the actual height.
        /// </summary>
        public int ActualHeight
        {
            get
            {
                if (CodecResolution == null || !CodecResolution.Available)
                {
                    return 0;
                }
                return CodecResolution.ActualHeight;
            }
        }

        /// <summary>
        /// Gets the actual width.
        /// </summary>
        public int ActualWidth
        {
            get
            {
                if (CodecResolution == null || !CodecResolution.Available)
                {
                    return 0;
                }
                return CodecResolution.ActualWidth;
            }
        }

        /// <summary>
        /// Gets the skip.
        /// </summary>
        public int Skip
        {
            get
            {
                if (CodecResolution == null || !CodecResolution.Available)
                {
                    return 0;
                }
                return CodecResolution.Skip;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is single definition.
        /// </summary>
        public bool IsSingleDefinition
        {
            get
            {
                // Flags report false when no resolution is available, which cannot be told apart
                // from a genuine false.
                if (CodecResolution == null || !CodecResolution.Available)
                {
                    return false;
                }
                return CodecResolution.IsSingleDefinition;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is copy.
        /// </summary>
        public bool IsCopy
        {
            get
            {
                if (CodecResolution == null || !CodecResolution.Available)
                {
                    return false;
                }
                return CodecResolution.IsCopy;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is roi.
        /// </summary>
        public bool IsRoi
        {
            get
            {
                if (CodecResolution == null || !CodecResolution.Available)
                {
                    return false;
                }
                return CodecResolution.IsRoi;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is cropped.
        /// </summary>
        public bool IsCropped
        {
            get
            {
                if (CodecResolution == null || !CodecResolution.Available)
                {
                    return false;
                }
                return CodecResolution.IsCropped;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has V2K flag set for G-Series or B-Series cameras.
        /// </summary>
        public bool Flag
        {
            get
            {
                if (CodecResolution == null || !CodecResolution.Available)
                {
                    return false;
                }
                return CodecResolution.Flag;
            }
        }

        /// <summary>
        /// Gets the video operation mode.
        /// </summary>
        public VideoOperationModeOptions VideoOperationMode
        {
            get
            {
                if (CodecResolution == null || !CodecResolution.Available)
                {
                    // VOMO_UNKNOWN signals that no usable resolution data exists.
                    return VideoOperationModeOptions.VOMO_UNKNOWN;
                }
                return CodecResolution.VideoOperationMode;
            }
        }

        /// <summary>
        /// Gets the supported video operation mode option flags.
        /// </summary>
        public VideoOperationModeOptions SupportedVideoOperationModeOptions
        {
            get
            {
                if (CodecResolution == null || !CodecResolution.Available)
                {
                    return VideoOperationModeOptions.VOMO_UNKNOWN;
                }
                return CodecResolution.SupportedVideoOperationModeOptions;
            }
        }

        /// <summary>
        /// Gets the SDK settings.
        /// </summary>
        public CodecResolution CodecResolution { get; }

        /// <summary>
        /// Gets the resolution.
        /// </summary>
        public HdResolution Resolution()
        {
            // Delegates to the profile, passing CodecResolution even when it is null.
            return profile.GetResolution(CodecResolution);
        }
    }
}

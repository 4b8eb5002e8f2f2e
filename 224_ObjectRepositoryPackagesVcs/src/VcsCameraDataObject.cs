/*
 * Models one video input of a VCS encoder as a persisted camera, with each data-member property
 * stored in the object's indexer under its own accessor method. Most connection and capability
 * facts (protocol, capabilities, panoramic mode, frame rate, H.265 use) are read through from the
 * owning encoder at each access. Per stream it keeps an integer codec profile (streams 1–3) and an
 * optional CodecResolutionDataObject (slots 1–4). VideoStreamSettings and the ActivePlatformStream
 * properties then choose between these two sources by the encoder's authenticated-capabilities
 * state. Resolution slots must be filled by the SetVideoStreamCodecResolutionN methods before the
 * Actual setters can adjust them.
 */
namespace ObjectRepository.Packages.Vcs
{
    using System;
    using System.Linq;
    using System.Reflection;
    using log4net;

    using Ixdalin.Cctv.DeviceApi;
    using Ixdalin.Vms.Shared.Infrastructure.Services;

    using ObjectRepository.Packages.Core;
    using ObjectRepository.Packages.Network;
    using ObjectRepository.Packages.RecordingSettings;
    using ObjectRepository.Packages.Video;
    using ObjectRepository.Packages.Vms;
    using ObjectRepository.Packages.VideoSDK;
    using ObjectRepository.TypeSystem;

    using IVcsCamera = Ixdalin.Cctv.DeviceApi.IVcsCamera;

    [DataClass(typeof(VcsPackage))]
    public class VcsCameraDataObject : RecordingCameraDataObject,
                                       VideoSDKCameraDataObject,
                                       INamedObject,
                                       VideoSDKDomeCamera,
                                       IDomeCamera,
                                       IConnectionStringProvider,
                                       IMappableCamera,
                                       ISwitchableStreamingProtocol,
                                       IVcsCamera,
                                       ILiveStreamProperties,
                                       ICmlibDevice
    {
        /// <summary>
        /// Upper bound for the live and settings stream counts. Four resolution slots exist, but at
        /// most three streams are reported.
        /// </summary>
        private const int MaxSupportedStreamCount = 3;       

        /// <summary>
        /// Encoder device type that marks a dual thermal/optical unit. IsThermalCamera and
        /// ThermalOpticalSwitchableCameras compare the encoder's DeviceType against it.
        /// </summary>
        private const int ThermalDualDeviceType = 163;

        /// <summary>
        /// Sets no data members, so MotionEnabled stays unset here, unlike the public constructor.
        /// </summary>
        protected VcsCameraDataObject()
        {
        }

        /// <summary>
        /// Binds the camera to its encoder through the base class and switches motion detection on
        /// by default.
        /// </summary>
        public VcsCameraDataObject(VcsEncoderDeviceDataObject encoder)
            : base(encoder)
        {
            this._MotionEnabled = true;
        }

        protected override bool IsVideoApiCompatible => true;

        /// <summary>
        /// Protocol, streaming protocol and ProgId are not stored on the camera. Each read is
        /// delegated to the parent encoder, so changing the encoder changes all its cameras.
        /// </summary>
        public override string Protocol => ((VideoSDKCameraDataObject)this).ParentDevice.Protocol;

        public override StreamingProtocol StreamingProtocol => ((VideoSDKCameraDataObject)this).ParentDevice.StreamingProtocol;

        public override string ProgId => ((VideoSDKCameraDataObject)this).ParentDevice.ProgId;

        /// <summary>
        /// Reports the encoder's VSDK device type name, or an empty string when the encoder is
        /// missing or is not a VideoSDKEncoderDataObject.
        /// </summary>
        protected override string DeviceType
        {
            get
            {
                if (!(base.Encoder is VideoSDKEncoderDataObject encoder))
                {
                    return string.Empty;
                }

                return encoder.VsdkDeviceTypeName;
            }
        }

        protected override bool IsReferenceImageCapable => true;

        /// <summary>
        /// The base class's input number is the stored VideoInputNumber. CmlibConnection and
        /// IsThermalCamera read it through InputNumber.
        /// </summary>
        protected override int InputNumber => VideoInputNumber;

        /// <summary>
        /// Casts the LiveStream value to its integer stream number.
        /// </summary>
        public int LiveStreamNumber => (int)this.LiveStream;

        [DataMember]
        public virtual int VideoInputNumber
        {
            get => (int)this[MethodInfo.GetCurrentMethod()];
            set => this[MethodInfo.GetCurrentMethod()] = value;
        }

        /// <summary>
        /// The explicit cast throws if the encoder is of another type. A null encoder yields null,
        /// which UsesH265 relies on.
        /// </summary>
        public VideoSDKConnectable ParentDevice => (VcsEncoderDeviceDataObject)base.Encoder;

        public string ConnectionString => ((VideoSDKCameraDataObject)this).ParentDevice.ConnectionString;


        /// <summary>
        /// Persisted under the key "MotionEnabled", while the public MotionEnabled property only
        /// forwards to it. Renaming this member therefore does not change the stored key.
        /// </summary>
        [DataMember(TypeKey = "MotionEnabled")]
        protected bool _MotionEnabled
        {
            get => (bool)this[MethodInfo.GetCurrentMethod()];
            set => this[MethodInfo.GetCurrentMethod()] = value;
        }

        [DataMemberReference]
        public virtual bool MotionEnabled
        {
            get => this._MotionEnabled;

            set => this._MotionEnabled = value;
        }

        /// <summary>
        /// Clamps the encoder's stream count into 1..MaxSupportedStreamCount. For example, 0 gives
        /// 1, 2 gives 2 and 5 gives 3. A parent that is not an EncoderDeviceDataObject counts as 1.
        /// </summary>
        public override int NumberOfVideoStreamsSettings
        {
            get
            {
                var numEncoderStreams = (this.Parent as EncoderDeviceDataObject)?.NumEncoderStreams ?? 1;
                return Math.Min(Math.Max(numEncoderStreams, 1), MaxSupportedStreamCount);
            }
        }

        /// <summary>
        /// Returns the number of supported live streams by the camera
        /// </summary>
        public override int NumberOfLiveStreams
        {
            get
            {
                // Same clamp as NumberOfVideoStreamsSettings, so live and settings stream counts
                // always agree.
                var numEncoderStreams = (this.Parent as EncoderDeviceDataObject)?.NumEncoderStreams ?? 1;
                return Math.Min(Math.Max(numEncoderStreams, 1), MaxSupportedStreamCount);
            }
        }

        /// <summary>
        /// Picks the encoder platform for stream 1 in one of three ways. Without resolution mode it
        /// maps the stored codec profile. With resolutions available it maps the stored height,
        /// width, single-definition flag, low byte of Skip and the encoder's frame rate. Otherwise
        /// it returns 0.
        /// </summary>
        public override EncoderPlatformEnum ActivePlatformStream1
        {
            get
            {
                if (!this.NeedsImageResolution)
                {
                    return ((VcsVideoCodecProfileNew)this.VideoStreamCodec1).PlatformId(this.Encoder.Platform);
                }
                else if (this.IsImageResolutionAvailable)
                {
                    // Only the low 8 bits of Skip are passed on. For example, Skip 0x0102
                    // contributes 2.
                    return this.VideoStreamCodecResolution1.ActualHeight.PlatformId(
                        this.VideoStreamCodecResolution1.ActualWidth,
                        this.VideoStreamCodecResolution1.IsSingleDefinition,
                        this.VideoStreamCodecResolution1.Skip & 0xFF,
                        ((VcsEncoderDeviceDataObject)this.Encoder).BaseFrameRate,
                        this.Encoder.Platform);
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// A codec value of 0 means stream 2 is unset, so it reports stream 1's platform. Otherwise
        /// it follows the same three cases as stream 1, using stream 2's codec and resolution.
        /// </summary>
        public override EncoderPlatformEnum ActivePlatformStream2
        {            
            get
            {
                if (this.VideoStreamCodec2 == 0)
                {
                    return this.ActivePlatformStream1;
                }
                else if (!this.NeedsImageResolution)
                {
                    return ((VcsVideoCodecProfileNew)this.VideoStreamCodec2).PlatformId(this.Encoder.Platform);
                }
                else if (this.IsImageResolutionAvailable)
                {
                    return this.VideoStreamCodecResolution2.ActualHeight.PlatformId(
                                                        this.VideoStreamCodecResolution2.ActualWidth,
                                                        this.VideoStreamCodecResolution2.IsSingleDefinition,
                                                        this.VideoStreamCodecResolution2.Skip & 0xFF,
                                                        ((VcsEncoderDeviceDataObject)this.Encoder).BaseFrameRate,
                                                        this.Encoder.Platform);
                }
                else
                {
                    return 0;
                }
            }
        }

        public override EncoderPlatformEnum ActivePlatformStream3
        {
            get
            {
                // As with stream 2, a zero codec makes stream 3 mirror stream 1. This test reads
                // VideoStreamCodec3, as VideoStreamSettings(3) does once it is set.
                if (this.VideoStreamCodec3 == 0)
                {
                    return this.ActivePlatformStream1;
                }
                else if (!this.NeedsImageResolution)
                {
                    return ((VcsVideoCodecProfileNew)this.VideoStreamCodec3).PlatformId(this.Encoder.Platform);
                }
                else if (this.IsImageResolutionAvailable)
                {
                    return this.VideoStreamCodecResolution3.ActualHeight.PlatformId(
                                                        this.VideoStreamCodecResolution3.ActualWidth,
                                                        this.VideoStreamCodecResolution3.IsSingleDefinition,
                                                        this.VideoStreamCodecResolution3.Skip & 0xFF,
                                                        ((VcsEncoderDeviceDataObject)this.Encoder).BaseFrameRate,
                                                        this.Encoder.Platform);
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Returns true for the Available, Unknown and NotAvailable capability states, and false
        /// for any other value. Only Available also makes IsImageResolutionAvailable true, so
        /// Unknown and NotAvailable lead the platform properties to return 0.
        /// </summary>
        public override bool NeedsImageResolution
        {
            get
            {                               
                switch (((VcsEncoderDeviceDataObject)this.Encoder).AuthenticatedDeviceCapabilities)
                {
                    case VcsAuthenticatedDeviceCapabilities.Available:
                    case VcsAuthenticatedDeviceCapabilities.Unknown:
                    case VcsAuthenticatedDeviceCapabilities.NotAvailable:
                        return true;                    
                }

                return false;
            }
        }

        public override bool IsImageResolutionAvailable
        {
            get
            {
                return ((VcsEncoderDeviceDataObject)this.Encoder).AuthenticatedDeviceCapabilities == VcsAuthenticatedDeviceCapabilities.Available;
            }
        }

        /// <summary>
        /// Builds the stream description for index 1 to 4; any other index throws. When a
        /// resolution slot exists and resolutions are available, the codec comes from that slot
        /// rather than from VideoStreamCodecN. Otherwise only the codec profile and H.265 flag are
        /// passed on.
        /// </summary>
        public override IVideoStream VideoStreamSettings(int index)
        {
            VcsVideoCodecProfileNew codec;
            CodecResolutionDataObject resolution;
            switch (index)
            {
                case 1:
                    codec = (VcsVideoCodecProfileNew)this.VideoStreamCodec1;
                    resolution = this.VideoStreamCodecResolution1;                    
                    break;
                case 2:
                    codec = (VcsVideoCodecProfileNew)this.VideoStreamCodec2;
                    resolution = this.VideoStreamCodecResolution2;                    
                    break;
                case 3:    
                    resolution = this.VideoStreamCodecResolution3;                    
                    // Stream 3 takes its codec from VideoStreamCodec3, as streams 1 and 2 do. While
                    // that is unset (0), it falls back to the stored resolution entry, or 0.
                    codec = (VcsVideoCodecProfileNew)(this.VideoStreamCodec3 != 0 ? this.VideoStreamCodec3 : (int)(resolution?.Codec ?? 0));
                    break;
                // Slot 4 has no integer codec member, so its codec comes from the resolution
                // entry, or 0 when the slot is empty.
                case 4:
                    resolution = this.VideoStreamCodecResolution4;
                    codec = (VcsVideoCodecProfileNew)(resolution?.Codec ?? 0);
                    break;  
                default:
                    throw new ArgumentOutOfRangeException("index", index, "allowed values between 1 and 3");
            }

            // Both conditions are required. An empty slot, or capabilities other than Available,
            // fall through to the codec-only stream below.
            if (resolution != null && this.IsImageResolutionAvailable)
            {
                // Copies every stored resolution field into a fresh CodecResolution marked
                // Available, so the returned stream does not share the persisted object.
                var codecRes = new CodecResolution()
                {
                    Available = true,
                    Coder = resolution.Coder,
                    Codec = (int)resolution.Codec,
                    Height = resolution.Height,
                    Width = resolution.Width,
                    ActualHeight = resolution.ActualHeight,
                    ActualWidth = resolution.ActualWidth,
                    IsSingleDefinition = resolution.IsSingleDefinition,
                    Skip = resolution.Skip,
                    IsCopy = resolution.IsCopy,
                    IsRoi = resolution.IsRoi,
                    IsCropped = resolution.IsCropped,
                    Flag = resolution.Flag,
                    VideoOperationMode = resolution.VideoOperationMode,
                    SupportedVideoOperationModeOptions = resolution.SupportedVideoOperationModeOptions
                };

                return new VcsVideoStream((VcsVideoCodecProfileNew)(int)resolution.Codec, this.UsesH265, codecRes);
            }            

            return new VcsVideoStream(codec, this.UsesH265);
        }



        /// <summary>
        /// Follows the parent encoder's H.265 setting. It is false when there is no parent device
        /// or the parent is not a VcsEncoderDeviceDataObject.
        /// </summary>
        public bool UsesH265
        {
            get
            {
                var parent = this.ParentDevice as VcsEncoderDeviceDataObject;
                if (parent == null)
                {
                    return false;
                }

                return parent.UsesH265;
            }
        }

        /// <summary>
        /// Writes the integer codec profile of streams 1–3 only. Index 4 and others throw, although
        /// VideoStreamSettings accepts 4.
        /// </summary>
        public override void SetVideoStreamProfile(int index, int value)
        {
            switch (index)
            {
                case 1:
                    this.SetVideoStreamCodec1(value);
                    break;
                case 2:
                    this.SetVideoStreamCodec2(value);
                    break;
                case 3:
                    this.SetVideoStreamCodec3(value);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("index", index, "allowed values between 1 and 3");
            }
        }      

        public void SetVideoStreamCodec1(int videoStreamCodec)
        {
            this.VideoStreamCodec1 = videoStreamCodec;
        }

        public void SetVideoStreamCodec2(int videoStreamCodec)
        {
            this.VideoStreamCodec2 = videoStreamCodec;
        }

        public void SetVideoStreamCodec3(int videoStreamCodec)
        {
            this.VideoStreamCodec3 = videoStreamCodec;
        }        

        /// <summary>
        /// Reports the highest occupied slot, not a count. For example, with only slots 1 and 3
        /// filled it returns 3; with none it returns 0.
        /// </summary>
        public int NumberOfVideoStreamResolutions
        {
            get
            {
                if (this.VideoStreamCodecResolution4 != null)
                {
                    return 4;
                }
                if (this.VideoStreamCodecResolution3 != null)
                {
                    return 3;
                }
                if (this.VideoStreamCodecResolution2 != null)
                {
                    return 2;
                }
                if (this.VideoStreamCodecResolution1 != null)
                {
                    return 1;
                }

                return 0;
            }
        }

        /// <summary>
        /// Clears one resolution slot. Stream numbers outside 1–4 are ignored without an error.
        /// </summary>
        public void SetNullVideoStreamCodecResolution(int stream)
        {
            switch (stream)
            {
                case 1:
                    this.VideoStreamCodecResolution1 = null;
                    break;
                case 2:
                    this.VideoStreamCodecResolution2 = null;
                    break;
                case 3:
                    this.VideoStreamCodecResolution3 = null;
                    break;
                case 4:
                    this.VideoStreamCodecResolution4 = null;
                    break;
            }
        }

        /// <summary>
        /// Clears all four slots at once, after which NumberOfVideoStreamResolutions returns 0 and
        /// VideoStreamSettings falls back to codec-only streams.
        /// </summary>
        public void SetNullVideoStreamCodecResolution()
        {
            this.VideoStreamCodecResolution1 = null;
            this.VideoStreamCodecResolution2 = null;
            this.VideoStreamCodecResolution3 = null;
            this.VideoStreamCodecResolution4 = null;
        }

        /// <summary>
        /// Routes to the per-slot setter. The copy flag is not passed for stream 1, whose setter
        /// always stores IsCopy as false. Streams outside 1–4 throw NotImplementedException.
        /// </summary>
        public void SetVideoStreamCodecResolution(int stream, uint coder, uint codec, int height, int width, int actualHeight, int actualWidth, bool copy, bool isSingleDefinition, int skip, bool roi, bool cropped, bool flag, VideoOperationModeOptions videoOperationMode, VideoOperationModeOptions supportedVideoOperationModes)
        {
            switch (stream)
            {
                case 1:
                    this.SetVideoStreamCodecResolution1(coder, codec, height, width, actualHeight, actualWidth, isSingleDefinition, skip, roi, cropped, flag, videoOperationMode, supportedVideoOperationModes);
                    break;
                case 2:
                    this.SetVideoStreamCodecResolution2(coder, codec, height, width, actualHeight, actualWidth, copy, isSingleDefinition, skip, roi, cropped, flag, videoOperationMode, supportedVideoOperationModes);
                    break;
                case 3:
                    this.SetVideoStreamCodecResolution3(coder, codec, height, width, actualHeight, actualWidth, copy, isSingleDefinition, skip, roi, cropped, flag, videoOperationMode, supportedVideoOperationModes);
                    break;
                case 4:
                    this.SetVideoStreamCodecResolution4(coder, codec, height, width, actualHeight, actualWidth, copy, isSingleDefinition, skip, roi, cropped, flag, videoOperationMode, supportedVideoOperationModes);
                    break;
                default:
                    throw new NotImplementedException(string.Format("stream={0} is not implemented", stream));
            }
        }

        /// <summary>
        /// Adjusts only the actual height and width of an existing slot. The slot must already be
        /// filled by SetVideoStreamCodecResolution1, or this throws InvalidOperationException.
        /// </summary>
        public void SetVideoStreamCodecResolutionActual1(int actualHeight, int actualWidth)
        {
            var resolution = this.VideoStreamCodecResolution1;
            if (resolution == null)
            {
                throw new InvalidOperationException("missing CodecResolutionDataObject for stream 1");
            }

            resolution.ActualHeight = actualHeight;
            resolution.ActualWidth = actualWidth;
        }

        /// <summary>
        /// Same contract as stream 1: an empty slot 2 throws instead of being created.
        /// </summary>
        public void SetVideoStreamCodecResolutionActual2(int actualHeight, int actualWidth)
        {
            var resolution = this.VideoStreamCodecResolution2;
            if (resolution == null)
            {
                throw new InvalidOperationException("missing CodecResolutionDataObject for stream 2");
            }

            resolution.ActualHeight = actualHeight;
            resolution.ActualWidth = actualWidth;
        }

        /// <summary>
        /// Same contract: an empty slot 3 throws instead of being created.
        /// </summary>
        public void SetVideoStreamCodecResolutionActual3(int actualHeight, int actualWidth)
        {
            var resolution = this.VideoStreamCodecResolution3;
            if (resolution == null)
            {
                throw new InvalidOperationException("missing CodecResolutionDataObject for stream 3");
            }

            resolution.ActualHeight = actualHeight;
            resolution.ActualWidth = actualWidth;
        }

        /// <summary>
        /// Same contract: an empty slot 4 throws instead of being created.
        /// </summary>
        public void SetVideoStreamCodecResolutionActual4(int actualHeight, int actualWidth)
        {
            var resolution = this.VideoStreamCodecResolution4;
            if (resolution == null)
            {
                throw new InvalidOperationException("missing CodecResolutionDataObject for stream 4");
            }

            resolution.ActualHeight = actualHeight;
            resolution.ActualWidth = actualWidth;
        }

        /// <summary>
        /// Creates the slot-1 entry on first use and afterwards overwrites every field of the same
        /// object in place. Stream 1 takes no copy parameter, and IsCopy is always false here.
        /// </summary>
        public void SetVideoStreamCodecResolution1(uint coder, uint codec, int height, int width, int actualHeight, int actualWidth, bool isSingleDefinition, int skip, bool roi, bool cropped, bool flag, VideoOperationModeOptions videoOperationMode, VideoOperationModeOptions supportedVideoOperationModes)
        {
            CodecResolutionDataObject res = this.VideoStreamCodecResolution1;
            if (res == null)
            {
                this.VideoStreamCodecResolution1 = new CodecResolutionDataObject()
                {
                    Coder = coder,
                    Codec = codec,
                    Height = height,
                    Width = width,
                    ActualHeight = actualHeight,
                    ActualWidth = actualWidth,
                    IsSingleDefinition = isSingleDefinition,
                    IsCopy = false,
                    IsCropped = cropped,
                    IsRoi = roi,
                    Flag = flag,
                    Skip = skip,
                    VideoOperationMode = videoOperationMode,
                    SupportedVideoOperationModeOptions = supportedVideoOperationModes
                };
            }
            else
            {
                res.Coder = coder;
                res.Codec = codec;
                res.Height = height;
                res.Width = width;
                res.ActualHeight = actualHeight;
                res.ActualWidth = actualWidth;
                res.IsSingleDefinition = isSingleDefinition;
                res.IsCopy = false;
                res.IsCropped = cropped;
                res.IsRoi = roi;
                res.Flag = flag;
                res.Skip = skip;
                res.VideoOperationMode = videoOperationMode;
                res.SupportedVideoOperationModeOptions = supportedVideoOperationModes;
            }
        }

        /// <summary>
        /// Creates or overwrites slot 2 in place with all supplied fields, including the copy flag.
        /// </summary>
        public void SetVideoStreamCodecResolution2(uint coder, uint codec, int height, int width, int actualHeight, int actualWidth, bool copy, bool isSingleDefinition, int skip, bool roi, bool cropped, bool flag, VideoOperationModeOptions videoOperationMode, VideoOperationModeOptions supportedVideoOperationModes)
        {
            CodecResolutionDataObject res = this.VideoStreamCodecResolution2;
            if (res == null)
            {
                this.VideoStreamCodecResolution2 = new CodecResolutionDataObject()
                {
                    Coder = coder,
                    Codec = codec,
                    Height = height,
                    Width = width,
                    ActualHeight = actualHeight,
                    ActualWidth = actualWidth,
                    IsSingleDefinition = isSingleDefinition,
                    IsCopy = copy,
                    IsCropped = cropped,
                    IsRoi = roi,
                    Flag = flag,
                    Skip = skip,
                    VideoOperationMode = videoOperationMode,
                    SupportedVideoOperationModeOptions = supportedVideoOperationModes
                };
            }
            else
            {
                res.Coder = coder;
                res.Codec = codec;
                res.Height = height;
                res.Width = width;
                res.ActualHeight = actualHeight;
                res.ActualWidth = actualWidth;
                res.IsSingleDefinition = isSingleDefinition;
                res.IsCopy = copy;
                res.IsCropped = cropped;
                res.IsRoi = roi;
                res.Flag = flag;
                res.Skip = skip;
                res.VideoOperationMode = videoOperationMode;
                res.SupportedVideoOperationModeOptions = supportedVideoOperationModes;
            }
        }

        /// <summary>
        /// Creates or overwrites slot 3 in place with all supplied fields. VideoStreamSettings(3)
        /// reads this slot's codec while VideoStreamCodec3 is 0.
        /// </summary>
        public void SetVideoStreamCodecResolution3(uint coder, uint codec, int height, int width, int actualHeight, int actualWidth, bool copy, bool isSingleDefinition, int skip, bool roi, bool cropped, bool flag, VideoOperationModeOptions videoOperationMode, VideoOperationModeOptions supportedVideoOperationModes)
        {
            CodecResolutionDataObject res = this.VideoStreamCodecResolution3;
            if (res == null)
            {
                this.VideoStreamCodecResolution3 = new CodecResolutionDataObject()
                {
                    Coder = coder,
                    Codec = codec,
                    Height = height,
                    Width = width,
                    ActualHeight = actualHeight,
                    ActualWidth = actualWidth,
                    IsSingleDefinition = isSingleDefinition,
                    IsCopy = copy,
                    IsCropped = cropped,
                    IsRoi = roi,
                    Flag = flag,
                    Skip = skip,
                    VideoOperationMode = videoOperationMode,
                    SupportedVideoOperationModeOptions = supportedVideoOperationModes
                };
            }
            else
            {
                res.Coder = coder;
                res.Codec = codec;
                res.Height = height;
                res.Width = width;
                res.ActualHeight = actualHeight;
                res.ActualWidth = actualWidth;
                res.IsSingleDefinition = isSingleDefinition;
                res.IsCopy = copy;
                res.IsCropped = cropped;
                res.IsRoi = roi;
                res.Flag = flag;
                res.Skip = skip;
                res.VideoOperationMode = videoOperationMode;
                res.SupportedVideoOperationModeOptions = supportedVideoOperationModes;
            }
        }

        /// <summary>
        /// Creates or overwrites slot 4 in place. Slot 4 is the only source of stream 4's codec.
        /// </summary>
        public void SetVideoStreamCodecResolution4(uint coder, uint codec, int height, int width, int actualHeight, int actualWidth, bool copy, bool isSingleDefinition, int skip, bool roi, bool cropped, bool flag, VideoOperationModeOptions videoOperationMode, VideoOperationModeOptions supportedVideoOperationModes)
        {
            CodecResolutionDataObject res = this.VideoStreamCodecResolution4;
            if (res == null)
            {
                this.VideoStreamCodecResolution4 = new CodecResolutionDataObject()
                {
                    Coder = coder,
                    Codec = codec,
                    Height = height,
                    Width = width,
                    ActualHeight = actualHeight,
                    ActualWidth = actualWidth,
                    IsSingleDefinition = isSingleDefinition,
                    IsCopy = copy,
                    IsCropped = cropped,
                    IsRoi = roi,
                    Flag = flag,
                    Skip = skip,
                    VideoOperationMode = videoOperationMode,
                    SupportedVideoOperationModeOptions = supportedVideoOperationModes
                };
            }
            else
            {
                res.Coder       = coder;
                res.Codec       = codec;
                res.Height      = height;
                res.Width       = width;
                res.ActualHeight = actualHeight;
                res.ActualWidth = actualWidth;
                res.IsSingleDefinition = isSingleDefinition;
                res.IsCopy      = copy;
                res.IsCropped   = cropped;
                res.IsRoi       = roi;
                res.Flag = flag;
                res.Skip = skip;
                res.VideoOperationMode = videoOperationMode;
                res.SupportedVideoOperationModeOptions = supportedVideoOperationModes;
            }
        }

        /// <summary>
        /// Integer codec profile for stream 1, cast to VcsVideoCodecProfileNew when read. Unlike
        /// streams 2 and 3, a value of 0 has no special meaning here.
        /// </summary>
        [DataMember(StorageMode = StorageMode.Variable)]
        internal int VideoStreamCodec1
        {
            get => (int)this[MethodInfo.GetCurrentMethod()];
            set => this[MethodInfo.GetCurrentMethod()] = value;
        }

        /// <summary>
        /// Codec profile for stream 2, where 0 means unset and ActivePlatformStream2 then mirrors
        /// stream 1.
        /// </summary>
        [DataMember(StorageMode = StorageMode.Variable)]
        internal int VideoStreamCodec2
        {
            get => (int)this[MethodInfo.GetCurrentMethod()];
            set => this[MethodInfo.GetCurrentMethod()] = value;
        }

        /// <summary>
        /// Codec profile for stream 3, with the same zero-means-unset rule as stream 2.
        /// </summary>
        [DataMember(StorageMode = StorageMode.Variable)]
        internal int VideoStreamCodec3
        {
            get => (int)this[MethodInfo.GetCurrentMethod()];
            set => this[MethodInfo.GetCurrentMethod()] = value;
        }

        /// <summary>
        /// Composite-bound resolution slots 1–4, where null means the slot is empty. Their
        /// occupancy drives NumberOfVideoStreamResolutions and the choices in VideoStreamSettings.
        /// </summary>
        [DataMember(Binding.Composite)]
        public CodecResolutionDataObject VideoStreamCodecResolution1
        {
            get => (CodecResolutionDataObject)this[MethodInfo.GetCurrentMethod()];
            set => this[MethodInfo.GetCurrentMethod()] = value;
        }

        [DataMember(Binding.Composite)]
        public CodecResolutionDataObject VideoStreamCodecResolution2
        {
            get => (CodecResolutionDataObject)this[MethodInfo.GetCurrentMethod()];
            set => this[MethodInfo.GetCurrentMethod()] = value;
        }

        [DataMember(Binding.Composite)]
        public CodecResolutionDataObject VideoStreamCodecResolution3
        {
            get => (CodecResolutionDataObject)this[MethodInfo.GetCurrentMethod()];
            set => this[MethodInfo.GetCurrentMethod()] = value;
        }

        [DataMember(Binding.Composite)]
        public CodecResolutionDataObject VideoStreamCodecResolution4
        {
            get => (CodecResolutionDataObject)this[MethodInfo.GetCurrentMethod()];
            set => this[MethodInfo.GetCurrentMethod()] = value;
        }        

        /// <summary>
        /// Each read wraps the stored value in a new ValueCollection bound to this camera.
        /// </summary>
        [DataMember(typeof(VcsSupportedCodecPair), Binding.Composite)]
        public ValueCollection<VcsSupportedCodecPair> SupportedCodecs => new ValueCollection<VcsSupportedCodecPair>(this[MethodInfo.GetCurrentMethod()], this);

        /// <summary>
        /// The only writer of the obsolete VideoStreamCodecSettings member in this class.
        /// </summary>
        internal void SetVideoStreamCodecSettings(VcsStreamCodecSettingsDataObject setting)
        {
            VideoStreamCodecSettings = setting;
        }

        #region IVcsCamera implementation

        /// <summary>
        /// This property is used to define the device support Simple-ROI
        /// It will be redirected to IsRoiEnabled
        /// </summary>
        public override bool RoiEnabled => this.IsRoiEnabled;

        /// <summary>
        /// Read from the encoder on every access, not from the obsolete PanoramicModeEnum member
        /// below.
        /// </summary>
        public override PanoramicMode PanoramicMode
        {
            get
            {
                return ((VcsEncoderDeviceDataObject)this.Encoder).PanoramicMode;
            }
        }

        /// <summary>
        /// Backing value for RoiEnabled, which in turn feeds IsITrackingSupported.
        /// </summary>
        [DataMember]
        public bool IsRoiEnabled
        {
            get => (bool)this[MethodInfo.GetCurrentMethod()];
            set => this[MethodInfo.GetCurrentMethod()] = value;
        }

        /// <summary>
        /// Obsolete stored member that keeps the panoramic mode as an integer, converting to and
        /// from the enum on each access.
        /// </summary>
        [DataMember(StorageMode = StorageMode.Variable, ValueDataType = ValueDataType.Integer, IsObsolete = true)]
        private PanoramicMode PanoramicModeEnum
        {
            get => (PanoramicMode)(int)this[MethodInfo.GetCurrentMethod()];
            set => this[MethodInfo.GetCurrentMethod()] = (int)value;
        }

        [DataMember(StorageMode = StorageMode.Connection, IsObsolete = true)]
        internal VcsStreamCodecSettingsDataObject VideoStreamCodecSettings
        {
            get => (VcsStreamCodecSettingsDataObject)this[MethodInfo.GetCurrentMethod()];
            set => this[MethodInfo.GetCurrentMethod()] = value;
        }

        /// <summary>
        /// Passes through the encoder's local address and local protocol.
        /// </summary>
        public string LocalNetworkAddress
        {
            get
            {
                return ((VcsEncoderDeviceDataObject)this.Encoder).LocalNetworkAddress;
            }
        }

        public string LocalProtocol
        {
            get
            {
                return ((VcsEncoderDeviceDataObject)this.Encoder).LocalProtocol;
            }
        }

        /// <summary>
        /// Plain auto-property, so this value is held outside the indexer-backed data-member store.
        /// </summary>
        public StreamingProtocol DisplayedStreamingProtocol { get; set; }        

        #endregion

        public string CmlibConnection => $"{((VcsEncoderDeviceDataObject)this.Encoder).Protocol}://{this.Credentials.UserName}:{this.Credentials.Password}@{this.NetworkAddress}#{this.InputNumber}";

        /// <summary>
        /// Tracking is reported for cameras with ROI enabled or for dome cameras.
        /// </summary>
        public override bool IsITrackingSupported => this.RoiEnabled || this.IsDomeCamera;

        /// <summary>
        /// Only input 2 of a dual thermal/optical encoder counts as the thermal camera.
        /// </summary>
        public override bool IsThermalCamera => ((VcsEncoderDeviceDataObject)this.Encoder).DeviceType == ThermalDualDeviceType && this.InputNumber == 2;

        /// <summary>
        /// On a dual thermal/optical encoder, every camera of that encoder is offered as
        /// switchable. On any other encoder the list is empty.
        /// </summary>
        public override System.Collections.Generic.IEnumerable<ICamera> ThermalOpticalSwitchableCameras
        {
            get
            {
                if (((VcsEncoderDeviceDataObject)this.Encoder).DeviceType == ThermalDualDeviceType)
                {
                    // ToArray takes a snapshot of the encoder's cameras before casting them.
                    return this.Encoder.Cameras.ToArray().Cast<ICamera>();
                }
                return new ICamera[0];
            }
        }

        /// <summary>
        /// Stored per camera. The ActivePlatformStream properties use the encoder's BaseFrameRate
        /// rather than this value.
        /// </summary>
        [DataMember]
        public int BaseFrameRate
        {
            get => (int)this[MethodInfo.GetCurrentMethod()];
            set => this[MethodInfo.GetCurrentMethod()] = value;
        }
    }
}

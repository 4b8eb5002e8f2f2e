/*
 * Models one camera's recording and live settings as a mutable object, together with the
 * EncoderType value type for encoder families. CameraData derives its shown values from its parts.
 * The active platform of each stream comes from that stream's quality group and codec, combined
 * with the attached EncoderData. The recording-possible flags combine the camera kind flags with
 * whether recording targets are present. Static helpers build the storage time choices and their
 * labels, where 0 means unlimited in the maximum column. EncoderType maps chip sets to families
 * and lists the recording streams each family offers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.Resources;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Nvr;
using ObjectRepository.Packages.RecordingSettings;
using ObjectRepository.Packages.Vms;
using Ixdalin.Cctv.DeviceApi;

namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Model
{
    public class CameraData
    {
        #region Constants and Fields

        public const int DefaultInputNumber = 0;

        /// <summary>
        /// Storage time choices in ascending order, without 0. GetPredefinedStorageTimes(bool) adds
        /// the 0 entry at the start or the end.
        /// </summary>
        private static readonly int[] PredefinedStorageTimes = { 1, 2, 3, 4, 5, 6, 7, 10, 14, 21, 30, 60, 90, 120 };

        /// <summary>
        /// Created once and exposed only through the read-only PtzSettings property, so callers
        /// change its contents rather than replace it.
        /// </summary>
        private readonly PtzSettingsData ptzSettings = new PtzSettingsData();

        private readonly System.Guid dataObjectId;

        /// <summary>
        /// The stream fields start as non-null defaults, so code can read their properties on a new
        /// camera before any settings are loaded.
        /// </summary>
        private CodecData stream1Codec = new CodecData();

        private QualityData stream1Quality = new QualityData();

        private CodecData stream2Codec = new CodecData();

        private StreamQualityData stream2Quality = new StreamQualityData();

        private LiveStreamData liveStream = new LiveStreamData();

        private AudioData audio = new AudioData();

        #endregion Constants and Fields

        #region Constructors

        /// <summary>
        /// The id is fixed here and cannot change later. CodecList starts empty, and callers can
        /// fill it but cannot replace it.
        /// </summary>
        public CameraData(System.Guid id)
        {
            CodecList = new List<CodecPair>();
            dataObjectId = id;
        }

        #endregion Constructors

        #region Public Properties

        // Navigation
        public CameraPageSelection SelectionType { get; set; }

        public System.Guid DataObjectId => dataObjectId;

        public System.Guid ServerId { get; set; }

        public bool IsRecordingAndNoVsgCamera { get; set; }

        public bool IsStreamingGatewayCamera { get; set; }

        public bool IsOnvifVsgCamera { get; set; }

        public bool IsOnvifLiveAndNoVsgCamera { get; set; }

        public bool IsAnyLiveAndNoVsgCamera { get; set; }

        public bool SupportsSecondaryRecording { get; set; }

        public string CameraName { get; set; }

        public bool IsBypassed { get; set; }

        public int InputNumber { get; set; }

        public EncoderData Encoder { get; set; }

        public string Protocol { get; set; }

        public string NetworkAddress { get; set; }

        public NetworkCredential Credentials { get; set; }

        public string ConnectionString { get; set; }

        public LocationData Location { get; set; }

        public int Number { get; set; }

        public int NumberOfDataObject { get; set; }

        public AudioData Audio
        {
            get { return audio; }
            set => audio = value;
        }

        public PtzSettingsData PtzSettings => ptzSettings;

        public int NumberOfVideoStreams { get; set; }

        public CodecData Stream1Codec
        {
            get { return stream1Codec; }
            set => stream1Codec = value;
        }

        public QualityData Stream1Quality
        {
            get { return stream1Quality; }
            set => stream1Quality = value;
        }

        public CodecData Stream2Codec { get => stream2Codec; set => stream2Codec = value; }

        public List<CodecPair> CodecList { get; private set; }

        public bool IsRoiEnabled { get; set; }

        public StreamQualityData Stream2Quality
        {
            get { return stream2Quality; }
            set => stream2Quality = value;
        }

        public LiveStreamData LiveStream
        {
            get { return liveStream; }
            set => liveStream = value;
        }

        public string Comment { get; set; }

        public int MinStorageTime { get; set; }

        public int MaxStorageTime { get; set; }

        public int MinStorageTimeSecondary { get; set; }

        public int MaxStorageTimeSecondary { get; set; }

        public bool CanConfigureAsDome { get; set; }

        public ScheduledSettingData ScheduledSetting { get; set; }

        public ScheduledSettingData ScheduledSettingSecondary { get; set; }

        public bool IsBufferedRecordingPossible { get; set; }

        public bool IsBufferedRecording { get; set; }

        public string MaxPreAlarmDuration { get; set; }

        public int EventPreAlarmDuration { get; set; }

        /// <summary>
        /// Formats a duration in seconds as hh:mm:ss. For 3725 it computes 3725/60/60 = 1 hour,
        /// (3725/60)%60 = 2 minutes and 3725%60 = 5 seconds, giving 01:02:05.
        /// </summary>
        public static string MaxAlarmDurationString(int maxAlarmDuration)
        {
            return string.Format(
                "{0:D2}:{1:D2}:{2:D2}",
                (maxAlarmDuration / 60 / 60) % 60,
                (maxAlarmDuration / 60) % 60,
                maxAlarmDuration % 60);
        }

        public OnvifProfileData OnvifLiveProfile { get; set; }

        public OnvifProfileData OnvifRecordingProfile { get; set; }

        public LiveConnectModeEnum LiveConnectMode { get; set; }

        public bool HasDomeProtocol { get; set; }

        public bool HasInitialDomeProtocol { get; set; }

        public RecordingTargetData PrimaryRecordingTarget { get; set; }

        public RecordingTargetData OriginalPrimaryRecordingTarget { get; set; }

        public RecordingTargetData SecondaryRecordingTarget { get; set; }

        public RecordingTargetData OriginalSecondaryRecordingTarget { get; set; }

        public StreamingProtocol StreamingProtocol { get; set; }

        public string DeviceTypeName { get; set; }

        public bool SupportsUDPEncryption { get; set; }

        public bool IsVideoApiCompatible { get; set; }

        public bool IsVideoSdkCompatible { get; set; }

        public bool IsThomsonLineOnvifProxy { get; set; }

        public string ProgId { get; set; }

        public AttachedProxyData AttachedProxyData { get; set; }

        public bool IsPanoramicCamera { get; set; }

        public EncoderPlatformEnum ActivePlatformStream1
        {
            get
            {
                // With a version 2 quality group the platform depends on the chosen codec profile:
                // the int Codec is cast to VcsVideoCodecProfileNew and resolved against the device
                // platform. Otherwise the encoder's own platform applies. Encoder must be set
                // before this is read.
                if (Stream1Quality.GroupVersion2)
                {
                    return ((VcsVideoCodecProfileNew)Stream1Codec.Codec).PlatformId(Encoder.DevicePlatformId);
                }

                return Encoder.EncoderPlatformId;
            }
        }

        public string ActivePlatformStream1String
        {
            get
            {
                // The order of the checks decides the label. A non-variant stream on a device with
                // a known device platform shows the device platform. Failing that, an unresolved
                // active platform falls back to the encoder platform name, and only a resolved one
                // is named through EncoderPlatformNameProvider.
                if (!Stream1Quality.IsStreamVariant && Encoder.DevicePlatformId != default(DevicePlatformEnum))
                {
                    return Encoder.DevicePlatform;
                }

                if (ActivePlatformStream1 == default(EncoderPlatformEnum))
                {
                    return Encoder.EncoderPlatform;
                }

                return EncoderPlatformNameProvider.PlatformName(ActivePlatformStream1);
            }
        }

        public EncoderPlatformEnum ActivePlatformStream2
        {
            get
            {
                // Same rule as for stream 1, except that the group flag sits one level deeper, in
                // Stream2Quality.Quality.
                if (Stream2Quality.Quality.GroupVersion2)
                {
                    return ((VcsVideoCodecProfileNew)Stream2Codec.Codec).PlatformId(Encoder.DevicePlatformId);
                }

                return Encoder.EncoderPlatformId;
            }
        }

        public string ActivePlatformStream2String
        {
            get
            {
                // A stream 2 codec of 0 takes the stream 1 label unchanged. The remaining checks
                // mirror ActivePlatformStream1String, using stream 2's quality and platform.
                if (Stream2Codec.Codec == 0)
                {
                    return ActivePlatformStream1String;
                }

                if (!Stream2Quality.Quality.IsStreamVariant && Encoder.DevicePlatformId != default(DevicePlatformEnum))
                {
                    return Encoder.DevicePlatform;
                }

                if (ActivePlatformStream2 == default(EncoderPlatformEnum))
                {
                    return Encoder.EncoderPlatform;
                }

                return EncoderPlatformNameProvider.PlatformName(ActivePlatformStream2);
            }
        }

        #endregion Public Properties

        #region Public Methods and Operators

        public static int[] GetPredefinedStorageTimes(bool isMinColumn)
        {
            // Works on a copy, so the shared static array stays unchanged. The minimum column gets
            // 0 in front (0, 1, 2, ..., 120). The maximum column gets it at the end (1, ..., 120,
            // 0), where GetStorageTimeString shows it as unlimited.
            var times = PredefinedStorageTimes.ToList();
            if (isMinColumn)
            {
                times.Insert(0, 0);
            }
            else
            {
                times.Add(0);
            }

            return times.ToArray();
        }

        /// <summary>
        /// Returns the static array itself, not a copy, so callers must not write into it.
        /// </summary>
        public static int[] GetPredefinedStorageTimes()
        {
            return PredefinedStorageTimes;
        }

        public static string GetStorageTimeString(int storageTime, bool isMinColumn)
        {
            // Only the maximum column treats 0 as unlimited. In the minimum column 0 prints as 0,
            // and any other value prints as invariant-culture digits, such as 14.
            if ((storageTime == 0) && !isMinColumn)
            {
                return Resource.UnlimitedRetentionTime;
            }

            var storageTimeString = storageTime.ToString(CultureInfo.InvariantCulture);
            return storageTimeString;
        }

        /// <summary>
        /// Primary recording needs both a recording or streaming gateway camera and a primary
        /// target.
        /// </summary>
        public bool IsPrimaryRecordingPossible
            => (IsRecordingAndNoVsgCamera || IsStreamingGatewayCamera)
               && (PrimaryRecordingTarget != null);

        /// <summary>
        /// Turning buffered recording on makes secondary recording impossible, even when a
        /// secondary target is set.
        /// </summary>
        public bool IsSecondaryRecordingPossible
            => SupportsSecondaryRecording && !IsBufferedRecording && (SecondaryRecordingTarget != null);

        /// <summary>
        /// Buffered recording is offered only when primary recording is possible and no secondary
        /// target is set. It therefore can never be true at the same time as
        /// IsSecondaryRecordingPossible, which needs a secondary target.
        /// </summary>
        public bool IsBufferedRecordingEnabled
            => IsBufferedRecordingPossible && IsPrimaryRecordingPossible && (SecondaryRecordingTarget == null);

        public bool IsCrossAudioSupported()
        {
            // Cross audio is tied to the same selection value that IsNvrCamera checks.
            return SelectionType == CameraPageSelection.Nvr;
        }

        public bool IsDibosCamera()
        {
            return SelectionType == CameraPageSelection.Dibos;
        }

        public bool IsDvrCamera()
        {
            return SelectionType == CameraPageSelection.Dvr;
        }

        public bool IsNvrCamera()
        {
            return SelectionType == CameraPageSelection.Nvr;
        }

        public bool IsAllegiantCamera()
        {
            return SelectionType == CameraPageSelection.Matrix;
        }

        /// <summary>
        /// Any stream other than Stream1 or Stream2 gets the enum's default value instead of
        /// throwing.
        /// </summary>
        public EncoderPlatformEnum ActivePlatform(EncoderStreamEnum stream)
        {
            switch (stream)
            {
                case EncoderStreamEnum.Stream1:
                    return ActivePlatformStream1;
                case EncoderStreamEnum.Stream2:
                    return ActivePlatformStream2;
                default:
                    return default(EncoderPlatformEnum);
            }
        }

        public override string ToString()
        {
            return CameraName;
        }

        #endregion Public Methods and Operators
    }

    /// <summary>
    /// Value type for an encoder family. Two instances are equal when their Family matches, so a
    /// freshly created instance finds an existing key in a dictionary keyed by EncoderType.
    /// </summary>
    public class EncoderType : IEquatable<EncoderType>
    {
        /// <summary>
        /// Lists the four real families in a fixed order; None is not included.
        /// </summary>
        public static IEnumerable<EncoderType> GetAll()
        {
            yield return new EncoderType(EncoderTypeEnum.Vipx);
            yield return new EncoderType(EncoderTypeEnum.Arm);
            yield return new EncoderType(EncoderTypeEnum.ArmHd);
            yield return new EncoderType(EncoderTypeEnum.Vsg);
        }

        /// <summary>
        /// Three chip sets fold into the Vipx family, so converting back through the ChipSet
        /// property gives VipX for all of them. A chip set not listed here leaves Family at its
        /// default value.
        /// </summary>
        public EncoderType(ChipSet chipSet)
        {
            switch (chipSet)
            {
                case ChipSet.None:
                    Family = EncoderTypeEnum.None;
                    break;
                case ChipSet.VideoJet7000:
                case ChipSet.VipX:
                case ChipSet.VipXm:
                    Family = EncoderTypeEnum.Vipx;
                    break;
                case ChipSet.Arm:
                    Family = EncoderTypeEnum.Arm;
                    break;
                case ChipSet.ArmHd:
                    Family = EncoderTypeEnum.ArmHd;
                    break;
                case ChipSet.Vsg:
                    Family = EncoderTypeEnum.Vsg;
                    break;
            }
        }

        public EncoderType()
        {
            // Gives the None family, the same result as converting from ChipSet.None.
            Family = EncoderTypeEnum.None;
        }

        public EncoderType(EncoderTypeEnum family)
        {
            Family = family;
        }

        public EncoderTypeEnum Family { get; private set; }

        public ChipSet ChipSet
        {
            get
            {
                switch (Family)
                {
                    case EncoderTypeEnum.None:
                        return ChipSet.None;
                    case EncoderTypeEnum.Vipx:
                        return ChipSet.VipX;
                    case EncoderTypeEnum.Arm:
                        return ChipSet.Arm;
                    case EncoderTypeEnum.ArmHd:
                        return ChipSet.ArmHd;
                    case EncoderTypeEnum.Vsg:
                        return ChipSet.Vsg;
                    // Any Family outside the five listed values throws here instead of returning a
                    // chip set.
                    default:
                        throw new InvalidOperationException("missing family");
                }
            }
        }

        public IEnumerable<RecordingStreamEnum> GetStreamList(bool includesOff)
        {
            // Runs lazily, and with includesOff the NoRecording entry comes first. For example,
            // ArmHd with includesOff yields NoRecording, Stream1, Stream2 and Stream3, while None
            // yields only NoRecording.
            if (includesOff)
            {
                yield return RecordingStreamEnum.NoRecording;
            }

            switch (Family)
            {
                case EncoderTypeEnum.Vipx:
                    yield return RecordingStreamEnum.Stream1;
                    break;
                case EncoderTypeEnum.Arm:
                    yield return RecordingStreamEnum.Stream1;
                    yield return RecordingStreamEnum.Stream2;
                    break;
                case EncoderTypeEnum.ArmHd:
                    yield return RecordingStreamEnum.Stream1;
                    yield return RecordingStreamEnum.Stream2;
                    yield return RecordingStreamEnum.Stream3;
                    break;
                case EncoderTypeEnum.Vsg:
                    yield return RecordingStreamEnum.Stream1;
                    break;
            }
        }

        #region Equality
        /// <summary>
        /// Compares only Family. Null gives false, and the same reference gives true without
        /// reading Family.
        /// </summary>
        public bool Equals(EncoderType other)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            return object.Equals(other.Family, Family);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // Uses an exact type check, so an instance of a derived type is never equal through
            // this overload.
            if (obj.GetType() != typeof(EncoderType))
            {
                return false;
            }

            return Equals((EncoderType)obj);
        }

        public override int GetHashCode()
        {
            // Uses only Family, so the hash agrees with Equals.
            return Family.GetHashCode();
        }
        #endregion
    }
}

/*
 * Abstract base for encoder device objects in the VMS package. Subclasses supply identity,
 * address, credentials and device type. This class persists platform, chipset family and stream
 * settings through the base indexer, and exposes cameras, inputs, relays, audio devices, monitors
 * and serial ports as child collections. Recording quality usage is recomputed on demand from the
 * cameras' recording settings and checked against MaxRecordingQualities before a quality may be
 * set. The stream checks and lists map each chipset family to the live, alarm and recording
 * streams it allows. Connection and authentication state sit in static containers keyed by network
 * address, shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Cctv.DeviceApi.Config;
using Ixdalin.Collections.Generic;
using Ixdalin.Utilities;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using ObjectRepository.Attributes;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Devices;
using ObjectRepository.Packages.RecordingSettings;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.Vms
{
    /// <summary>
    /// Base class for all encoder devices
    /// </summary>
    [DataClass(typeof(VmsPackage))]
    public abstract class EncoderDeviceDataObject : CompositeDeviceDataObject, IAssignable, IPingable, ICodec, IConfigurableEncoder, IEncoder, INetworkDevice, IConfigurableNetworkDevice
    {
        /// <summary>
        /// Caps how many distinct recording qualities the cameras of this encoder may use together;
        /// CanSetQuality compares the count from GetUsedRecordingQualities against it.
        /// </summary>
        public abstract int MaxRecordingQualities
        {
            get;
        }

        public abstract int DeviceType
        {
            get;
            set;
        }

        public abstract string VsdkDeviceTypeName
        {
            get;
            set;
        }

        public abstract string VrmDeviceType
        {
            get;
            set;
        }

        public abstract string FriendlyName
        {
            get;
            set;
        }

        protected abstract IEncoderType Type
        {
            get;
        }

        public abstract string NetworkAddress
        {
            get;
            set;
        }

        /// <summary>
        /// Assignments are discarded, so reads return an empty string unless a subclass overrides
        /// the property.
        /// </summary>
        public virtual string Protocol
        {
            get => string.Empty;
            // ReSharper disable once ValueParameterNotUsed because we want to keep getter and setter
            set
            { }
        }

        /// <summary>
        /// Static, so one container serves every encoder object of every subclass, and entries are
        /// looked up by NetworkAddress rather than by instance.
        /// </summary>
        private static ValueContainer<string, State> states = new ValueContainer<string, State>(State.Unknown) { IgnoreNullKeys = true };

        /// <summary>
        /// Authentication results are likewise static and keyed by NetworkAddress; CanAuthenticate
        /// reads and writes them.
        /// </summary>
        private static ValueContainer<string, AuthenticationState> authStates = new ValueContainer<string, AuthenticationState>(AuthenticationState.UnknownAuthentication) { IgnoreNullKeys = true };

        public abstract string UserName
        {
            get;
            set;
        }

        public abstract string Password
        {
            get;
            set;
        }

        public EncoderDeviceDataObject()
        { }

        /// <summary>
        /// Rebuilt on every read from the cameras' recording settings and sorted with
        /// NamedObjectComparer, so the array does not follow later changes.
        /// </summary>
        public RecordingQualityDataObject[] UsedRecordingQualities
        {
            get
            {
                var list = GetUsedRecordingQualities();
                list.Sort(new NamedObjectComparer<RecordingQualityDataObject>());
                return list.ToArray();
            }
        }

        public bool IsQualityUsed(RecordingQualityDataObject usedRecordingQualities)
        {
            var qualities = GetUsedRecordingQualities();
            return qualities.Contains(usedRecordingQualities);
        }

        /// <summary>
        /// Cap check for assigning a quality. With MaxRecordingQualities 2 and used {A, B}, setting
        /// A again returns true and setting C returns false; with only {A} used, any quality is
        /// accepted. A count above the cap returns false even for a quality already in use.
        /// </summary>
        public bool CanSetQuality(RecordingQualityDataObject recordingQualityDataObject)
        {
            // Allow to reset
            if (recordingQualityDataObject == null)
                return true;

            var qualities = GetUsedRecordingQualities();
            var count = qualities.Count;

            // We can always add new values until the max is reached ...
            if (count < MaxRecordingQualities)
                return true;

            // although max is reached we can still set a yet used value again
            if (count == MaxRecordingQualities && qualities.Contains(recordingQualityDataObject))
                return true;

            // anything else is not allowed
            return false;
        }

        /// <summary>
        /// Walks every camera, which the foreach casts to RecordingCameraDataObject, then each
        /// recording setting and its AllQualities. Non-null qualities are kept once each, in
        /// first-seen order, by Contains equality. Nothing is cached, so IsQualityUsed and
        /// CanSetQuality see the current settings on each call.
        /// </summary>
        private List<RecordingQualityDataObject> GetUsedRecordingQualities()
        {
            var qualities = new List<RecordingQualityDataObject>();

            foreach (RecordingCameraDataObject camera in Cameras)
            {
                foreach (var item in camera.RecordingSettings)
                {
                    var cameraQualities = item.AllQualities;
                    foreach (var quality in cameraQualities)
                    {
                        // wichtig: hier muss die Gleichheit verhindert werden, sonst ist die Liste immer voll
                        if (quality != null && !qualities.Contains(quality))
                            qualities.Add(quality);
                    }
                }
            }
            return qualities;
        }

        public override string DeviceTypeDisplayName => FriendlyName;

        /// <summary>
        /// Derived from the AudioDevices child collection, so it becomes true as soon as one audio
        /// device is attached.
        /// </summary>
        public virtual bool HasAudio => AudioDevices.Count > 0;

        /// <summary>
        /// The enum is stored as an int through the base indexer, keyed by this accessor's method,
        /// and cast back on read; the other DataMember properties below use the same pattern.
        /// </summary>
        [DataMember]
        public DevicePlatformEnum Platform
        {
            get => (DevicePlatformEnum)(int)this[MethodBase.GetCurrentMethod()];
            set => this[MethodBase.GetCurrentMethod()] = (int)value;
        }

        [DataMember]
        public EncoderPlatformEnum EncoderPlatform
        {
            get => (EncoderPlatformEnum)(int)this[MethodBase.GetCurrentMethod()];
            set => this[MethodBase.GetCurrentMethod()] = (int)value;
        }

        [DataMember]
        public ChipSet EncoderFamily
        {
            get => (ChipSet)(int)this[MethodBase.GetCurrentMethod()];
            set => this[MethodBase.GetCurrentMethod()] = (int)value;
        }

        /// <summary>
        /// Trymedia, TexasInstruments and Sahara count as one family, so (Sahara, Trymedia) gives
        /// true; any other value matches only itself, so (Ambarella, AmbarellaHD) gives false.
        /// </summary>
        public static bool IsEqualEncoderFamily(ChipSet encoderFamily, ChipSet otherEncoderFamily)
        {
            switch (encoderFamily)
            {
                case ChipSet.Trymedia:
                case ChipSet.TexasInstruments:
                case ChipSet.Sahara:
                    {
                        return otherEncoderFamily == ChipSet.Trymedia ||
                               otherEncoderFamily == ChipSet.TexasInstruments ||
                               otherEncoderFamily == ChipSet.Sahara;
                    }
                default:
                    {
                        return encoderFamily == otherEncoderFamily;
                    }
            }
        }

        /// <summary>
        /// Encoders of the Trymedia, TexasInstruments or Sahara group accept every quality without
        /// inspecting it.
        /// </summary>
        public bool IsLiveQualityPossible(RecordingQualityPredefinedDataObject value)
        {
            switch (EncoderFamily)
            {
                case ChipSet.Trymedia:
                case ChipSet.TexasInstruments:
                case ChipSet.Sahara: return true;
                default:
                    // only RecordingQualityPredefinedDataObjects are supported, but not RecordingQualityCustomDataObjects
                    return (value == null || value is RecordingQualityPredefinedDataObject);
            }
        }

        /// <summary>
        /// The Trymedia/TexasInstruments/Sahara group and both Ambarella chipsets allow only
        /// Stream1 and Stream2, so Stream3 on an AmbarellaHD encoder returns false; other families
        /// accept any live stream.
        /// </summary>
        public bool IsLiveStreamPossible(LiveStreamEnum stream)
        {
            switch (EncoderFamily)
            {
                case ChipSet.Trymedia:
                case ChipSet.TexasInstruments:
                case ChipSet.Sahara:
                case ChipSet.Ambarella:
                case ChipSet.AmbarellaHD:
                    return (stream == LiveStreamEnum.Stream1 || stream == LiveStreamEnum.Stream2);
                default: return true;
            }
        }

        /// <summary>
        /// Unlike IsRecordingStreamPossible, this accepts Off for the restricted families.
        /// Sahara-type chipsets allow Off or Stream1, Ambarella adds Stream2, and AmbarellaHD also
        /// adds IframeOnly; other families accept anything.
        /// </summary>
        public bool IsAlarmStreamPossible(RecordingStreamEnum stream)
        {
            switch (EncoderFamily)
            {
                case ChipSet.Trymedia:
                case ChipSet.TexasInstruments:
                case ChipSet.Sahara:
                    return (stream == RecordingStreamEnum.Off || stream == RecordingStreamEnum.Stream1);

                case ChipSet.Ambarella:
                    return (stream == RecordingStreamEnum.Off || stream == RecordingStreamEnum.Stream1 || stream == RecordingStreamEnum.Stream2);

                case ChipSet.AmbarellaHD:
                    return (stream == RecordingStreamEnum.Off || stream == RecordingStreamEnum.Stream1 || stream == RecordingStreamEnum.Stream2 || stream == RecordingStreamEnum.IframeOnly);

                default: return true;
            }
        }

        /// <summary>
        /// For the three restricted chipset groups Off is rejected: Sahara-type allows only
        /// Stream1, Ambarella allows Stream1 and Stream2, and AmbarellaHD also allows IframeOnly.
        /// </summary>
        public bool IsRecordingStreamPossible(RecordingStreamEnum stream)
        {
            switch (EncoderFamily)
            {
                case ChipSet.Trymedia:
                case ChipSet.TexasInstruments:
                case ChipSet.Sahara:
                    return (stream == RecordingStreamEnum.Stream1);

                case ChipSet.Ambarella:
                    return (stream == RecordingStreamEnum.Stream1 || stream == RecordingStreamEnum.Stream2);

                case ChipSet.AmbarellaHD:
                    return (stream == RecordingStreamEnum.Stream1 || stream == RecordingStreamEnum.Stream2 || stream == RecordingStreamEnum.IframeOnly);

                default: return true;
            }
        }

        /// <summary>
        /// Builds the list in the fixed order Off, Stream1, Stream2, IframeOnly, adding entries by
        /// family: AmbarellaHD with includesOff gives all four, while a Sahara encoder without Off
        /// gives only Stream1.
        /// </summary>
        public IList<RecordingStreamEnum> PossibleStreamValues(bool includesOff)
        {
            var list = new List<RecordingStreamEnum>();

            if (includesOff)
                list.Add(RecordingStreamEnum.Off);

            list.Add(RecordingStreamEnum.Stream1);

            if (EncoderFamily == ChipSet.Ambarella || EncoderFamily == ChipSet.AmbarellaHD)
                list.Add(RecordingStreamEnum.Stream2);

            if (EncoderFamily == ChipSet.AmbarellaHD)
                list.Add(RecordingStreamEnum.IframeOnly);

            return list;
        }

        /// <summary>
        /// Family-independent superset of PossibleStreamValues, in the same order.
        /// </summary>
        public static IList<RecordingStreamEnum> AllPossibleStreamValues(bool includesOff)
        {
            var list = new List<RecordingStreamEnum>();

            if (includesOff)
                list.Add(RecordingStreamEnum.Off);

            list.Add(RecordingStreamEnum.Stream1);
            list.Add(RecordingStreamEnum.Stream2);
            list.Add(RecordingStreamEnum.IframeOnly);

            return list;
        }

        /// <summary>
        /// Driven by NumEncoderStreams rather than by the chipset: 0 or 1 gives [Stream1], 2 adds
        /// Stream2, and 3 or more gives all three.
        /// </summary>
        public virtual IList<LiveStreamEnum> PossibleLiveStreamValues()
        {
            var list = new List<LiveStreamEnum>();

            list.Add(LiveStreamEnum.Stream1);
            if (NumEncoderStreams > 1)
                list.Add(LiveStreamEnum.Stream2);

            if (NumEncoderStreams > 2)
                list.Add(LiveStreamEnum.Stream3);

            return list;
        }

        public static IList<LiveStreamEnum> AllPossibleLiveStreamValues()
        {
            var list = new List<LiveStreamEnum>();

            list.Add(LiveStreamEnum.Stream1);
            list.Add(LiveStreamEnum.Stream2);
            list.Add(LiveStreamEnum.Stream3);

            return list;
        }

        [DataMember]
        public virtual int NumEncoderStreams
        {
            get => (int)this[MethodBase.GetCurrentMethod()];
            set => this[MethodBase.GetCurrentMethod()] = value;
        }


        [DataMember]
        public int VsgEncoderId
        {
            get => (int)this[MethodBase.GetCurrentMethod()];
            set => this[MethodBase.GetCurrentMethod()] = value;
        }

        /// <summary>
        /// Each read wraps the stored value in a new ValueCollection owned by this object; the
        /// child collections below follow the same pattern.
        /// </summary>
        [Child]
        [DataMember(typeof(SerialPortDataObject), Binding.Composite)]
        public ValueCollection<SerialPortDataObject> SerialPorts => new ValueCollection<SerialPortDataObject>(this[MethodBase.GetCurrentMethod()], this);

        #region Implement IConfigurableEncoder

        /// <summary>
        /// Returns Parent when it is of type T, otherwise default(T), which is null for reference
        /// types.
        /// </summary>
        T IConfigurableEncoder.Parent<T>()
        {
            return Parent is T parent ? parent : default(T);
        }

        #endregion

        #region Implement IEncoder interface

        Guid IEncoder.ID => Id;

        /// <summary>
        /// A new InstanceId pairing this object's Id with its ServerId is built on every read.
        /// </summary>
        InstanceId IEncoder.InstanceId => new InstanceId(Id, ServerId);

        [Child]
        [DataMember(typeof(CameraDataObject), Binding.Composite)]
        public ValueCollection<CameraDataObject> Cameras => new ValueCollection<CameraDataObject>(this[MethodBase.GetCurrentMethod()], this);

        /// <summary>
        /// Exposes the same camera collection to IEncoder callers as ICamera items.
        /// </summary>
        IEnumerable<ICamera> IEncoder.Cameras => Cameras.Covariant<CameraDataObject, ICamera>();

        IEncoderType IEncoder.Type => Type;

        [Child]
        [DataMember(typeof(InputDataObject), Binding.Composite)]
        public ValueCollection<InputDataObject> Inputs => new ValueCollection<InputDataObject>(this[MethodBase.GetCurrentMethod()], this);

        [Child]
        [DataMember(typeof(RelayDataObject), Binding.Composite)]
        public ValueCollection<RelayDataObject> Relays => new ValueCollection<RelayDataObject>(this[MethodBase.GetCurrentMethod()], this);

        [Child]
        [DataMember(typeof(AudioDeviceDataObject), Binding.Composite)]
        public ValueCollection<AudioDeviceDataObject> AudioDevices => new ValueCollection<AudioDeviceDataObject>(this[MethodBase.GetCurrentMethod()], this);

        [Child]
        [DataMember(typeof(MonitorDataObject), Binding.Composite)]
        public ValueCollection<MonitorDataObject> Monitors => new ValueCollection<MonitorDataObject>(this[MethodBase.GetCurrentMethod()], this);

        /// <summary>
        /// The getter builds a new NetworkCredential from UserName and Password each time, so
        /// changing the returned object does not update this device. Setting null clears both
        /// fields to empty strings.
        /// </summary>
        public NetworkCredential Credentials
        {
            get { return new NetworkCredential(UserName, Password); }
            set
            {
                if (value == null)
                {
                    UserName = string.Empty;
                    Password = string.Empty;
                }
                else
                {
                    UserName = value.UserName;
                    Password = value.Password;
                }
            }
        }

        [DataMember]
        public virtual AssignmentState AssignmentState
        {
            get => (AssignmentState)(int)this[MethodBase.GetCurrentMethod()];
            set => this[MethodBase.GetCurrentMethod()] = (int)value;
        }

        /// <summary>
        /// Backed by the static states container, so the value belongs to the network address
        /// rather than to this object; changing NetworkAddress switches to another entry.
        /// </summary>
        public virtual State State
        {
            get => states[NetworkAddress];
            set => states[NetworkAddress] = value;
        }

        public virtual AuthenticationState CanAuthenticate
        {
            get => authStates[NetworkAddress];
            set => authStates[NetworkAddress] = value;
        }

        public virtual bool IsGenericDevice => false;

        public virtual DualRecordingCapabilityEnum DualRecordingCapability
        {
            get => DualRecordingCapabilityEnum.SingleRecording;

            set
            {
                // we can't change the capability of encoders (only of cameras), so ignore any changes
            }
        }

        public virtual bool HasSecondaryRecordingParent => false;

        /// <summary>
        /// Fixed at false; assignments are discarded.
        /// </summary>
        public virtual bool SupportsUDPEncryption
        {
            get => false;

            set
            {
            }
        }

        #endregion
    }
}

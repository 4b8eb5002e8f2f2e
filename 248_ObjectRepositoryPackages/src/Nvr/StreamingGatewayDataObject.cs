/*
 * Models a streaming gateway device as a stored data object whose properties are read and written
 * through the base indexer, keyed by the MethodInfo of each accessor. The gateway owns a set of
 * encoders, and its cameras, relays, inputs and gateway channels are derived by flattening those
 * encoders, so they reflect the encoder set at the moment they are read. Line numbers and encoder
 * numbers are handed out from the range 1 to NumberOfLines by scanning the ones already taken.
 * Network address and protocol can be overridden by transient values that take precedence over the
 * stored ones, and both feed the per-role connection strings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Net;
using System.Reflection;
using Ixdalin.Cctv;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Cctv.DeviceApi.Config;
using Ixdalin.Utilities;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using log4net;
using ObjectRepository.Attributes;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Devices;
using ObjectRepository.Packages.MonitorLayout;
using ObjectRepository.Packages.Network;
using ObjectRepository.Packages.RecordingSettings;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;
using ObjectRepository.TypeSystem.DataAttributes;


namespace ObjectRepository.Packages.Nvr
{
    [AuditTrailClass(DomainCategory.Devices, "DeviceType_Vsg")]
    [DataClass(typeof(NvrPackage))]
    public abstract class StreamingGatewayDataObject : CompositeDeviceDataObject, IConfigurableEncoder, IMappableNetworkDevice, ICredentialProperties, IVcsDeviceWithParentVrm, Vms.INetworkDevice
    {
        /// <summary>
        /// Fallback that LocalProtocol returns when the stored protocol is null or empty.
        /// </summary>
        private const string DefaultProtocol = "rcpp";

        /// <summary>
        /// Override set through the Protocol setter; while it is null, Protocol falls back to
        /// LocalProtocol. It is not declared as a data member.
        /// </summary>
        private TransientData<string> protocol;
        /// <summary>
        /// Initial NumberOfLines, which bounds the 1-based line and encoder numbers handed out
        /// below.
        /// </summary>
        public const int DefaultNumberOfLines = 32;

        protected StreamingGatewayDataObject()
        {
            // Seeds the stored line count, so the number searches have a range of 1 to 32 until it
            // is changed.
            NumberOfLines = DefaultNumberOfLines;
        }

        public abstract IEncoderType Type { get; }

        [AuditTrailMember(DomainType.Device, "NetworkAddress", IncludeMode.Always)]
        [DataMember(TypeKey = "NetworkAddress")]
        [NotNull(TriggerStringEmpty = true)]
        public string LocalNetworkAddress
        {
            // Reads and writes go through the base indexer, keyed by the MethodInfo of the running
            // accessor; the same pattern backs every stored property below.
            get { return (string)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public string LocalProtocol
        {
            get
            {
                var result = (string)this[MethodInfo.GetCurrentMethod()];
                // An unset or empty stored value reads as DefaultProtocol, so this getter never
                // returns an empty protocol.
                if (String.IsNullOrEmpty(result))
                {
                    result = DefaultProtocol;
                }

                return result;
            }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Runtime override of the address; when it yields a non-null value, NetworkAddress returns
        /// it instead of the translated stored address.
        /// </summary>
        private TransientData<string> transientNetworkAddress;

        public string TransientNetworkAddress
        {
            get { return transientNetworkAddress == null ? null : transientNetworkAddress.GetValue(); }

            // Each assignment wraps the value in a new TransientData bound to this object,
            // replacing any earlier override.
            set { transientNetworkAddress = new TransientData<string>(value, this); }
        }

        [DataMemberReference]
        public string NetworkAddress
        {
            // The override wins; otherwise the stored LocalNetworkAddress goes through
            // TranslateAddress. The setter writes only the stored address, so an active override
            // still hides the new value.
            get { return TransientNetworkAddress ?? TranslateAddress(LocalNetworkAddress); }
            set { LocalNetworkAddress = value; }
        }

        [AuditTrailMember(DomainType.Configuration, "UserName")]
        [DataMember]
        public string UserName
        {
            get { return (string)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public string Password
        {
            get { return (string)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public int NumberOfLines
        {
            get { return (int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        public NetworkCredential Credentials
        {
            // Builds a new NetworkCredential from UserName and Password on every read, so editing
            // the returned object leaves this device unchanged.
            get { return new NetworkCredential(UserName, Password); }
            set
            {
                // A null credential clears both stored fields to empty strings instead of keeping
                // the old values.
                UserName = value == null ? string.Empty : value.UserName;
                Password = value == null ? string.Empty : value.Password;
            }
        }

        [DataMember]
        public string UserPassword
        {
            get { return (string)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        T IConfigurableEncoder.Parent<T>()
        {
            // Returns Parent as T when it is of that type and default(T) otherwise, such as null
            // for a reference type; the detour through object lets the cast compile for any T.
            return Parent is T ? (T)(object)Parent : default(T);
        }


        Guid IEncoder.ID
        {
            get { return Id; }
        }

        InstanceId IEncoder.InstanceId
        {
            get { return new InstanceId(Id, ServerId); }
        }


        [AuditTrailMember(DomainType.Configuration, "SupportsUDPEncryption")]
        [DataMember]
        public bool SupportsUDPEncryption
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Returns the firmware version. The High-Order Word returns the major version number;
        /// the Low-Order Word returns the minor version number.
        /// </summary>
        [DataMember]
        public int FirmwareVersion
        {
            get { return (int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [AuditTrailMember(DomainType.Configuration, "SecureConnection")]
        [DataMember]
        public bool SecureConnection
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        // Unassigned number of lines
        public int VacantGatewayLineNumbers
        {
            // Line count minus the channels currently attached to cameras of the encoders; 32
            // lines and 5 channels give 27.
            get { return NumberOfLines - StreamingGatewayChannels.Count(); }
        }

        public ushort FirmwareVersionMajor
        {
            // GetBytes yields the int in the machine's byte order, so on a little-endian machine
            // offset 2 holds the high word: 0x00050003 gives bytes 03 00 05 00 and a major version
            // of 5.
            get { return BitConverter.ToUInt16(BitConverter.GetBytes(FirmwareVersion), sizeof(ushort)); }
        }

        public ushort FirmwareVersionMinor
        {
            // On a little-endian machine offset 0 holds the low word, so 0x00050003 gives a minor
            // version of 3.
            get { return BitConverter.ToUInt16(BitConverter.GetBytes(FirmwareVersion), 0); }
        }

        /// <summary>
        /// Collects the first count line numbers in 1..NumberOfLines that no gateway channel uses.
        /// With 4 lines, channels on 1 and 3, and a count of 2, it returns [2, 4] and true. When
        /// too few numbers are free, it returns false and the list holds every free number it
        /// found.
        /// </summary>
        public bool TryGetGatewayLineNumbers(int count, out IList<int> freeNumbers)
        {
            // The list is built once, so the loop does not rebuild the channel view on each step;
            // Cast expects every channel to be a StreamingGatewayChannelDataObject.
            var busyNumbers = this.StreamingGatewayChannels.Cast<StreamingGatewayChannelDataObject>().Select(channel =>
                    channel.GatewayLineNumber)
                .ToList();
            var maximumNumbers = this.NumberOfLines;

            freeNumbers = new List<int>();

            for (var i = 1; i <= maximumNumbers; i++)
            {
                if (!busyNumbers.Contains(i))
                {
                    freeNumbers.Add(i);
                }

                // The check runs after each step, so a count of zero or less stops after the first
                // number and returns true.
                if (freeNumbers.Count >= count)
                {
                    break;
                }
            }

            return freeNumbers.Count >= count;
        }

        /// <summary>
        /// Returns the lowest number in 1..NumberOfLines that no encoder uses as VsgEncoderId; with
        /// encoders on 1 and 2 it yields 3. If every number is taken, it returns false and leaves
        /// encoderNumber at 0.
        /// </summary>
        public bool TryGetGatewayEncoderNumber(out int encoderNumber)
        {
            var busyNumbers = this.Encoders.Select(encoder =>
                    encoder.VsgEncoderId)
                .ToList();

            var maximumNumbers = this.NumberOfLines;

            encoderNumber = 0;

            for (var i = 1; i <= maximumNumbers; i++)
            {
                if (!busyNumbers.Contains(i))
                {
                    encoderNumber = i;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Removes the channel's camera from the camera list of every encoder; the channel object
        /// itself is not changed here.
        /// </summary>
        public void RemoveChannelAndCamera(StreamingGatewayChannelDataObject channelDo)
        {
            var cam = channelDo.Camera;

            foreach (var localEncoder in Encoders)
            {
                // Iterates a snapshot so that the removal below does not change the collection
                // being enumerated.
                foreach (var localCam in new List<CameraDataObject>(localEncoder.Cameras))
                {
                    if (localCam.Equals(cam))
                    {
                        localEncoder.Cameras.Remove(localCam);
                    }
                }
            }
        }

        public void AddEncoder(EncoderDeviceDataObject encoderDeviceDataObject)
        {
            // Cameras, relays, inputs and channels of the gateway all follow from this encoder
            // set.
            PrivateEncoders.Add(encoderDeviceDataObject);
        }

        /// <summary>
        /// Returns true only when the encoder was present and has been removed; an absent encoder
        /// leaves the set unchanged and returns false.
        /// </summary>
        public bool RemoveEncoder(EncoderDeviceDataObject encoderDeviceDataObject)
        {
            if (PrivateEncoders.Contains(encoderDeviceDataObject))
            {
                PrivateEncoders.Remove(encoderDeviceDataObject);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Get the hosted gateway channel associated to the encoder.
        /// </summary>
        /// <param name="encoderDataObject">encoderDataObject to retrieve the gateway channel</param>
        /// <returns>gateway channel associated to the specified encoder</returns>
        public static IEnumerable<StreamingGatewayChannelDataObject> EncoderStreamingGatewayChannels(
            EncoderDeviceDataObject encoderDataObject)
        {
            // Cameras without a gateway channel are skipped, so an encoder with none yields an
            // empty list rather than null.
            IList<StreamingGatewayChannelDataObject> gatewayChannels = new List<StreamingGatewayChannelDataObject>();

            foreach (var cam in encoderDataObject.Cameras)
            {
                if (cam.StreamingGatewayChannel != null)
                {
                    gatewayChannels.Add(cam.StreamingGatewayChannel);
                }
            }
            return gatewayChannels;
        }


        /// <summary>
        /// Read only view of streaming gateway channel entries.
        /// </summary>
        public IEnumerable<IProxyAttachedCamera> StreamingGatewayChannels
        {
            get
            {
                // ToList materialises the result on each read, giving a snapshot that
                // VacantGatewayLineNumbers counts.
                return Cameras.Where(cam => cam.StreamingGatewayChannel != null)
                    .Select(cam => cam.StreamingGatewayChannel)
                    .ToList();
            }
        }

        public IEnumerable<RelayDataObject> RelayDataObjects
        {
            // Lazy flattening of the relays of all encoders, evaluated again on each enumeration.
            get { return PrivateEncoders.SelectMany(encoder => encoder.Relays); }
        }

        /// <summary>
        /// The inputs of all encoders
        /// </summary>
        public IEnumerable<InputDataObject> InputDataObjects
        {
            get { return PrivateEncoders.SelectMany(encoder => encoder.Inputs); }
        }


        [AuditTrailMember(DomainType.Configuration, "PrivateEncoders")]
        [DataMember(typeof(EncoderDeviceDataObject), Binding.Composite)]
        internal ValueCollection<EncoderDeviceDataObject> PrivateEncoders
        {
            get
            {
                // Each read wraps the stored value for this member in a new ValueCollection tied
                // to this object.
                return new ValueCollection<EncoderDeviceDataObject>(
                    this[MethodInfo.GetCurrentMethod()], this);
            }
        }

        [Child]
        public IEnumerable<EncoderDeviceDataObject> Encoders
        {
            // Exposes PrivateEncoders as a plain sequence; AddEncoder and RemoveEncoder are the
            // public ways to change it.
            get { return PrivateEncoders; }
        }

        /// <summary>
        /// Cameras held by aggregate binding under the type key Cameras, apart from the cameras
        /// reached through the encoders.
        /// </summary>
        [DataMember(typeof(CameraDataObject), Binding.Aggregate, TypeKey = "Cameras")]
        internal ValueCollection<CameraDataObject> PrivateUnmanagedCameras
        {
            get
            {
                return new ValueCollection<CameraDataObject>(
                    this[MethodInfo.GetCurrentMethod()], this);
            }
        }

        public void RemoveUnmanagedCamera(StreamingGatewayCameraDataObject cameraToRemove)
        {
            PrivateUnmanagedCameras.Remove(cameraToRemove);
        }

        /// <summary>
        /// Read only view of streaming gateway camera entries
        /// without encoder associations
        /// </summary>
        public IEnumerable<StreamingGatewayCameraDataObject> UnmanagedCameras
        {
            // Cast expects every stored camera to be a StreamingGatewayCameraDataObject.
            get { return PrivateUnmanagedCameras.Cast<StreamingGatewayCameraDataObject>(); }
        }

        /// <summary>
        /// encapsulate cameras from these streaming gateway encoders
        /// </summary>
        public IEnumerable<CameraDataObject> Cameras
        {
            // Goes through the explicit IEncoder.Cameras, so both views flatten the same encoder
            // cameras; unmanaged cameras are not included.
            get { return ((IEncoder)this).Cameras.Cast<CameraDataObject>(); }
        }

        IEnumerable<ICamera> IEncoder.Cameras
        {
            get { return PrivateEncoders.SelectMany(encoder => encoder.Cameras); }
        }


        public virtual string Protocol
        {
            // Takes the transient override if one was set, else LocalProtocol, and passes it with
            // the stored address to TranslateProtocol; the setter never writes the stored
            // protocol.
            get { return TranslateProtocol(protocol == null ? LocalProtocol : protocol.GetValue(), LocalNetworkAddress); }
            set { protocol = new TransientData<string>(value, this); }
        }

        public abstract int DeviceType { get; set; }

        public abstract string VsdkDeviceTypeName { get; set; }

        public abstract string VrmDeviceType { get; set; }

        public ChipSet EncoderFamily
        {
            get { return ChipSet.Vsg; }
        }

        public bool IsReferenceImageCapable
        {
            get { return false; }
        }

        public IList<LiveStreamEnum> PossibleLiveStreamValues()
        {
            // Builds a new list on each call, so callers may change it; it always holds Stream1
            // and Stream2.
            var possStreams = new List<LiveStreamEnum>();
            possStreams.Add(LiveStreamEnum.Stream1);
            possStreams.Add(LiveStreamEnum.Stream2);
            return possStreams;
        }

        public override string DeviceTypeDisplayName
        {
            get { return Res.DeviceType_Vsg; }
        }

        public string GetUserName(CredentialRoleEnum role)
        {
            // Only the Service and User roles are mapped here and in the two methods below; any
            // other role throws NotImplementedException.
            switch (role)
            {
                case CredentialRoleEnum.Service:
                    // The administrator user name is the literal "service", while NormalUser
                    // maps to the literal "user".
                    return "service";
                case CredentialRoleEnum.User:
                    return "user";
                default:
                    throw new System.NotImplementedException("role " + role.ToString() + " is not implemented");
            }
        }

        public string GetPassword(CredentialRoleEnum role)
        {
            // Service pairs with Password and User with UserPassword, matching the fixed names
            // from GetUserName.
            switch (role)
            {
                case CredentialRoleEnum.Service:
                    return Password;
                case CredentialRoleEnum.User:
                    return UserPassword;
                default:
                    throw new System.NotImplementedException("role " + role.ToString() + " is not implemented");
            }
        }

        public string GetConnectionString(CredentialRoleEnum role)
        {
            switch (role)
            {
                case CredentialRoleEnum.Service:
                    // The administrator form uses the fixed user "service" with Password. The
                    // NormalUser form uses the fixed user "user" with UserPassword. The
                    // password is embedded unescaped.
                    return String.Format("{0}://service:{1}@{2}", Protocol, Password, NetworkAddress);
                case CredentialRoleEnum.User:
                    return String.Format("{0}://{1}:{2}@{3}", Protocol, "user", UserPassword, NetworkAddress);
                default:
                    throw new System.NotImplementedException("role " + role.ToString() + " is not implemented");
            }
        }

        public DataObject Device
        {
            get { return this; }
        }

        public BaseVrmDataObject ParentVrm
        {
            // This is a direct cast, so Parent must be a BaseVrmDataObject or null; any other
            // parent type throws InvalidCastException.
            get { return (BaseVrmDataObject) Parent; }
        }
    }
}

using System;
using System.Reflection;

using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Net;
using Ixdalin.VideoSDK.Device;

using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.Packages.VideoSDK;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.Onvif
{
    /// <summary>
    /// OnvifEncoderDataObject type.
    /// </summary>
    [DataClass(typeof(OnvifPackage))]
    public class OnvifEncoderDataObject : EncoderDeviceDataObject, ISDKDevice, IProtectedDevice, IPingable, ICmlibDevice
    {

        //#################################################################
        // CONSTANTS
        //#################################################################
        private const string Ixdalin = "ixdalin";    // Encoder manufacturer case-insensitive check
        /// <summary>
        /// Together with the manufacturer constant this identifies a video stitcher; both are
        /// matched case-insensitively.
        /// </summary>
        private const string Stitcher = "video stitcher";  // Encoder model

        /// <summary>
        /// Minimum number of VST stitcher channels
        /// </summary>
        public static int MinStitchingChannels => 2;
        /// <summary>
        /// Minimum number of VST Augmented Reality channels
        /// </summary>
        public static int MinAugmentedRealityChannels => 0;

        //#################################################################
        // CONSTRUCTOR 
        //#################################################################
        /// <summary>
        ///     CONSTRUCTOR
        /// </summary>
        public OnvifEncoderDataObject()
        {
            // New encoders start with the minimum stitcher and AR channel counts, RTSP, multicast,
            // VSG event retrieval on and no ONVIF profile usage. Upgrades to major versions 4 and
            // 7 later adjust these on stored data.
            StitchingChannels = MinStitchingChannels;
            AugmentedRealityChannels = MinAugmentedRealityChannels;
            StreamingProtocol = StreamingProtocol.Rtsp;
            IsMulticast = true;
            IsRetrievingVsgEvents = true;
            OnvifProfileUsage = OnvifProfileUsage.None;
        }

        //#################################################################
        // PROPERTIES
        //#################################################################

        [DataMember(TypeKey = "NetworkAddress")]
        public string LocalNetworkAddress
        {
            // Persisted under the key "NetworkAddress" so it matches the key used by the
            // overridden NetworkAddress property.
            get { return (string)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        /// <inherited />
        [DataMemberReference]
        public override string NetworkAddress
        {
            get { return LocalNetworkAddress; }
            set { LocalNetworkAddress = value; }
        }
        
        /// <inherited />
        /// <value> The device's username (authentication)</value>
        [DataMember]
        public override string UserName
        {
            get { return (string)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        /// <inherited />
        /// <value> The device's password (authentication)</value>
        [DataMember]
        public override string Password
        {
            get { return (string)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        /// <inherited />
        public override int DeviceType
        {
            // The setters on these fixed-type properties do nothing, so assigned values are
            // discarded and the getters always return the constants.
            get { return (int)DeviceTypeEnum.Onvif; }
            set { }
        }

        /// <inherited />
        public override string VsdkDeviceTypeName
        {
            get { return DeviceTypeEnum.Onvif.ToString(); }
            set { }
        }

        /// <inherited />
        public override string VrmDeviceType
        {
            get { return "Unknown"; }
            set { }
        }

        /// <inherited />
        public override string FriendlyName
        {
            get { return Resource.OnvifEncoderDeviceTypeName; }
            set { }
        }

        /// <summary>
        /// ONVIF encoders offer no recording quality levels.
        /// </summary>
        public override int MaxRecordingQualities
        {
            get { return 0; }
        }

        protected override IEncoderType Type
        {
            get { return new EncoderType("ONVIF NVT"); }
        }

        public string ConnectionString
        {
            get
            {
                // The default port follows the scheme, 443 for https and 80 for http. The port
                // comes from FullNetworkAddress.Parse given the address and this default.
                int port = (SecureConnection ? 443 : 80);
                return String.Format("{0}://{1}:{2}@{3}/onvif/device_service", Protocol, UserName, Password, FullNetworkAddress.Parse(NetworkAddress, port));
            }
        }

        /// <inherited />
        public override string Protocol
        {
            get
            {
                if (SecureConnection)
                    return "https";
                else
                    return "http";
            }
        }

        /// <summary>
        /// Indicates whether the device must be accessed using an http or https protocol.
        /// </summary>
        [DataMember]
        public bool SecureConnection
        {
            get { return (bool)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Current streaming method: Rtsp, RtspOverHttp, etc.
        /// </summary>
        [DataMember]
        public StreamingProtocol StreamingProtocol
        {
            // The enum is stored as an int, so its numeric values must stay stable across stored
            // data.
            get { return (StreamingProtocol)(int)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = (int)value; }
        }

        /// <summary>
        /// Indicates if Multicast Mode is activated for the device. Note: Encoders only.
        /// </summary>
        [DataMember]
        public bool IsMulticast
        {
            get { return (bool)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        /// <inherited />
        public string ProgId
        {
            // Always the same proxy id; anything assigned is discarded. Cameras report this id
            // through ParentDevice.ProgId.
            get { return "GCA.ONVIF.DeviceProxy"; }
            set { }
        }

        /// <summary>
        /// Gets or sets the manufacturer for onvif device.
        /// </summary>
        [DataMember]
        public string Manufacturer
        {
            get { return (string)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Gets or sets the model for onvif device.
        /// </summary>
        [DataMember]
        public string Model
        {
            get { return (string)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Gets or sets the firmware for onvif device.
        /// </summary>
        [DataMember]
        public string Firmware
        {
            get { return (string)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is a video stitcher.
        /// </summary>
        public bool IsVideoStitcher
        {
            get
            {
                // Both Manufacturer and Model must match, ignoring case; a null in either field
                // gives false.
                return Ixdalin.Equals(Manufacturer, StringComparison.OrdinalIgnoreCase) &&
                       Stitcher.Equals(Model, StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Gets or sets the device event definition.
        /// </summary>
        [DataMember]
        public OnvifEventDefinitionDataObject EventDefinition
        {
            // Stored as a DataObject and cast back when read, so the stored value must be an
            // OnvifEventDefinitionDataObject or null.
            get { return (OnvifEventDefinitionDataObject)(DataObject)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Unlike ConnectionString, this uses the Credentials object and the raw NetworkAddress,
        /// with no port added.
        /// </summary>
        public string CmlibConnection => $"[onvif]{Protocol}://{Credentials.UserName}:{Credentials.Password}@{NetworkAddress}";

        /// <summary>
        /// Gets or sets the number of stitching channels of the VST.
        /// </summary>
        [DataMember]
        public int StitchingChannels
        {
            get { return (int)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Gets or sets the number of augmented reality channels of the VST.
        /// </summary>
        [DataMember]
        public int AugmentedRealityChannels
        {
            get { return (int)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Gets or sets the indication if the event from incoming VSG request are retrieving automatically by media service streams.
        /// </summary>
        [DataMember]
        public bool IsRetrievingVsgEvents
        {
            get { return (bool)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Use the ONVIF profile T profile.
        /// </summary>
        [DataMember]
        public OnvifProfileUsage OnvifProfileUsage
        {
            // Stored as an int, like StreamingProtocol.
            get { return (OnvifProfileUsage)(int)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = (int)value; }
        }
    }
}

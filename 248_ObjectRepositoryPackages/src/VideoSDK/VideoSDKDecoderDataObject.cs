/*
 * Base data for decoder devices driven through the video SDK. It stores the device type, the type
 * name, the login and the streaming protocol in the member store, and it builds a connection
 * string and credentials from them. Protocol and ProgId stay abstract and are supplied by concrete
 * decoder types. The static SupportsUdpMulticast check depends only on its two arguments and not
 * on any instance state.
 */
using Ixdalin.Cctv.DeviceApi;
using INetworkDevice = Ixdalin.Cctv.DeviceApi.INetworkDevice;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;
using ObjectRepository.TypeSystem.DataAttributes;
using System.Net;
using System.Reflection;

namespace ObjectRepository.Packages.VideoSDK
{
    [DataClass(typeof(VideoSDKPackage))]
    public abstract class VideoSDKDecoderDataObject : DecoderDeviceDataObject, VideoSDKConnectable, INetworkDevice
    {
        /// <summary>
        /// Returns true for device type 84 with any variant, and for device type 144 only with
        /// variant 0 or 1. For example, (144, 2) gives false.
        /// </summary>
        public static bool SupportsUdpMulticast(int deviceType, int variantId) =>
            deviceType == 84
            || (deviceType == 144 && (variantId == 0 || variantId == 1));
        
        [DataMember]
        public abstract string Protocol { get; }
        
        [DataMember]
        public abstract string ProgId { get; set; }

        [DataMember]
        public override int DeviceType
        {
            get { return (int)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public override string VsdkDeviceTypeName
        {
            get { return (string)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }
        

        /// <summary>
        /// A global login for that device.
        /// </summary>
        [DataMember, AuditTrailMember(DomainType.Configuration, "UserName")]
        public virtual string UserName
        {
            get { return (string)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// The password for the global login.
        /// </summary>
        [DataMember]
        public virtual string Password
        {
            get { return (string)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Gets the connection string.
        /// </summary>
        /// <returns>The connection string.</returns>
        public string ConnectionString
        {
            // The string is rebuilt on every read in the form
            // {Protocol}://{UserName}:{Password}@{NetworkAddress}. A null user name or password
            // becomes an empty segment, because string.Format writes null arguments as empty
            // strings.
            get { return string.Format("{0}://{1}:{2}@{3}", Protocol, UserName, Password, NetworkAddress); }
        }

        [DataMember, AuditTrailMember(DomainType.Configuration, "VideoStream", IncludeMode.Value, ConverterType.StreamingProtocol)]
        public StreamingProtocol StreamingProtocol
        {
            get { return (StreamingProtocol) (int) this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = (int) value; }
        }

        public override NetworkCredential Credentials
        {
            // Each read creates a new NetworkCredential, so changing the returned object does not
            // change UserName or Password. The setter copies both values and throws
            // NullReferenceException when given null.
            get { return new NetworkCredential(UserName, Password); }
            set
            {
                UserName = value.UserName;
                Password = value.Password;
            }
        }
    }
}

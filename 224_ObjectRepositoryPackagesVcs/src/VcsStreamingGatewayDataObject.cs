/*
 * Models a streaming gateway device for the Vcs package. Persisted settings live in the object's
 * indexer, while state, authentication and wrong-version flags sit in static containers keyed by
 * NetworkAddress. Two instances with the same address therefore read and write the same flags.
 * Connection strings and routed ports are derived from the address, protocol and credential
 * properties on each access.
 */
using Ixdalin.Cctv.DeviceApi;
using INetworkDevice = Ixdalin.Cctv.DeviceApi.INetworkDevice;
using Ixdalin.Net;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using ObjectRepository.Packages.Network;
using ObjectRepository.Packages.Nvr;
using ObjectRepository.Packages.VideoSDK;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace ObjectRepository.Packages.Vcs
{
    [DataClass(typeof(VcsPackage))]
    public class VcsStreamingGatewayDataObject : StreamingGatewayDataObject, IVcsPasswordDevice, IVcsDevice, ISDKDevice, IProtectedDevice, IPingable, VideoSDKConnectable, INetworkDevice, INamedObject, IVcsLivePasswordDevice, IExtendedMappableNetworkDevice, IMappableNetworkDevice, ICmlibDevice
    {
        /// <summary>
        /// Static and keyed by NetworkAddress, so this flag belongs to an address rather than to
        /// one object; false is passed as the container's constructor value.
        /// </summary>
        static readonly ValueContainer<string, bool> WrongVersion =
            new ValueContainer<string, bool>(false) { IgnoreNullKeys = true };

        /// <summary>
        /// Shared per-address state container, built with State.Invalid as its constructor value.
        /// </summary>
        static readonly ValueContainer<string, State> States =
            new ValueContainer<string, State>(State.Invalid) { IgnoreNullKeys = true };

        /// <summary>
        /// Shared per-address authentication state container, built with
        /// AuthenticationState.Unknown as its constructor value.
        /// </summary>
        static readonly ValueContainer<string, AuthenticationState> AuthStates =
            new ValueContainer<string, AuthenticationState>(AuthenticationState.Unknown) { IgnoreNullKeys = true };

        private const string HttpsProtocol = "https";

        /// <summary>
        /// Explicit interface members forward to the inherited public properties, so both views
        /// read and write the same value.
        /// </summary>
        string IProtectedDevice.Password
        {
            get { return Password; }
            set { Password = value; }
        }

        string IProtectedDevice.UserName
        {
            get { return UserName; }
            set { UserName = value; }
        }

        [DataMember]
        public string LivePassword
        {
            // Stored through the indexer keyed by the current accessor method; the cast throws if
            // a stored value is not a string.
            get { return (string)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// A new EncoderType is built from VrmDeviceType on every read.
        /// </summary>
        public override IEncoderType Type => new EncoderType(VrmDeviceType);

        public string ConnectionString => $"{Protocol}://{UserName}:{Password}@{NetworkAddress}";

        /// <summary>
        /// Passes TCP and LocalNetworkAddress to the inherited translation each time it is read.
        /// </summary>
        public StreamingProtocol StreamingProtocol => TranslateStreamingProtocol(StreamingProtocol.Tcp, LocalNetworkAddress);

        [DataMember]
        public string ProgId
        {
            get { return (string)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public override int DeviceType
        {
            get { return (int)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public override string VrmDeviceType
        {
            get { return (string)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public override string VsdkDeviceTypeName
        {
            get { return (string)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        public string FriendlyName
        {
            get { return "VSG"; }
        }

        [DataMember]
        public int ClusterId
        {
            get { return (int)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public System.Guid VrmDeviceId
        {
            get { return (System.Guid)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        public bool HasAudio
        {
            get { return true; }
        }

        public bool SupportsVolumeSetting
        {
            get { return false; }
        }

        public virtual State State
        {
            // Keyed by NetworkAddress, so changing the address switches to another entry instead
            // of moving this value.
            get { return States[NetworkAddress]; }
            set { States[NetworkAddress] = value; }
        }

        public virtual AuthenticationState CanAuthenticate
        {
            get { return AuthStates[NetworkAddress]; }
            set { AuthStates[NetworkAddress] = value; }
        }

        public virtual bool HasWrongVersion
        {
            get { return WrongVersion[NetworkAddress]; }
            set { WrongVersion[NetworkAddress] = value; }
        }

        public IEnumerable<PortAndProtocol> SupportedRoutedAccessPorts
        {
            get
            {
                // VSG always has TCP enabled on port 8443
                if (LocalProtocol.ToLowerInvariant().Equals(HttpsProtocol))
                {
                    // Used when LocalNetworkAddress carries no port or cannot be parsed.
                    var defaultPort = 8443;

                    FullNetworkAddress result;
                    if (FullNetworkAddress.TryParse(LocalNetworkAddress, defaultPort, out result))
                    {
                        // A parsed port wins, so "host:9443" yields TCP 9443, while "host" keeps
                        // 8443.
                        if (result.Port != defaultPort)
                        {
                            defaultPort = result.Port;
                        }
                    }

                    return new[] { new PortAndProtocol(defaultPort, Network.Protocol.Tcp) };
                }

                // Any local protocol other than https yields no routed ports.
                return Enumerable.Empty<PortAndProtocol>();
            }
        }

        string IVcsPasswordDevice.UserPassword
        {
            get { return UserPassword; }
            set { UserPassword = value; }
        }

        /// <summary>
        /// Unlike ConnectionString, this takes the user name and password from Credentials.
        /// </summary>
        public string CmlibConnection => $"{Protocol}://{Credentials.UserName}:{Credentials.Password}@{NetworkAddress}";

        /// <summary>
        /// Fixed at 31 for every gateway, not read from device data.
        /// </summary>
        public static int MaxCameraNameLength => 31;
    }
}

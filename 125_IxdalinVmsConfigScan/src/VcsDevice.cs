using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Config.ScanInterfaces;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Discovery;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using Ixdalin.VideoSDK.Device;
using ObjectRepository;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Packages.VideoSDK;
using ObjectRepository.Packages.Vms;
using System.Net;

namespace Ixdalin.Vms.Config.Scan
{
    /// <summary>
    /// Representation of a Device.
    /// </summary>
    public abstract class VcsDevice : IVcsDevice, ISDKDevice, IProtectedDevice, IPingable, VideoSDKConnectable, ObjectRepository.Packages.Vms.INetworkDevice, INamedObject, ICreatable
    {
        private string password;
        private string networkAddress;
        private string displayName;
        private int deviceSubType;
        private int deviceType;
        private AuthenticationState canAuthenticate;
        private bool hasAudio;
        private string progId;
        private string[] inputNames;
        private string[] relayNames;
        private string[] audioNames;
        
        /// <summary>
        /// An empty device name falls back to the IP address; a null name is kept as null.
        /// </summary>
        public VcsDevice(DeviceInfo deviceInfo, AuthenticationState canAuthenticate)
        {
            networkAddress = deviceInfo.IPAddress;
            displayName = deviceInfo.Name == string.Empty ? deviceInfo.IPAddress : deviceInfo.Name;
            deviceSubType = (int)deviceInfo.SubType;
            deviceType = (int)deviceInfo.Type;
            progId = deviceInfo.ProgID;
            this.canAuthenticate = canAuthenticate;
            hasAudio = deviceInfo.Audio;
        }

        /// <summary>
        /// Sets or gets if the device does need the user to enter username and password, or if it has already been authenticated.
        /// </summary>
        public AuthenticationState CanAuthenticate
        {
            get { return canAuthenticate; }
            set { canAuthenticate = value; }
        }

        /// <summary>
        /// Gets the username.
        /// </summary>
        /// <remarks>
        /// All devices seem to work with "service" as user name.
        /// </remarks>
        public string UserName
        {
            // The user name is fixed; assignments are ignored.
            get { return "service"; }
            set { }
        }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        public string Password
        {
            get { return password; }
            set { password = value; }
        }

        /// <summary>
        /// Gets or sets the network address.
        /// </summary>
        public string NetworkAddress
        {
            get { return networkAddress; }
            set { networkAddress = value; }
        }

        /// <summary>
        /// Gets or sets the username and password.
        /// </summary>
        public NetworkCredential Credentials
        {
            get
            {
                return new NetworkCredential(UserName, Password);
            }
        }

        /// <summary>
        /// Gets the communication protocol.
        /// </summary>
        public string Protocol
        {
            get
            {
                return "rcpp";
            }
        }

        /// <summary>
        /// Gets the streaming protocol.
        /// </summary>
        public StreamingProtocol StreamingProtocol
        {
            get 
            {
                return Ixdalin.Cctv.DeviceApi.StreamingProtocol.RCP;
            } 
        }

        /// <summary>
        /// Gets or sets the display name.
        /// </summary>
        public string DisplayName
        {
            get { return displayName; }
            set { displayName = value; }
        }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        public int DeviceType
        {
            get { return deviceType; }
            set { deviceType = value; }
        }

        /// <summary>
        /// Gets or sets the sub type.
        /// </summary>
        public int DeviceSubtype
        {
            get { return deviceSubType; }
            set { deviceSubType = value; }
        }

        /// <summary>
        /// Gets or sets the configuration.
        /// </summary>
        public byte[] Configuration
        {
            // Discovered devices carry no configuration; writes are ignored and reads give null.
            get { return null; }
            set { }
        }

        /// <summary>
        /// Both names throw when read, so callers must not touch them on discovered devices.
        /// </summary>
        public string VsdkDeviceTypeName
        {
            get
            {
                throw new System.NotImplementedException();
            }
        }

        public string FriendlyName
        {
            get
            {
                throw new System.NotImplementedException();
            }
        }

        /// <summary>
        /// Gets the status of the audio feature being enabled.
        /// </summary>
        public bool HasAudio
        {
            get { return hasAudio; }
            set { hasAudio = value; }
        }

        /// <summary>
        /// Gets the programming ID.
        /// </summary>
        public string ProgId
        {
            get { return progId; }
            set { progId = value; }
        }

        /// <summary>
        /// Gets the input names.
        /// </summary>
        protected string[] InputNames
        {
            get { return inputNames; }
        }

        /// <summary>
        /// Gets the relay names.
        /// </summary>
        protected string[] RelayNames
        {
            get { return relayNames; }
        }

        /// <summary>
        /// Gets the audio names.
        /// </summary>
        protected string[] AudioNames
        {
            get { return audioNames; }
        }

        /// <summary>
        /// Gets the connection string.
        /// </summary>
        public string ConnectionString
        {
            get
            {
                return string.Format("{0}://{1}:{2}@{3}", Protocol, UserName, Password, NetworkAddress);
            }
        }

        /// <summary>
        /// Discovered devices report an unknown state and ignore writes.
        /// </summary>
        public State State 
        { 
            get { return State.Unknown; }
            set { }
        }

        public bool SupportsVolumeSetting 
        { 
            get { return false; }
        }

        public abstract DataObject Create();
    }
}

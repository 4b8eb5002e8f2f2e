using System.Net;
using Ixdalin.Cctv.DeviceApi;

namespace Ixdalin.Cctv.VideoApi.Device
{
    /// <summary>
    /// What a connection to a video device needs: its address, protocol, credentials and type, and
    /// the connection string "protocol://user:password@address" built from them.
    /// </summary>
    public class ConnectingData
    {
        private readonly string networkAddress;
        private readonly string protocol;
        private readonly NetworkCredential credentials;
        private readonly string deviceType;
        private readonly string progId;

        public ConnectingData(string networkAddress, string protocol, string deviceType)
            : this(networkAddress, protocol, null, deviceType)
        {
        }

        public ConnectingData(string networkAddress, string protocol, NetworkCredential credentials, string deviceType)
            : this(networkAddress, protocol, credentials, deviceType, null)
        {
        }

        public ConnectingData(string networkAddress, string protocol, NetworkCredential credentials, string deviceType, string progId)
        {
            this.networkAddress = networkAddress;
            this.protocol = protocol;
            this.credentials = credentials;
            this.deviceType = deviceType;
            this.progId = progId;
        }

        public ConnectingData(string networkAddress, string protocol, NetworkCredential credentials, string deviceType, string progId, StreamingProtocol streamingProtocol)
            : this(networkAddress, protocol, credentials, deviceType, progId)
        {
            StreamingProtocol = streamingProtocol;
        }

        public string IpAddress
        {
            get { return networkAddress; }
        }

        public string ProgId
        {
            get { return progId; }
        }

        public StreamingProtocol StreamingProtocol { get; set; }

        /// <summary>
        /// "protocol://user:password@address"; the "protocol://" part is left out when there is no
        /// protocol and the "user:password@" part when there are no credentials.
        /// </summary>
        public string ConnectionString
        {
            get
            {
                string userInfo = credentials == null || string.IsNullOrEmpty(credentials.UserName)
                    ? string.Empty
                    : credentials.UserName + ":" + credentials.Password + "@";
                return ProtocolPrefix() + userInfo + networkAddress;
            }
        }

        /// <summary>The connection string without the "user:password@" part, for logs.</summary>
        public string GetConnectionStringWithoutCredentials()
        {
            return ProtocolPrefix() + networkAddress;
        }

        private string ProtocolPrefix()
        {
            return string.IsNullOrEmpty(protocol) ? string.Empty : protocol + "://";
        }
    }
}

using System.Net;

namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// A device that is reached under a network address with credentials.
    /// </summary>
    public interface INetworkDevice
    {
        /// <summary>Gets the network address of the device.</summary>
        string NetworkAddress { get; }

        /// <summary>Gets the credentials for accessing the device.</summary>
        NetworkCredential Credentials { get; }
    }
}

using System;
using System.Net;

namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// Class representing INetworkAddressMapper
    /// </summary>
    public class NetworkAddressMapper : INetworkAddressMapper
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NetworkAddressMapper"/> class.
        /// </summary>
        /// <param name="device">The device's network addresses will be used for this instance</param>
        public NetworkAddressMapper(IAdditionalNetworkAddressDevice device)
        {
            // Device is not null-checked. NetworkAddress reads AdditionalNetworkAddress on every
            // access, and reading Credentials always throws NotSupportedException, so callers must
            // not ask for it.
            Device = device;
        }

        /// <summary>
        /// Gets the device the additional network address is based on
        /// </summary>
        public IAdditionalNetworkAddressDevice Device { get; private set; }

        /// <summary>
        /// Gets the device network address
        /// </summary>
        public string NetworkAddress { get { return Device.AdditionalNetworkAddress; } }

        /// <summary>
        /// Credentials are not provided by the address mapper.
        /// </summary>
        public NetworkCredential Credentials { get { throw new NotSupportedException(); } }
    }
}

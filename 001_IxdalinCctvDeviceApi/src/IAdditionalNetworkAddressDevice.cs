namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// Class representing a DeviceObject with additional network address
    /// </summary>
    public interface IAdditionalNetworkAddressDevice
    {
        /// <summary>
        /// Gets the additional network address
        /// </summary>
        string AdditionalNetworkAddress { get; }

        /// <summary>
        /// Gets the address mapper that links an additional network address with a device
        /// </summary>
        INetworkDevice AddressMapper { get; }
    }
}

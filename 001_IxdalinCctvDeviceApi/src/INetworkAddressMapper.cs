namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// Network device that stands for the additional network address of a device.
    /// </summary>
    public interface INetworkAddressMapper : INetworkDevice
    {
    }
}

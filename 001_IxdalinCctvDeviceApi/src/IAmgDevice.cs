namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// An analog monitor group device.
    /// </summary>
    public interface IAmgDevice
    {
    }
}

namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// A serial port of a device.
    /// </summary>
    public interface ISerialPort
    {
    }
}

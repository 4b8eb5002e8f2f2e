namespace Ixdalin.Cctv.VideoApi.Device
{
    /// <summary>Checks the device type data; gives the message of what is wrong, or null when it is valid.</summary>
    public interface IDeviceTypeDataValidator
    {
        string ValidateDeviceData();
    }
}

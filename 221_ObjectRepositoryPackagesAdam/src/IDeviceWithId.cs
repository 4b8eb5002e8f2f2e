/*
 * Contract for input and relay objects that expose a settable integer DeviceId.
 */
namespace ObjectRepository.Packages.Adam
{
    public interface IDeviceWithId
    {
        int DeviceId { get; set; }
    }
}

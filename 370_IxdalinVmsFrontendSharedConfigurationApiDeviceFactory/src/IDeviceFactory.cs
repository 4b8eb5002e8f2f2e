using Ixdalin.Cctv.VideoApi.Device;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities;
using ObjectRepository.Packages.Devices;

namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.DeviceFactory
{
    /// <summary>Makes the data object of a found device (123's VidosCreatorUsingFactory: an encoder of a VIDOS NVR).</summary>
    public interface IDeviceFactory
    {
        DeviceDataObject CreateEncoder(IDeviceData deviceData, int variantId, GenericCapabilities capabilities);
    }
}

/*
 * Holds the serial number and firmware version that GetDeviceCapabilities reports for a camera.
 */
namespace Ixdalin.Vms.Backend.DeviceAdapter.TattileAdapter
{
    internal class TattileCameraData
    {
        public int SerialNumber { get; set; }

        public string FirmwareVersion { get; set; }
    }
}

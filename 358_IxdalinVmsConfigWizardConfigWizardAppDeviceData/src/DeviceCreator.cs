using Ixdalin.Cctv.VideoApi.Device;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.DeviceData
{
    /// <summary>Makes the wizard's device of a descriptor.</summary>
    public interface IDeviceCreator
    {
        IDevice CreateDevice(IDeviceData deviceData);
    }

    /// <summary>Makes a <see cref="Device"/> on the descriptor; its credentials are set by the caller.</summary>
    public class DeviceCreator : IDeviceCreator
    {
        public IDevice CreateDevice(IDeviceData deviceData)
        {
            return new Device(deviceData);
        }
    }

    /// <summary>The device types a scan names (the device data's DeviceType).</summary>
    public static class ScanDeviceTypeEnum
    {
        public const string Unknown = "Unknown";

        public const string VrmStorage = "VrmStorage";

        public const string StreamingGateway = "StreamingGateway";
    }
}

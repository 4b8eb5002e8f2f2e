using System.Collections.Generic;
using Ixdalin.Cctv.VideoApi.Device;

namespace Ixdalin.Vms.Client.ConfigClient.Scan.Augmentation
{
    /// <summary>Called once an augmentor has the extra data of a device (success false drops the device).</summary>
    internal delegate void DeviceDataAugmentedCallback(IDeviceData deviceData, bool success, IDictionary<DeviceProperty, object> additionalData);

    /// <summary>Adds data to a scanned device; BeginAugment returns false when it does not handle the device (and
    /// then never calls back).</summary>
    internal interface IDeviceDataAugmentor
    {
        bool BeginAugment(DeviceCategory deviceCategory, IDeviceData deviceData, DeviceDataAugmentedCallback callback);
    }
}

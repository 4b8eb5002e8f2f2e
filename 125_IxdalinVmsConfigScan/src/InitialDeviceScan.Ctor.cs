using Ixdalin.VideoSDK.Device;

namespace Ixdalin.Vms.Config.Scan
{
    public partial class InitialDeviceScan
    {
        /// <summary>
        /// An initial scan whose default address (the one factory-default devices share) is the given one.
        /// </summary>
        public InitialDeviceScan(string ipAddressFilter)
        {
            this.ipAddressFilter = ipAddressFilter;
            deviceFinder = new DeviceFinderClass();
            deviceFinder.DeviceDetected += OnDeviceDetected;
        }
    }
}

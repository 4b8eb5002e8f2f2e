/*
 * Listens for devices the SDK finder reports and raises NewDeviceDetected with each qualifying
 * device's IP and MAC, wrapped in an InitialDevice. Scan resets the per-scan bookkeeping, lets the
 * finder report addresses used by more than one device, and starts detection, and the detection
 * handler then filters each report. A device is passed on if its address equals ipAddressFilter.
 * It is also passed on if at least two devices with different MAC addresses share its address; the
 * first device seen at such an address is held back until a second one appears there.
 */
using Ixdalin.Vms.Config.ScanInterfaces;
using Ixdalin.Vms.Core.VideoSDK;
using Ixdalin.VideoSDK;
using Ixdalin.VideoSDK.Device;
using Ixdalin.VideoSDK.GCALib;
using log4net;
using System.Collections.Generic;
using System.Reflection;

namespace Ixdalin.Vms.Config.Scan
{
    /// <summary>
    /// Used for a VCSConfiguration resolved by DHCP. It will be used during onboarding of serial numbers where no IP has been reserved with DHCP.
    /// </summary>
    public partial class InitialDeviceScan
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(InitialDeviceScan));
        private readonly string ipAddressFilter;
        private const string VcsProgId = "GCA.VIP.DeviceProxy";
        private readonly DeviceFinderClass deviceFinder;
        /// <summary>
        /// Holds the first device seen at each address other than ipAddressFilter until a second
        /// device shows up at the same address.
        /// </summary>
        private Dictionary<string, DeviceInfo> duplicates;
        /// <summary>
        /// Addresses whose held device has already been raised, so that device is raised at most
        /// once per scan.
        /// </summary>
        private List<string> inserted;
        /// <summary>
        /// Lower-cased MAC addresses already handled in this scan; a repeated report of the same
        /// MAC is ignored.
        /// </summary>
        private List<string> macAddresses;

        /// <summary>
        /// Delegates to the constructor overload that takes an address string, passing a fixed
        /// default.
        /// </summary>
        public InitialDeviceScan()
            : this("192.168.0.1")
        { }

        /// <summary>
        /// Is trigger the Scan
        /// </summary>
        public void Scan()
        {
            // Fresh collections on every call make the duplicate pairing start over with each
            // scan. OnDeviceDetected relies on Scan having created them.
            inserted = new List<string>();
            duplicates = new Dictionary<string, DeviceInfo>();
            macAddresses = new List<string>();

            // Unlike SDKScan, duplicate IPs are switched on here, because the pairing below only
            // releases a device once a second device is seen at its address.
            deviceFinder.EnableDuplicateIP = true;
            deviceFinder.DiscoveryMode = new DiscoveryModeProvider().Mode;

            deviceFinder.StartDetect(0);
            Log.Debug(typeof (InitialDeviceScan), MethodBase.GetCurrentMethod(), "Starting InitialDeviceScan");
        }

        private void OnDeviceDetected(DeviceInfo deviceInfo)
        {
            if (deviceInfo == null || deviceInfo.ProgID != VcsProgId || string.IsNullOrEmpty(deviceInfo.IPAddress))
            {
                return;
            }

            switch (deviceInfo.Type)
            {
                case DeviceTypeEnum.VRM_210_4000:
                case DeviceTypeEnum.VRM_2100_4000:
                case DeviceTypeEnum.VRM_2100_6000:
                case DeviceTypeEnum.VRM_21000_80000:
                case DeviceTypeEnum.VRM_35_4000:
                case DeviceTypeEnum.VRM_350_4000:
                case DeviceTypeEnum.VRM_350_6000:
                case DeviceTypeEnum.VRM_3500_40000:
                case DeviceTypeEnum.VRM_350_60000:
                case DeviceTypeEnum.VRM_3500_100000:
                case DeviceTypeEnum.VRM_3500_200000:
                case DeviceTypeEnum.VRM_350_FPM2048_6000:
                case DeviceTypeEnum.ES_3000:
                case DeviceTypeEnum.CLONE:
                case DeviceTypeEnum.VRM_2100_200000:
                case DeviceTypeEnum.RCP_PLUS_CLIENT:
                case DeviceTypeEnum.SIPPROXY:
                case DeviceTypeEnum.ENCODER:
                case DeviceTypeEnum.STREAMING_SERVER:
                case DeviceTypeEnum.RECORDING_STATION:
                case DeviceTypeEnum.DECODER_WORKSTATION:
                case DeviceTypeEnum.SAN:
                case DeviceTypeEnum.ISCSI_DEVICE:
                case DeviceTypeEnum.VSG4:
                    return;
            }

            if (string.IsNullOrEmpty(deviceInfo.MacAddress))
            {
                return;
            }
            // Lower-casing makes the check case-insensitive, so AA-BB and aa-bb count as the same
            // device.
            if (macAddresses.Contains(deviceInfo.MacAddress.ToLower()))
            {
                return;
            }

            macAddresses.Add(deviceInfo.MacAddress.ToLower());
            if (!ipAddressFilter.Equals(deviceInfo.IPAddress))
            {
                if (!duplicates.ContainsKey(deviceInfo.IPAddress))
                {
                    duplicates.Add(deviceInfo.IPAddress, deviceInfo);
                    return;
                }

                if (!inserted.Contains(deviceInfo.IPAddress))
                {
                    inserted.Add(deviceInfo.IPAddress);
                    OnNewDeviceDetected(duplicates[deviceInfo.IPAddress]);
                }
            }

            OnNewDeviceDetected(deviceInfo);
        }

        private void OnNewDeviceDetected(IDeviceInfo deviceInfo)
        {
            NewDeviceDetected?.Invoke(new InitialDevice(deviceInfo.IPAddress, deviceInfo.MacAddress));
        }

        /// <summary>
        /// Event called when a new device has been detected
        /// </summary>
        public event InitialDeviceDetected NewDeviceDetected;

        /// <summary>
        /// Immutable address/MAC pair handed to NewDeviceDetected subscribers; its members are
        /// reachable only through IInitialDeviceData.
        /// </summary>
        internal class InitialDevice : IInitialDeviceData
        {
            private readonly string networkAddress;
            private readonly string macAddress;

            public InitialDevice(string networkAddress, string macAddress)
            {
                this.networkAddress = networkAddress;
                this.macAddress = macAddress;
            }

            string IInitialDeviceData.NetworkAddress => networkAddress;

            string IInitialDeviceData.MacAddress => macAddress;
        }
    }
}

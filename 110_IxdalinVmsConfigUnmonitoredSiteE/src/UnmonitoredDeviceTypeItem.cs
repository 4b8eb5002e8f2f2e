/*
 * Pairs an unmonitored network device type with a display name and a power viewer device limit.
 * Code reads the type and limit, while ToString gives back only the name.
 */
using Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator.Imp;
using ObjectRepository.Packages.OtherDevices.UnmonitoredSites;

namespace Ixdalin.Vms.Config.UnmonitoredSiteExtensions
{
    internal class UnmonitoredDeviceTypeItem
    {
        internal UnmonitoredDeviceTypeItem(UnmonitoredNetworkDeviceTypeEnum deviceType, string displayName, PowerViewerDeviceLimit powerViewerLimit )
        {
            this.DeviceType = deviceType;
            this.DisplayName = displayName;
            this.PowerViewerLimit = powerViewerLimit;
        }

        internal UnmonitoredNetworkDeviceTypeEnum DeviceType { get; private set; }
        /// <summary>
        /// Private, so outside code sees the name only through ToString.
        /// </summary>
        private string DisplayName { get; set; }
        internal PowerViewerDeviceLimit PowerViewerLimit { get; private set; }
        /// <summary>
        /// Returns the display name, so the item shows as that name wherever it is converted to
        /// text.
        /// </summary>
        public override string ToString()
        {
            return this.DisplayName;
        }
    }
}

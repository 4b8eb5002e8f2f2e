using System.Linq;
using System.Management;

namespace Ixdalin.Net
{
    /// <summary>
    /// Finds an adapter's WMI configuration object, whose methods (EnableStatic, SetGateways,
    /// SetDNSServerSearchOrder) change its settings.
    /// </summary>
    internal static class NetworkAdapterProvider
    {
        /// <summary>
        /// The adapter id is the NetworkInterface.Id, which Win32_NetworkAdapterConfiguration holds
        /// as SettingID. Null when no adapter has that id.
        /// </summary>
        public static ManagementObject GetAdapterById(string adapterId)
        {
            using (var adapterConfigurations = new ManagementClass("Win32_NetworkAdapterConfiguration"))
            {
                return adapterConfigurations.GetInstances()
                    .Cast<ManagementObject>()
                    .FirstOrDefault(adapter => (string)adapter["SettingID"] == adapterId);
            }
        }
    }
}

using System.Net;

namespace Ixdalin.Vms.Frontend.ConfigClient.Common.Devices.Snmp
{
    /// <summary>
    /// Switches the SNMP trap monitoring of iSCSI storage devices on and off (109's SnmpTrapConfigurationProvider):
    /// whether a storage type can be monitored, and whether an address is.
    /// </summary>
    public interface ISnmpTrapConfigurationProvider
    {
        bool IsSnmpTrapMonitoringSupported(int iScsiDeviceType);

        bool IsSnmpTrapMonitoringEnabled(IPAddress iScsiNetworkAddress);

        bool EnableSnmpTrapMonitoring(int iScsiDeviceType, IPAddress iScsiNetworkAddress);

        bool DisableSnmpTrapMonitoring(IPAddress iScsiNetworkAddress);
    }
}

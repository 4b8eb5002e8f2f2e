using System.Drawing;
using Ixdalin.Vms.Config.DeviceTree;
using ObjectRepository.Packages.SnmpTrap;

namespace Ixdalin.Vms.Frontend.ConfigClient.Common.Devices.Snmp
{
    /// <summary>
    /// The device tree's node of the RMON event receivers and SNMP trap receivers; their extensions hang their add
    /// menus on it (109's SnmpTrapStructureMenu).
    /// </summary>
    public class RMonAndSnmpNode : DeviceTreeStructureNode
    {
        public RMonAndSnmpNode(string displayName, Image image)
            : base(displayName, image, new[] { typeof(RMonEventReceiverDeviceDataObject), typeof(SnmpTrapReceiverDeviceDataObject) })
        {
        }
    }
}

/*
 * Device tree node that groups unmonitored sites under a resource display name and icon, and is
 * marked visible in the power viewer.
 */
using System;
using Ixdalin.Vms.Config.DeviceTree;
using Ixdalin.Vms.Config.UnmonitoredSiteExtensions.Properties;
using Ixdalin.Vms.Shared.PowerViewer;
using ObjectRepository.Packages.OtherDevices.UnmonitoredSites;

namespace Ixdalin.Vms.Config.UnmonitoredSiteExtensions.App
{
    [VisibleInPowerViewer(true)]
    public class UnmonitoredSitesStructureNode : DeviceTreeStructureNode
    {
        /// <summary>
        /// The type array names UnmonitoredSiteDataObject as the only object type under this node.
        /// </summary>
        public UnmonitoredSitesStructureNode() : base(Resources.DisplayNameForDeviceTreeNode, Resources.UnmonitoredSitesNode_24, new Type[] { typeof(UnmonitoredSiteDataObject) })
        {

        }
    }
}

/*
 * Declares a device-tree structure node that passes a resource display name, a resource image and
 * one data-object type, AccessControlSystemDeviceDataObject, to the DeviceTreeStructureNode base,
 * and adds no logic of its own.
 */
using System.Windows.Forms;
using Ixdalin.Controls.Toolkit;
using Ixdalin.Vms.Config.AcsExtensions.Forms;
using Ixdalin.Vms.Config.AcsExtensions.Properties;
using Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator;
using Ixdalin.Vms.Config.DeviceTree;
using Ixdalin.Vms.Shared.Access.AcsWrapper.Contracts.Entities;
using Ixdalin.Vms.Shared.PowerViewer;
using Ixdalin.Vms.Shared.Subsystem.Contracts;
using ObjectRepository.Packages.OtherDevices.AccessControl;

namespace Ixdalin.Vms.Config.AcsExtensions.App
{
    [VisibleInPowerViewerAttribute(false)]
    public class AccessControlSystemsStructureNode : DeviceTreeStructureNode
    {
        /// <summary>
        /// To attach further data-object types to this node, add entries to the type array passed
        /// to the base constructor.
        /// </summary>
        public AccessControlSystemsStructureNode()
            : base(
                Resources.DisplayNameForDeviceTreeNode,
                Resources.AccessControlSystemNode_24,
                new[]
        {
            typeof(AccessControlSystemDeviceDataObject),
        })
        {
        }
    }
}

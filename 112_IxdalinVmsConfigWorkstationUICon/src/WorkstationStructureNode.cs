using Ixdalin.Vms.Config.DeviceTree;
using Ixdalin.Vms.Config.WorkstationUIControls;
using ObjectRepository.Packages.Core;

namespace ObjectRepository.Valuetypes
{
    /// <summary>
    /// The "Workstations" node of the device tree: it shows the configuration's workstations and its
    /// default workstation.
    /// </summary>
    public class WorkstationStructureNode : DeviceTreeStructureNode
    {
        public WorkstationStructureNode()
            : base(Resources.IDS_WORKSTATION_NODE_NAME, Resources.WorkstationNode_24,
                   new[] { typeof(WorkstationDataObject), typeof(DefaultWorkstationDataObject) })
        {
        }
    }
}

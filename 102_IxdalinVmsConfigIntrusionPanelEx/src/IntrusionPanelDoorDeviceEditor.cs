/*
 * Editor of an intrusion panel door node. It hands StructureNodeControl the shared panel
 * background picture, the door description text and a fixed Guid, and adds no behaviour of its
 * own.
 */
using Ixdalin.Config.ConfigClient.EditorControls;
using Ixdalin.Vms.Config.IntrusionPanelExtensions.Resources;
using System;

namespace Ixdalin.Vms.Config.IntrusionPanelExtensions
{
    /// <summary>
    /// Implementation for intrusion panel (door) device editor control
    /// </summary>
    public class IntrusionPanelDoorDeviceEditor : StructureNodeControl
    {
        public IntrusionPanelDoorDeviceEditor() : base(Resource.BackgroundIntrusionPanel_690x400, Resource.IntrusionPanelDoorDescription, new Guid("9c2d7b1e-0e55-4d7a-b7f5-1f4c8a3e6d43"))
        {
        }
    }
}

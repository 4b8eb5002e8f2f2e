/*
 * Editor of an intrusion panel area node. It hands StructureNodeControl the shared panel
 * background picture, the area description text and a fixed Guid, and adds no behaviour of its
 * own.
 */
using Ixdalin.Config.ConfigClient.EditorControls;
using Ixdalin.Vms.Config.IntrusionPanelExtensions.Resources;
using System;

namespace Ixdalin.Vms.Config.IntrusionPanelExtensions
{
    /// <summary>
    /// Implementation for intrusion panel (area) device editor control
    /// </summary>
    public class IntrusionPanelAreaDeviceEditor : StructureNodeControl
    {
        public IntrusionPanelAreaDeviceEditor() : base(Resource.BackgroundIntrusionPanel_690x400, Resource.IntrusionPanelAreaDescription, new Guid("3b0c6c55-2f38-4f0f-9d53-0d3f1b1c4a21"))
        {
        }
    }
}

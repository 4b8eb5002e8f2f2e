/*
 * Editor of an intrusion panel output node. It passes StructureNodeControl the shared panel
 * background picture, the output description text and a fixed Guid, and adds no behaviour of its
 * own.
 */
using Ixdalin.Config.ConfigClient.EditorControls;
using Ixdalin.Vms.Config.IntrusionPanelExtensions.Resources;
using System;

namespace Ixdalin.Vms.Config.IntrusionPanelExtensions
{
    /// <summary>
    /// Implementation for intrusion panel (output) device editor control
    /// </summary>
    public class IntrusionPanelOutputDeviceEditor : StructureNodeControl
    {
        public IntrusionPanelOutputDeviceEditor() : base(Resource.BackgroundIntrusionPanel_690x400, Resource.IntrusionPanelOutputDescription, new Guid("5a7e0a64-4c1b-47a4-8d0e-6f3f0bb1d932"))
        {
        }
    }
}

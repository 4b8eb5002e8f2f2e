using Ixdalin.Config.ConfigClient.EditorControls;
using Ixdalin.Vms.Config.IntrusionPanelExtensions.Resources;
using System;

namespace Ixdalin.Vms.Config.IntrusionPanelExtensions
{
    /// <summary>
    /// Implementation for the editor of the intrusion panels' root node
    /// </summary>
    public class IntrusionPanelAdapterEditor : StructureNodeControl
    {
        public IntrusionPanelAdapterEditor() : base(Resource.BackgroundIntrusionPanel_690x400, Resource.IntrusionPanelDescription, new Guid("c4f1a7d2-6b8e-4e3a-a1c9-2d7e5f0b8a54"))
        {
        }
    }
}

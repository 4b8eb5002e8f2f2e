using Ixdalin.Config.ConfigClient.EditorControls;
using Ixdalin.Vms.Config.IntrusionPanelExtensions.Resources;
using System;

namespace Ixdalin.Vms.Config.IntrusionPanelExtensions
{
    /// <summary>
    /// Implementation for intrusion panel (point) device editor control
    /// </summary>
    public class IntrusionPanelPointDeviceEditor : StructureNodeControl
    {
        /// <summary>
        ///  Initializes a new instance of the <see cref="IntrusionPanelPointDeviceEditor"/> class.
        /// </summary>
        public IntrusionPanelPointDeviceEditor() : base(Resource.BackgroundIntrusionPanel_690x400, Resource.IntrusionPanelPointDescription, new Guid("8fe3ddee-775f-4876-ab9f-5b2b19b3c540"))
        {
        }
    }
}

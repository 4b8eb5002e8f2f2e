/*
 * Shows the Vidos NVR adapter node as a structure node control, passing its base class a
 * background image, a description text and a fixed help GUID.
 */
using System;

using Ixdalin.Config.ConfigClient.EditorControls;
using ObjectRepository;
using Ixdalin.Controls.Toolkit;

using Ixdalin.Vms.Config.Resources;


namespace Ixdalin.Vms.Config
{
    public class VidosNvrAdapterEditor : StructureNodeControl
    {
        public VidosNvrAdapterEditor()
            : base(Resources.Resources.BackgroundVidosNVR_690x400,
                   Resources.Resources.VidosNvrEditorDescription,
                   new Guid("{FCF93CE0-9F4C-46de-A7CB-6EB09E169200}"))
        {
        }
    }
}

using System;
using Ixdalin.Config.ConfigClient.EditorControls;

namespace Ixdalin.Vms.Config.DeviceTreePage.Unmanaged
{
    /// <summary>
    /// The editor of the device tree's root: a structure node page with the device tree's help.
    /// </summary>
    public class RootEditor : StructureNodeControl
    {
        public RootEditor()
            : base(null, "The devices of the configuration.", new Guid("{34843C2F-BDB4-40a2-A787-197872220123}"))
        {
        }
    }
}

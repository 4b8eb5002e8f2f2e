using System;
using Ixdalin.Config.ConfigClient.EditorControls;

namespace Ixdalin.Vms.Config.WorkstationUIControls
{
    /// <summary>
    ///     The Root Node Control class.
    /// </summary>
    public class WorkstationAdapterEditor : StructureNodeControl
    {
        /// <summary>
        ///     Constructor.
        /// </summary>
        public WorkstationAdapterEditor()
            : base(Resources.GetBitmap("BackgroundWorkstations_690x400"),
                Resources.IDS_WORKSTATION_DESCRIPTION, new Guid("{67FD5759-F731-4c15-A15D-6B36700D0509}"))
        {
        }
    }
}

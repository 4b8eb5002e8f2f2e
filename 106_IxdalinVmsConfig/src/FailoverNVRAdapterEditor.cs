using System;
using System.Windows.Forms;
using Ixdalin.Config.ConfigClient.EditorControls;
using Ixdalin.Vms.Config.Resource;

namespace Ixdalin.Vms.Config
{
    /// <summary>
    /// Class that handles the drawing of the Failover NVR editor.
    /// </summary>
    /// <remarks> Class is not thread safe. </remarks>
    public class FailoverNVRAdapterEditor : StructureNodeControl
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="FailoverNVRAdapterEditor"/> class.
        /// </summary>
        public FailoverNVRAdapterEditor() : base(
            Resource.Resources.ImageNVRAdapterEditor,
            Resource.Resources.FailoverNVR_Description,
            new Guid("{38A597A8-C4C1-447c-AD36-44D579D4EBF6}"))
        {
        }

        #endregion
    }
}

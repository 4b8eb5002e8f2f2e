using System;
using System.Windows.Forms;
using Ixdalin.Config.ConfigClient.EditorControls;
using Ixdalin.Vms.Config.Resource; 

namespace Ixdalin.Vms.Config
{
    /// <summary>
    /// Class that handles the drawing of the NVR editor.
    /// </summary>
    /// <remarks> Class is not thread safe. </remarks>
    public class NVRAdapterEditor : StructureNodeControl
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="NVRAdapterEditor"/> class.
        /// </summary>
        public NVRAdapterEditor() : base(
            Resource.Resources.ImageNVRAdapterEditor, 
            Resources.Resources.IDS_NVR_DESCRIPTION, 
            new Guid("{38A597A8-C4C1-447c-AD36-44D579D4EBF6}"))
        {
        }

        #endregion
    }
}

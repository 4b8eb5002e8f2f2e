using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Shared.Sequences;

namespace Ixdalin.Vms.OpClient.DragAndDrop.DragAndDropSequence.Imp
{
    /// <summary>
    /// Sequence action class for Drag and Drop.
    /// </summary>
    internal partial class DragAndDropSequenceAction : ISequenceAction
    {
        #region Constructor
        /// <summary>
        /// The action number is one-based; the factory passes the stored position plus one, so
        /// position 0 becomes action 1.
        /// </summary>
        internal DragAndDropSequenceAction(int actionNumber, IDisplayable cameoDisplayable, bool cameraConfigured)
        {
            this.actionNumber = actionNumber;
            // Kept as given, even when cameraConfigured is false.
            this.cameoDisplayable = cameoDisplayable;
            // This flag alone decides whether the owning step counts as empty.
            this.cameraConfigured = cameraConfigured;
        }
        #endregion

        #region Members
        private readonly int actionNumber;

        private readonly IDisplayable cameoDisplayable;

        private readonly bool cameraConfigured;
        #endregion

        #region Implementation of ISequenceAction

        /// <summary>
        /// Gets the stored displayable item.
        /// </summary>
        public IDisplayable CameoDisplayable
        {
            get { return cameoDisplayable; }
        }


        /// <summary>
        /// Gets the action number.
        /// </summary>
        public int ActionNumber
        {
            get { return actionNumber; }
        }

        /// <summary>
        /// Gets whether a camera is configured.
        /// </summary>
        public bool CameraConfigured
        {
            get { return cameraConfigured; }
        }
        #endregion
    }
}

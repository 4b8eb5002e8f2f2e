using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Shared.Sequences;
using Ixdalin.Vms.Shared.Sequences.Support;
using System.Collections.Generic;

namespace Ixdalin.Vms.OpClient.DragAndDrop.DragAndDropSequence.Imp
{
    /// <summary>
    /// Sequence step class for Drag and Drop.
    /// </summary>
    /// 
    internal partial class DragAndDropSequenceStep :ISequenceStep
    {
        #region Constructor

        /// <summary>
        /// stepNr is one-based when built by the factory. The dwell time is stored as given, with
        /// no range check.
        /// </summary>
        public DragAndDropSequenceStep(int dwellTime, int stepNr)
        {
            this.dwellTime = dwellTime;
            this.stepNr = stepNr;
        }
        #endregion

        #region Members
        private readonly int dwellTime;

        private readonly int stepNr;

        /// <summary>
        /// Actions are kept in the order given by SequenceActionComparer, not in the order they are
        /// added.
        /// </summary>
        private readonly ISortedList<ISequenceAction> sequenceActions = new SortedList<ISequenceAction>(new SequenceActionComparer());

        #endregion

        #region Implementation of ISequenceStep

        public int DwellTime
        {
          get { return dwellTime; }
        }

        /// <summary>
        /// Gets the step number.
        /// </summary>
        public int StepNr
        {
            get { return stepNr; }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="ISequenceStep"/> instance is empty.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is empty; otherwise, <c>false</c>.
        /// </value>
        public bool IsEmpty
        {
          get 
          {
            // A step with no actions counts as empty, and so does a step whose actions all have no
            // camera configured.
            foreach (var action in SequenceActions)
            {
              if (action.CameraConfigured)
              {
                return false;
              }
            }

            return true;
          }
        }

        /// <summary>
        /// Gets the ordered list of sequence actions.
        /// </summary>
        public ISortedList<ISequenceAction> SequenceActions
        {
            get { return sequenceActions; }
        }
        #endregion

    }
}

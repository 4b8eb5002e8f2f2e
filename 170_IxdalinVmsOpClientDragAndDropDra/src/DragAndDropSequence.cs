using Ixdalin.Vms.Shared.Sequences;
using Ixdalin.Vms.Shared.Sequences.Support;
using System;
using System.Collections.Generic;

namespace Ixdalin.Vms.OpClient.DragAndDrop.DragAndDropSequence.Imp
{
    /// <summary>
    /// Drag and Drop sequence.
    /// </summary>
    internal partial class DragAndDropSequence : ISequence
    {
        #region Constructor

        /// <summary>
        /// Builds a sequence with no steps; the steps are added afterwards through SequenceSteps,
        /// which returns the same list this instance owns.
        /// </summary>
        public DragAndDropSequence(Guid id, string displayName, int logicalNumber)
        {
            this.id = id;
            this.displayName = displayName;
            this.logicalNumber = logicalNumber;
        }
        #endregion

        #region Members
        private readonly Guid id;

        private readonly string displayName;

        private readonly int logicalNumber;

        /// <summary>
        /// Steps are kept in the order given by SequenceStepComparer, so their order does not
        /// depend on the order they are added in.
        /// </summary>
        private readonly ISortedList<ISequenceStep> sequenceSteps = new SortedList<ISequenceStep>(new SequenceStepComparer());
        #endregion

        #region Implementation of IDisposable

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
        #region Implementation of ISequence

        /// <summary>
        /// Gets the name of the sequence.
        /// </summary>
        public string Name
        {
            get { return displayName; }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="ISequence"/> instance is empty.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is empty; otherwise, <c>false</c>.
        /// </value>
        public bool IsEmpty
        {
          get 
          {
            // A sequence with no steps counts as empty.
            bool isEmpty = true;

            foreach (var seqStep in SequenceSteps)
            {
              // A step is not empty only when one of its actions has a camera configured, so a
              // single such step makes the whole sequence non-empty.
              if (!seqStep.IsEmpty)
              {
                isEmpty = false;
                // One non-empty step settles the answer, so the remaining steps are not checked.
                break;
              }
            }

            return isEmpty;
          }
        }

        /// <summary>
        /// Gets the ID of the sequence configuration object.
        /// </summary>
        public Guid ID
        {
            get { return id; }
        }

        /// <summary>
        /// Gets the logical number of this sequence.
        /// </summary>
        public int LogicalNumber
        {
            get { return logicalNumber; }
        }

        /// <summary>
        /// Gets the ordered list of sequence steps.
        /// </summary>
        public ISortedList<ISequenceStep> SequenceSteps
        {
            get { return sequenceSteps; }
        }

        /// <summary>
        /// Raised when the SequenceState is changed.
        /// </summary>
        public event EventHandler<SequenceStateChangedEventArgs> SequenceStateChanged;

        /// <summary>
        /// Raised when playback of a sequence step starts.
        /// </summary>
        public event EventHandler<SequenceStepChangedEventArgs> SequenceStarted;

        /// <summary>
        /// Raised when playback of a new sequence step starts.
        /// </summary>
        public event EventHandler<SequenceStepChangedEventArgs> SequenceStepChanged;
        #endregion
    }
}

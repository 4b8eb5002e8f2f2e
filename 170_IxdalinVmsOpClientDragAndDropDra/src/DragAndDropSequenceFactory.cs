/*
 * Builds a drag-and-drop sequence from a SequenceDataObject by copying each step and its actions
 * into the sequence's sorted lists. Zero-based positions become one-based step and action numbers.
 * Input of another type yields null, and a failure while building disposes the partial sequence
 * and rethrows.
 */
using Ixdalin.Vms.Shared.Sequences;
using Ixdalin.Vms.Shared.Sequences.Support;
using ObjectRepository.Packages.Sequence;
using System;

namespace Ixdalin.Vms.OpClient.DragAndDrop.DragAndDropSequence.Imp
{
    /// <summary>
    /// Factory to generate the Drag and Drop sequence.
    /// </summary>
    internal class DragAndDropSequenceFactory : IDragAndDropSequenceFactory
    {
        public ISequence CreateSequence(object sequenceDataObject)
        {
            SequenceDataObject dataObject = sequenceDataObject as SequenceDataObject;

            // A null argument also ends here, so callers must handle a null sequence.
            if (dataObject == null)
            {
                return null;
            }

            DragAndDropSequence newSequence = new DragAndDropSequence(dataObject.Id, dataObject.DisplayName, dataObject.LogicalNumber);

            try
            {
                foreach (var step in dataObject.SequenceStepList)
                {
                    // Example: Position 0 becomes step number 1.
                    var sequenceStep = new DragAndDropSequenceStep(step.DwellTime, step.Position + 1);

                    newSequence.SequenceSteps.Add(sequenceStep);

                    // iterate though the SequenceStepActionsDataItem 
                    foreach (var action in step.SequenceStepsActionList)
                    {
                        var sequenceAction = new DragAndDropSequenceAction(action.Position + 1, action.VideoDevice, action.CameraConfigured);

                        sequenceStep.SequenceActions.Add(sequenceAction);
                    }
                }

            }
            catch (Exception)
            {
                // The bare throw keeps the original stack trace.
                newSequence.Dispose();
                throw;
            }
            return newSequence;
        }
    }
}

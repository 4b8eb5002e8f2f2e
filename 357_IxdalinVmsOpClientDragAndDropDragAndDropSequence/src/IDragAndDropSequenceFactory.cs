using Ixdalin.Vms.Shared.Sequences;

namespace Ixdalin.Vms.OpClient.DragAndDrop.DragAndDropSequence
{
    /// <summary>Makes the sequence a configured sequence describes when the operator drags it into the client.</summary>
    public interface IDragAndDropSequenceFactory
    {
        /// <summary>The sequence of a sequence data object; null for anything else.</summary>
        ISequence CreateSequence(object sequenceDataObject);
    }
}

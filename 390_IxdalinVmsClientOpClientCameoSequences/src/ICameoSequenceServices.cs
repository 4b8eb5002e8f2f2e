using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using Ixdalin.Vms.Shared.Sequences;

namespace Ixdalin.Vms.Client.OpClient.CameoSequences
{
    /// <summary>Checks and starts sequences on the cameos (image panes) of a live cameo space.</summary>
    public interface ICameoSequenceService : ISequenceService
    {
        /// <summary>
        /// Starts the sequence playing forward from the operand's cameo; the sequences it overlaps are unloaded (it
        /// replaces them). With <paramref name="cutIfExceeds"/> the sequence is first cut to the cameos there are (the
        /// keyboard starts without asking); without it the caller has checked and cut it.
        /// </summary>
        void StartSequencing(ISequence sequence, ISequenceOperand op, bool cutIfExceeds);

        /// <summary>Whether the sequence shows (some of) its cameras in the cameo.</summary>
        bool SequenceContainsCameo(ISequence sequence, ICameo cameo);
    }

    /// <summary>Finds the running cameo sequences by the cameo they run in or a content they showed.</summary>
    public interface ICameoSequenceDiscoveryService : ISequenceDiscoveryService
    {
        /// <summary>The sequence running in the cameo, or null.</summary>
        ISequence Find(ICameo cameo);

        /// <summary>The sequence that put the content into its cameo, or null.</summary>
        ISequence Find(ICameoContent content);
    }

    /// <summary>Makes the operand of a sequence to be shown from a cameo on.</summary>
    public interface ICameoSequenceOperandFactory
    {
        ISequenceOperand Create(ICameo cameo);
    }
}

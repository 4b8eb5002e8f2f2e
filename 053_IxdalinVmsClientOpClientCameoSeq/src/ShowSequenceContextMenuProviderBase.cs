/*
 * Shared base for the two show-sequence menu providers. SafeStartSequencing checks a newly loaded
 * sequence and starts it through the cameo sequence service once the user has confirmed any
 * truncation or overlap.
 */
using System.Windows.Forms;
using Ixdalin.Vms.Frontend.Shared.StructuralTree;
using Ixdalin.Vms.Shared.Sequences;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Vms.Client.OpClient.StructuralTree.Support;
using MessageBox = Ixdalin.HostApplication.GuiHost.MessageBox;

namespace Ixdalin.Vms.Client.OpClient.CameoSequences.Controller
{
    abstract class ShowSequenceContextMenuProviderBase : StructuralTreeContextMenuProviderBase
    {
        private readonly ICameoSequenceService cameoSequenceService;

        public ShowSequenceContextMenuProviderBase(ICameoSequenceService cameoSequenceService)
        {
            this.cameoSequenceService = cameoSequenceService;
        }

        protected void SafeStartSequencing(ISequence sequence, ISequenceOperand op)
        {
            // An empty sequence is reported to the user and disposed, and nothing starts.
            if (sequence.IsEmpty)
            {
                MessageBox.ShowExclamation(Resources.SequenceIsEmpty);
                sequence.Dispose();
                return;
            }
            if (cameoSequenceService.SequenceExceedsSpace(sequence, op))
            {
                DialogResult result = MessageBox.ShowQuestionYesNo(Resources.SequenceShownIncomplete);
                if (result != DialogResult.Yes)
                {
                    return;
                }
            }
            // The cut runs whether or not the space check fired, and the overlap test sees the cut
            // sequence.
            sequence = cameoSequenceService.CutSequenceIfExceeds(sequence, op);
            if (cameoSequenceService.SequenceOverlaps(sequence, op))
            {
                DialogResult result = MessageBox.ShowQuestionYesNo(Resources.WouldOverlap);
                if (result != DialogResult.Yes)
                {
                    return;
                }
            }
            // Reached only when the user has declined no question.
            cameoSequenceService.StartSequencing(sequence, op, false);
        }
    }
}

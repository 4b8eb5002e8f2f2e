/*
 * Starts a sequence on the selected cameo, using the keyboard numeric as the sequence number. The
 * number comes from the base class, so in multisite mode short entries get the default server
 * offset. An operand is built from the cameo selected when the command runs, the sequence is
 * loaded for that operand, and sequencing starts with both.
 */
using System;
using Ixdalin.Vms.Client.OpClient.CameoSequences;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using Ixdalin.Vms.Client.OpClient.DczKeyboard.StateProvider;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Shared.Sequences;

namespace Ixdalin.Vms.Client.OpClient.DczKeyboard.Imp.Command
{
    public class SelectSequenceCommand : SelectCameoContentCommand
    {
        private readonly ICameoSequenceOperandFactory cameoSequenceOperandFactory;
        private readonly ISequenceLoaderService sequenceLoaderService;
        private readonly ICameoSequenceService sequenceService;

        public SelectSequenceCommand(IMultisiteStatusProvider multisiteStatusProvider, ICameoSequenceService sequenceService,
            ISequenceLoaderService sequenceLoaderService, ICameoSequenceOperandFactory cameoSequenceOperandFactory,
            IKeyboardNumericStateProvider keyboardNumericStateProvider, ServerSelectionService serverSelectionService)
            : base(multisiteStatusProvider, keyboardNumericStateProvider, serverSelectionService)
        {
            if (sequenceService == null)
                throw new ArgumentNullException(nameof(sequenceService));
            if (sequenceLoaderService == null)
                throw new ArgumentNullException(nameof(sequenceLoaderService));
            if (cameoSequenceOperandFactory == null)
                throw new ArgumentNullException(nameof(cameoSequenceOperandFactory));

            this.sequenceService = sequenceService;
            this.sequenceLoaderService = sequenceLoaderService;
            this.cameoSequenceOperandFactory = cameoSequenceOperandFactory;
        }

        public override void Execute()
        {
            int? number = this.GetKeyboardNumeric();

            // If no number was entered, nothing is loaded or started.
            if (number != null)
            {
                // The selected cameo is passed as it is; this method does not check it for null.
                ISequenceOperand operand = this.cameoSequenceOperandFactory.Create(CameoService.SelectedCameo);
                ISequence sequence = this.sequenceLoaderService.Load(number.Value, operand);

                // The same operand that was used to load the sequence is passed to
                // StartSequencing, with the flag set to true.
                this.sequenceService.StartSequencing(sequence, operand, true);
            }
        }
    }
}

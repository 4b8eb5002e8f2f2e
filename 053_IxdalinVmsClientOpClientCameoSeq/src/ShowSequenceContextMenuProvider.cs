/*
 * Adds a show-sequence entry to the structural tree context menu when the node under the cursor
 * links to an object the loader can build a sequence from and the selected cameo is live. Clicking
 * it loads that sequence for an operand made from the selected cameo. It then passes the sequence
 * to SafeStartSequencing, which handles the confirmations and the start.
 */
using System;
using System.Windows.Forms;
using Ixdalin.Vms.Shared.Sequences;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using Ixdalin.Vms.Client.OpClient.Infrastructure.ContextMenu;
using Ixdalin.Vms.Client.OpClient.StructuralTree.Support;

namespace Ixdalin.Vms.Client.OpClient.CameoSequences.Controller
{
    class ShowSequenceContextMenuProvider : ShowSequenceContextMenuProviderBase
    {
        private readonly ISequenceLoaderService sequenceLoaderService;
        private readonly ICameoSequenceOperandFactory cameoSequenceOperandFactory;

        public ShowSequenceContextMenuProvider(ISequenceLoaderService sequenceLoaderService,
            ICameoSequenceOperandFactory cameoSequenceOperandFactory, ICameoSequenceService cameoSequenceService)
            : base(cameoSequenceService)
        {
            this.sequenceLoaderService = sequenceLoaderService;
            this.cameoSequenceOperandFactory = cameoSequenceOperandFactory;
        }

        protected override Menu Menu(IContext context)
        {
            // The loader decides which linked objects qualify; nodes it rejects get no menu.
            if (!sequenceLoaderService.CanLoadFrom(NodeUnderCursor.LinkedObject))
            {
                return null;
            }
            if (!CameoService.IsLiveCameo(CameoService.SelectedCameo))
            {
                return null;
            }
            ContextMenu menu = new ContextMenu();
            MenuItem item = menu.MenuItems.Add(Resources.ShowSequence, OnShowSequence);
            item.MergeOrder = -5;
            return menu;
        }

        private void OnShowSequence(Object sender, EventArgs e)
        {
            ISequenceOperand op = cameoSequenceOperandFactory.Create(CameoService.SelectedCameo);
            // Load takes the linked object itself here, not an instance id as in the drag-and-drop
            // path.
            ISequence sequence = sequenceLoaderService.Load(NodeUnderCursor.LinkedObject, op);

            SafeStartSequencing(sequence, op);
        }
    }
}

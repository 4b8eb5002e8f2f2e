/*
 * Offers a structural tree context menu entry, labelled with Resources.ShowAsSequence, for folder
 * or map nodes. On click it builds an automatic sequence from every camera beneath the node and
 * starts it on the selected live cameo. Menu decides whether the entry appears. OnShowAsSequence
 * gathers the cameras' linked ids, creates the operand and loads the sequence through the loader
 * service. It then passes the sequence to SafeStartSequencing in the base class.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ixdalin.Collections.Generic;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using Ixdalin.Vms.Client.OpClient.Infrastructure.ContextMenu;
using Ixdalin.Vms.Client.OpClient.StructuralTree.Support;
using Ixdalin.Vms.Client.OpClient.UserOptions;
using Ixdalin.Vms.Frontend.Shared.StructuralTree;
using Ixdalin.Vms.Shared.Sequences;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Utilities;

namespace Ixdalin.Vms.Client.OpClient.CameoSequences.Controller
{
    class ShowAsAutomatedSequenceContextMenuProvider : ShowSequenceContextMenuProviderBase
    {
        private readonly ISequenceLoaderService sequenceLoaderService;
        private readonly IUserOptions userOptions;
        private readonly ICameoSequenceOperandFactory cameoSequenceOperandFactory;

        public ShowAsAutomatedSequenceContextMenuProvider(ISequenceLoaderService sequenceLoaderService,
            ICameoSequenceOperandFactory cameoSequenceOperandFactory, IUserOptions userOptions, ICameoSequenceService cameoSequenceService)
            : base(cameoSequenceService)
        {
            this.sequenceLoaderService = sequenceLoaderService;
            this.userOptions = userOptions;
            this.cameoSequenceOperandFactory = cameoSequenceOperandFactory;
        }

        protected override Menu Menu(IContext context)
        {
            if (StructuralTree.StructuralTreeType == StructuralTreeType.FAS)
            {
                return null; // no sequences in fire alarm structure
            }
            if (!NodeUnderCursorIsFolder && !(NodeUnderCursor.LinkedObject is IMap))
            {
                return null;
            }
            // Only direct children are counted, so a folder whose subtree holds no cameras still
            // gets the entry; SafeStartSequencing then reports the empty sequence.
            if (NodeUnderCursor.Nodes.Count == 0)
            {
                return null;
            }
            ICameo selectedCameo = CameoService.SelectedCameo;
            if (selectedCameo == null)
            {
                return null;
            }
            if (!CameoService.IsLiveCameo(selectedCameo))
            {
                return null;
            }
            ContextMenu menu = new ContextMenu();
            MenuItem item = menu.MenuItems.Add(Resources.ShowAsSequence, OnShowAsSequence);
            item.MergeOrder = -5;
            return menu;
        }

        /// <summary>
        /// Builds the instance id from the node's linked object id and server id.
        /// </summary>
        private static readonly Ixdalin.Collections.Generic.Func<IStructuralTreeNode, InstanceId> ExtractLinkedId = (stn => new InstanceId(stn.LinkedObjectId, stn.LinkedObjectServerId));
        private static readonly Ixdalin.Collections.Generic.Func<IStructuralTreeNode, Boolean> IsCamera = (s => s.LinkedObject is ICamera);

        private void OnShowAsSequence(Object sender, EventArgs e)
        {
            // Walks all descendants and keeps only the nodes linked to an ICamera, in the order
            // AllNodesRecursive yields them.
            IEnumerable<IStructuralTreeNode> cameras = NodeUnderCursor.AllNodesRecursive().Filter(IsCamera);
            Ixdalin.Collections.Generic.IReadOnlyCollection<InstanceId> linkedIds = cameras.Transform(ExtractLinkedId).ReadOnly();
            // The selected cameo is read again at click time.
            ISequenceOperand op = cameoSequenceOperandFactory.Create(CameoService.SelectedCameo);
            // The sequence is named after the node's display name and steps at the user's dwell
            // time.
            ISequence sequence = sequenceLoaderService.LoadAutomatic(NodeUnderCursor.DisplayName, linkedIds, userOptions.SequencingDwellTime, op);

            SafeStartSequencing(sequence, op);
        }
    }
}

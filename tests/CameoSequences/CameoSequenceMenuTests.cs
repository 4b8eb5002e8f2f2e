/*
 * Adds to the partial CameoSequenceTests a test of the two sequence context menus. It uses that
 * class's constructor wiring, pane space, and Sequence and Shown helpers. Tree acts as a logical
 * tree whose node under the mouse is a configured sequence, and At points a menu at a given
 * control. The test selects pane 2 and runs the show menu. It then checks that the unload menu is
 * offered only on the pane that now runs the sequence, and unloads it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Vms.Client.OpClient.CameoSequences;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using Ixdalin.Vms.Client.OpClient.Infrastructure.ContextMenu;
using Ixdalin.Vms.Client.OpClient.StructuralTree.Support;
using Ixdalin.Vms.Frontend.Shared.StructuralTree;
using Ixdalin.Vms.Shared.Sequences;
using ObjectRepository.Packages.Sequence;
using Xunit;

namespace Ixdalin.Tests.CameoSequences
{
    /// <summary>A logical tree with a sequence node under the mouse.</summary>
    internal class Tree : Control, IStructuralTree, IStructuralTreeNode, IContext
    {
        /// <summary>
        /// The sequence data object becomes the node's LinkedObject, and DisplayName and
        /// LinkedObjectId are read from it.
        /// </summary>
        public Tree(SequenceDataObject sequence) { LinkedObject = sequence; }
        public StructuralTreeType StructuralTreeType => StructuralTreeType.Logical;
        public IStructuralTreeNode NodeUnderCursor => this;
        public string DisplayName => ((SequenceDataObject)LinkedObject).DisplayName;
        public object LinkedObject { get; }
        public Guid LinkedObjectId => ((SequenceDataObject)LinkedObject).Id;
        public Guid LinkedObjectServerId => Guid.Empty;
        public bool IsFolder => false;
        public IList<IStructuralTreeNode> Nodes { get; } = new List<IStructuralTreeNode>();
        public Control Control => this;
        public Point Point => Point.Empty;
    }

    /// <summary>
    /// A context made of just a control, at Point.Empty.
    /// </summary>
    internal class At : IContext
    {
        public At(Control control) { Control = control; }
        public Control Control { get; }
        public Point Point => Point.Empty;
    }

    /// <summary>The context menus of 053 as 243's ComponentWiring (CameoSequences.xml) makes them.</summary>
    public partial class CameoSequenceTests
    {
        [Fact]
        public void ShowSequenceOnATreeNodeStartsItInTheSelectedPaneAndUnloadSequenceOnThePaneStopsIt()
        {
            var discovery = ServiceProvider.GetObject<ICameoSequenceDiscoveryService>("CameoSequenceDiscoveryService");
            var unload = ServiceProvider.GetObject<IContextMenuProvider>("UnloadSequenceMenuProvider");
            CameoService.SelectedCameo = Space[2];
            // A 60-second dwell time keeps Gate on screen for the whole test.
            var show = (ContextMenu)ServiceProvider.GetObject<IContextMenuProvider>("ShowSequenceContextMenuProvider")
                .Menu(new Tree(Sequence("Tour", 60, new[] { "Gate" }, new[] { "Yard" })));
            Assert.Equal("Show as Sequence", show.MenuItems[0].Text);
            // Before any sequence runs in pane 2, the unload provider gives no menu.
            Assert.Null(unload.Menu(new At(Space[2])));

            show.MenuItems[0].PerformClick();
            ISequence running = discovery.Find(Space[2]);
            try
            {
                Assert.Equal("Gate", Shown(Space[2]));
                Assert.Equal(SequenceState.PlayForward, running.State);
                var menu = (ContextMenu)unload.Menu(new At(Space[2]));
                Assert.Equal("Unload Sequence", menu.MenuItems[0].Text);
                // Pane 1 runs no sequence, so it gets no unload menu.
                Assert.Null(unload.Menu(new At(Space[1])));

                menu.MenuItems[0].PerformClick();
                Assert.Equal(SequenceState.Stop, running.State);
                // After unloading, no sequence is found for pane 2.
                Assert.Null(discovery.Find(Space[2]));
            }
            finally
            {
                // The selection is cleared first and then the sequence is disposed, even when an
                // assert fails.
                CameoService.SelectedCameo = null;
                running.Dispose();
            }
        }
    }
}

/*
 * Offers a Rename context menu item and, when it is clicked, puts the selected node of the wrapped
 * UltraTree into label edit. Menu returns the menu only for tags that are not null and that the
 * edit info provider allows; when there is no provider, every non-null tag qualifies. OnRename
 * routes through a virtual method that subclasses can replace.
 */
using System;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinTree;
using Ixdalin.Controls.Toolkit;
using Ixdalin.Vms.Config.TreeNodeEditing;

namespace Ixdalin.Vms.Config.SharedMenuProviders
{
    /// <summary>
    /// Context menu and toolbar handler that renames the selected tree node in place (label edit);
    /// written from its callers (113's device tree page, 127's logical tree).
    /// </summary>
    public class RenameProvider : MenuProvider
    {
        private readonly GuiTreeController tree;
        private readonly ITreeNodeEditInfoProvider treeNodeEditInfoProvider;
        private readonly ContextMenu menu;

        public RenameProvider(GuiTreeController tree, ITreeNodeEditInfoProvider treeNodeEditInfoProvider)
        {
            this.tree = tree;
            this.treeNodeEditInfoProvider = treeNodeEditInfoProvider;
            // One menu instance is built here and returned for every eligible tag.
            this.menu = new ContextMenu(new[] { new MenuItem("Rename", this.OnRename) });
        }

        public Menu Menu(object tag)
        {
            return this.IsEnabledFor(tag) && (this.treeNodeEditInfoProvider == null || this.treeNodeEditInfoProvider.CanBeRenamed(tag)) ? this.menu : null;
        }

        public bool IsEnabledFor(object tag)
        {
            return tag != null;
        }

        public void OnRename(object sender, EventArgs e)
        {
            this.OnRenameImp(sender, e);
        }

        protected virtual void OnRenameImp(object sender, EventArgs e)
        {
            // Acts on the tree's selected node, not on the tag Menu was asked about. The as cast
            // passes null when RealTree is not an UltraTree.
            UltraTreeNode node = TreeHelper.GetSelectedNode(this.tree.GuiTree.RealTree as UltraTree);
            // With no selection or a null tag, the call ends without editing.
            if (node == null || !this.IsEnabledFor(node.Tag))
            {
                return;
            }
            // Label edit is switched on for this node alone before the edit starts, and it stays
            // on afterwards.
            node.Override.LabelEdit = DefaultableBoolean.True;
            node.BeginEdit();
        }
    }
}

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ixdalin.Vms.Client.OpClient.Infrastructure.ContextMenu;
using Ixdalin.Vms.Frontend.Shared.StructuralTree;

namespace Ixdalin.Vms.Client.OpClient.StructuralTree.Support
{
    /// <summary>A node of the operator's structural tree (logical tree, fire alarm structure...).</summary>
    public interface IStructuralTreeNode
    {
        string DisplayName { get; }

        /// <summary>The object the node stands for (camera, map, sequence...), or null for a folder.</summary>
        object LinkedObject { get; }

        Guid LinkedObjectId { get; }

        /// <summary>The server the linked object belongs to.</summary>
        Guid LinkedObjectServerId { get; }

        bool IsFolder { get; }

        IList<IStructuralTreeNode> Nodes { get; }
    }

    /// <summary>A structural tree control: its kind and the node under the mouse.</summary>
    public interface IStructuralTree
    {
        StructuralTreeType StructuralTreeType { get; }

        IStructuralTreeNode NodeUnderCursor { get; }
    }

    public static class StructuralTreeNodeExtensions
    {
        /// <summary>The nodes below the node, depth first (the node itself not).</summary>
        public static IEnumerable<IStructuralTreeNode> AllNodesRecursive(this IStructuralTreeNode node)
        {
            foreach (IStructuralTreeNode child in node.Nodes)
            {
                yield return child;
                foreach (IStructuralTreeNode below in child.AllNodesRecursive())
                {
                    yield return below;
                }
            }
        }
    }

    /// <summary>
    /// A context menu provider for the nodes of a structural tree: it has a menu only where the menu is asked for on a
    /// tree with a node under the cursor; the derived provider builds it from that node.
    /// </summary>
    public abstract class StructuralTreeContextMenuProviderBase : IContextMenuProvider
    {
        protected IStructuralTree StructuralTree { get; private set; }

        protected IStructuralTreeNode NodeUnderCursor { get; private set; }

        protected bool NodeUnderCursorIsFolder
        {
            get { return NodeUnderCursor.IsFolder; }
        }

        Menu IContextMenuProvider.Menu(IContext context)
        {
            StructuralTree = context.Control as IStructuralTree;
            NodeUnderCursor = StructuralTree == null ? null : StructuralTree.NodeUnderCursor;
            return NodeUnderCursor == null ? null : Menu(context);
        }

        protected abstract Menu Menu(IContext context);
    }
}

using Infragistics.Win.UltraWinTree;

namespace Ixdalin.Controls.Toolkit
{
    /// <summary>
    /// Provides helper method for ultra trees.
    /// </summary>
    public static class TreeHelper
    {
        /// <summary>
        /// This searches only the direct children of the node, by exact and case-sensitive Text. It
        /// returns the first match, or null when there is no match or the node is null.
        /// </summary>
        private static UltraTreeNode FindNode(UltraTreeNode node, string nodeName)
        {
            if (node == null)
            {
                return null;
            }

            foreach (UltraTreeNode currentNode in node.Nodes)
            {
                if (currentNode.Text == nodeName)
                {
                    return currentNode;
                }
            }

            return null;
        }

        /// <summary>
        /// Reselects the selected node in the tree. This overcomes the problem that once the user clicks on an unselected
        /// node that was previously selected, an event is not fired since the node is already selected even though some other
        /// visible elements have changed since the nodes deselection.
        /// </summary>
        /// <param name="tree">The ultra tree.</param>
        public static void ReSelectNode(UltraTree tree)
        {
            UltraTreeNode currNode = GetSelectedNode(tree);
            if(currNode != null)
            {
                // The steps run in this order: focus, clear the active node, reselect, then
                // simulate a click. This makes the tree raise its selection events again even
                // though the node did not change.
                tree.Focus();
                tree.ResetActiveNode();
                tree.ActiveNode = currNode;
                currNode.ResetSelected();
                currNode.Selected = true;
                tree.PerformAction(UltraTreeAction.ClickNode, false, false);
            }
        }

        /// <summary>
        /// This returns the first selected node when several are selected, and null when the tree
        /// is null or nothing is selected.
        /// </summary>
        public static UltraTreeNode GetSelectedNode(UltraTree tree)
        {
            if (tree == null || tree.SelectedNodes.Count == 0)
            {
                return null;
            }

            return tree.SelectedNodes[0];
        }

        public static object GetSelectedNodeTag(UltraTree tree)
        {
            UltraTreeNode node = GetSelectedNode(tree);
            return node == null ? null : node.Tag;
        }

        public static string GetSelectedNodeFullpath(UltraTree tree)
        {
            UltraTreeNode node = GetSelectedNode(tree);
            return node == null ? string.Empty : node.FullPath;
        }

        public static UltraTreeNode SelectNode(UltraTree tree, string fullPath)
        {
            if (tree == null || string.IsNullOrEmpty(fullPath)) 
            {
                return null;
            }

            // The path is split on backslashes. The first segment is never compared: the walk
            // always starts at the first root node, so a tree with no root nodes throws here.
            string[] path = fullPath.Split('\\');

            UltraTreeNode currNode = tree.Nodes[0];
            currNode.Expanded = true;
            UltraTreeNode parentNode = currNode;

            // For example, with "Root\A\B" and no child B under A, the walk stops at A and selects
            // A. A broken path selects its deepest matching ancestor rather than returning null.
            for (int i = 1; i < path.Length; i++)
            {
                currNode = FindNode(currNode, path[i]);

                if (currNode == null)
                {
                    currNode = parentNode;
                    break;
                }

                parentNode = currNode;
                currNode.Expanded = true;
            }

            tree.Focus();
            tree.ResetActiveNode();
            tree.ActiveNode = currNode;
            currNode.ResetSelected();
            currNode.Selected = true;
            tree.PerformAction(UltraTreeAction.ClickNode, false, false);
            return currNode;
        }

        /// <summary>
        /// This expands along the path the same way SelectNode does, but it leaves the selection
        /// and focus unchanged. It returns the deepest node found.
        /// </summary>
        public static UltraTreeNode ExpandNode(UltraTree tree, string fullPath)
        {
            if (tree == null || string.IsNullOrEmpty(fullPath))
            {
                return null;
            }

            string[] path = fullPath.Split('\\');

            UltraTreeNode currNode = tree.Nodes[0];
            currNode.Expanded = true;
            UltraTreeNode parentNode = currNode;

            for (int i = 1; i < path.Length; i++)
            {
                currNode = FindNode(currNode, path[i]);

                if (currNode == null)
                {
                    currNode = parentNode;
                    break;
                }

                parentNode = currNode;
                currNode.Expanded = true;
            }

            return currNode;
        }

        /// <summary>
        /// Retrieves the path in tag format from the current node to the root.
        /// </summary>
        /// <returns>A array containing the Nodes's from the current node to the root.</returns>
        public static object[] GetTagPath(this UltraTreeNode node)
        {
            System.Collections.ArrayList ar = new System.Collections.ArrayList();

            // The tags are collected from the node up to the root and then reversed, so index 0
            // holds the root's tag. A null node gives an empty array.
            for (UltraTreeNode currentNode = node; currentNode != null; currentNode = currentNode.Parent)
            {
                ar.Add(currentNode.Tag);
            }

            ar.Reverse();

            return ar.ToArray();
        }
    }
}

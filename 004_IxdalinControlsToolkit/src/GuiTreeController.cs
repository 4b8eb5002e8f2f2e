using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinTree;
using Ixdalin.Controls.Toolkit.FilterProvider;

namespace Ixdalin.Controls.Toolkit
{
    /// <summary>
    /// Fills a <see cref="GuiTree"/> from providers: each node stands for one item (its tag); the children, captions,
    /// images and the order come from the providers, and <see cref="Update"/> brings the shown nodes in line with them.
    /// </summary>
    public class GuiTreeController
    {
        private readonly GuiTree guiTree;
        private readonly UltraTree tree;
        private readonly List<object> roots = new List<object>();

        public GuiTreeController(GuiTree guiTree)
        {
            this.guiTree = guiTree;
            this.tree = (UltraTree)guiTree.RealTree;
            this.AutoSelectNewNodes = true;
            this.AdjustSelection = true;
            this.tree.AfterCheck += this.OnTreeAfterCheck;
            this.tree.AfterLabelEdit += this.OnTreeAfterLabelEdit;
            this.tree.MouseUp += this.OnTreeMouseUp;
            this.tree.BeforeSelect += this.OnTreeBeforeSelect;
        }

        public GuiTree GuiTree
        {
            get { return this.guiTree; }
        }

        public CaptionProvider CaptionProvider { get; set; }

        public CaptionConsumer CaptionConsumer { get; set; }

        public ImageProvider ImageProvider { get; set; }

        public MenuProvider MenuProvider { get; set; }

        public ChildrenProvider ChildrenProvider { get; set; }

        public ComparisonProvider ComparisonProvider { get; set; }

        public CheckStateConsumer CheckStateConsumer { get; set; }

        /// <summary>
        /// Gives the nodes' check states; the states it sets are not passed to the check state consumer.
        /// </summary>
        public CheckStateProvider CheckStateProvider { get; set; }

        private bool settingCheckState;

        /// <summary>
        /// Tells which items are shown; all are when not set.
        /// </summary>
        public VisibilityProvider VisibilityProvider { get; set; }

        /// <summary>
        /// Tells which items the user may rename in the tree.
        /// </summary>
        public AllowLabelEditProvider AllowLabelEditProvider { get; set; }

        /// <summary>
        /// Tells which items may be selected; all are when not set.
        /// </summary>
        public SelectTypeProvider SelectTypeProvider { get; set; }

        /// <summary>
        /// Gives a text shown after an item's caption (e.g. the filter's match count); none when not set.
        /// </summary>
        public CaptionSuffixProvider CaptionSuffixProvider { get; set; }

        /// <summary>
        /// Tells whether a name the user typed for an item is taken; all are when not set.
        /// </summary>
        public LabelEditValidationProvider LabelEditValidationProvider { get; set; }

        /// <summary>
        /// Which of the nodes an update adds are selected when <see cref="AutoSelectNewNodes"/> is set.
        /// </summary>
        public AutoSelectNewNodesMode AutoSelectNewNodesMode { get; set; }

        /// <summary>
        /// Expands a node's parent when the node is added to it.
        /// </summary>
        public bool ExpandOnNodeAdd { get; set; }

        /// <summary>
        /// Selects nodes that an update adds.
        /// </summary>
        public bool AutoSelectNewNodes { get; set; }

        /// <summary>
        /// Selects a neighbour when an update removes the selected node.
        /// </summary>
        public bool AdjustSelection { get; set; }

        /// <summary>
        /// When set, a right click on another node only selects it; the owner shows the menu with <see cref="ShowContextMenu"/>.
        /// </summary>
        public bool DeferContextMenu { get; set; }

        private bool contextMenuPending;

        /// <summary>
        /// Creates a node for an item (its tag), with its caption, image and children.
        /// </summary>
        public UltraTreeNode CreateNewNode(object tag)
        {
            UltraTreeNode node = new UltraTreeNode();
            node.Tag = tag;
            this.UpdateNode(node, true, true);
            return node;
        }

        public GuiTreeNode AddRoot(object tag)
        {
            return this.AddRoot(this.CreateNewNode(tag));
        }

        public GuiTreeNode AddRoot(UltraTreeNode node)
        {
            this.roots.Add(node.Tag);
            this.tree.Nodes.Add(node);
            return new GuiTreeNode(this.guiTree, node);
        }

        /// <summary>
        /// Brings all nodes in line with the providers: captions and images renewed, children added, removed and
        /// ordered.
        /// </summary>
        public void Update()
        {
            this.tree.BeginUpdate();
            try
            {
                foreach (UltraTreeNode root in this.tree.Nodes.All)
                {
                    this.UpdateNode(root, true, false);
                }
            }
            finally
            {
                this.tree.EndUpdate();
            }
        }

        /// <summary>
        /// Renews the node of an item (its tag) and all nodes below it.
        /// </summary>
        public void UpdateRecursive(object tag)
        {
            foreach (UltraTreeNode node in this.FindNodes(tag))
            {
                this.UpdateNode(node, true, false);
            }
        }

        /// <summary>
        /// Renews the nodes of the items (tags) and all nodes below them.
        /// </summary>
        public void UpdateRecursive(params object[] tags)
        {
            foreach (object tag in tags)
            {
                this.UpdateRecursive(tag);
            }
        }

        /// <summary>
        /// Renews the caption, image and children of the node of an item (its tag), not the nodes further below.
        /// </summary>
        public void UpdateLocal(object tag)
        {
            foreach (UltraTreeNode node in this.FindNodes(tag))
            {
                this.UpdateNode(node, false, false);
            }
        }

        /// <summary>
        /// The first node that stands for the item (its tag); null when none is shown.
        /// </summary>
        public GuiTreeNode FindNode(object tag)
        {
            foreach (UltraTreeNode node in this.FindNodes(tag))
            {
                return new GuiTreeNode(this.guiTree, node);
            }
            return null;
        }

        /// <summary>
        /// The node reached by the path of items (tags) from a root down; null when it is not shown.
        /// </summary>
        public GuiTreeNode FindNode(object[] tagPath)
        {
            TreeNodesCollection nodes = this.tree.Nodes;
            UltraTreeNode found = null;
            foreach (object tag in tagPath)
            {
                found = nodes.FirstOrDefault(n => Equals(n.Tag, tag));
                if (found == null)
                {
                    return null;
                }
                nodes = found.Nodes;
            }
            return found == null ? null : new GuiTreeNode(this.guiTree, found);
        }

        /// <summary>
        /// Expands the node of an item (its tag).
        /// </summary>
        public GuiTreeNode Expand(object tag)
        {
            GuiTreeNode node = this.FindNode(tag);
            if (node != null)
            {
                node.Expanded = true;
            }
            return node;
        }

        /// <summary>
        /// Expands the nodes along a path of tags from a root down; gives the node of the last tag.
        /// </summary>
        public bool TryExpand(IEnumerable<object> path, out GuiTreeNode guiTreeNode)
        {
            guiTreeNode = null;
            IEnumerable<UltraTreeNode> level = this.tree.Nodes;
            UltraTreeNode found = null;
            foreach (object tag in path)
            {
                found = null;
                foreach (UltraTreeNode node in level)
                {
                    if (Equals(node.Tag, tag))
                    {
                        found = node;
                        break;
                    }
                }
                if (found == null)
                {
                    return false;
                }
                found.Expanded = true;
                level = found.Nodes;
            }
            if (found == null)
            {
                return false;
            }
            guiTreeNode = new GuiTreeNode(this.guiTree, found);
            return true;
        }

        /// <summary>
        /// Makes the node of an item (its tag) visible by expanding its parents.
        /// </summary>
        public void BringIntoView(object tag)
        {
            foreach (UltraTreeNode node in this.FindNodes(tag))
            {
                for (UltraTreeNode parent = node.Parent; parent != null; parent = parent.Parent)
                {
                    parent.Expanded = true;
                }
                return;
            }
        }

        /// <summary>
        /// Selects only the node of an item (its tag); gives it, or null when the item is not shown.
        /// </summary>
        public GuiTreeNode SelectSingleNode(object tag)
        {
            foreach (UltraTreeNode node in this.FindNodes(tag))
            {
                foreach (UltraTreeNode selected in this.tree.SelectedNodes.All)
                {
                    selected.Selected = false;
                }
                this.BringIntoView(tag);
                node.Selected = true;
                this.tree.ActiveNode = node;
                return new GuiTreeNode(this.guiTree, node);
            }
            return null;
        }

        /// <summary>
        /// After a right click, shows the menu the menu provider gives for the selected node, at the mouse position.
        /// </summary>
        public void ShowContextMenu()
        {
            bool pending = this.contextMenuPending;
            this.contextMenuPending = false;
            if (!pending || this.MenuProvider == null || this.tree.SelectedNodes.Count == 0)
            {
                return;
            }
            UltraTreeNode node = this.tree.SelectedNodes[0];
            Menu menu;
            MenuProvider2 menuProvider2 = this.MenuProvider as MenuProvider2;
            if (menuProvider2 != null)
            {
                List<object> tagPath = new List<object>();
                for (UltraTreeNode n = node; n != null; n = n.Parent)
                {
                    tagPath.Insert(0, n.Tag);
                }
                menu = menuProvider2.Menu(tagPath.ToArray());
            }
            else
            {
                menu = this.MenuProvider.Menu(node.Tag);
            }
            ContextMenu contextMenu = menu as ContextMenu;
            if (contextMenu != null)
            {
                contextMenu.Show(this.tree, this.tree.PointToClient(Control.MousePosition));
            }
        }

        private IEnumerable<UltraTreeNode> FindNodes(object tag)
        {
            Stack<UltraTreeNode> pending = new Stack<UltraTreeNode>(this.tree.Nodes.All);
            while (pending.Count > 0)
            {
                UltraTreeNode node = pending.Pop();
                if (Equals(node.Tag, tag))
                {
                    yield return node;
                }
                foreach (UltraTreeNode child in node.Nodes.All)
                {
                    pending.Push(child);
                }
            }
        }

        private void UpdateNode(UltraTreeNode node, bool recursive, bool creating)
        {
            object tag = node.Tag;
            string caption = this.CaptionProvider != null ? this.CaptionProvider.Caption(tag) : Convert.ToString(tag);
            if (this.CaptionSuffixProvider != null)
            {
                caption += this.CaptionSuffixProvider.CaptionSuffix(tag);
            }
            if (node.Text != caption)
            {
                node.Text = caption;
            }
            if (this.AllowLabelEditProvider != null)
            {
                node.Override.LabelEdit = this.AllowLabelEditProvider.Allow(tag) ? DefaultableBoolean.True : DefaultableBoolean.False;
            }
            if (this.ImageProvider != null)
            {
                node.LeftImages.Clear();
                System.Drawing.Image image = this.ImageProvider.Image(tag);
                if (image != null)
                {
                    node.LeftImages.Add(image);
                }
            }
            if (this.CheckStateProvider != null)
            {
                CheckState checkState = this.CheckStateProvider.CheckState(tag);
                if (node.CheckedState != checkState)
                {
                    this.settingCheckState = true;
                    try
                    {
                        node.CheckedState = checkState;
                    }
                    finally
                    {
                        this.settingCheckState = false;
                    }
                }
            }
            if (this.ChildrenProvider == null)
            {
                return;
            }

            List<object> children = new List<object>();
            if (this.ChildrenProvider.HasChildren(tag))
            {
                foreach (object child in this.ChildrenProvider.Children(tag))
                {
                    if (this.VisibilityProvider == null || this.VisibilityProvider.Visible(child))
                    {
                        children.Add(child);
                    }
                }
            }
            if (this.ComparisonProvider != null)
            {
                children = this.Sorted(children);
            }

            // Nodes whose item is gone are removed; a removed selected node passes the selection on.
            bool selectionLost = false;
            foreach (UltraTreeNode childNode in node.Nodes.All)
            {
                if (!children.Contains(childNode.Tag))
                {
                    selectionLost |= childNode.Selected;
                    childNode.Remove();
                }
            }

            List<UltraTreeNode> added = new List<UltraTreeNode>();
            for (int i = 0; i < children.Count; i++)
            {
                UltraTreeNode childNode = null;
                foreach (UltraTreeNode existing in node.Nodes)
                {
                    if (Equals(existing.Tag, children[i]))
                    {
                        childNode = existing;
                        break;
                    }
                }
                if (childNode == null)
                {
                    childNode = this.CreateNewNode(children[i]);
                    node.Nodes.Insert(i, childNode);
                    added.Add(childNode);
                }
                else
                {
                    if (childNode.Index != i)
                    {
                        childNode.Remove();
                        node.Nodes.Insert(i, childNode);
                    }
                    if (recursive)
                    {
                        this.UpdateNode(childNode, true, false);
                    }
                }
            }

            if (creating)
            {
                return;
            }
            if (added.Count > 0 && this.ExpandOnNodeAdd)
            {
                node.Expanded = true;
            }
            if (added.Count > 0 && this.AutoSelectNewNodes)
            {
                foreach (UltraTreeNode selected in this.tree.SelectedNodes.All)
                {
                    selected.Selected = false;
                }
                added[0].Selected = true;
            }
            else if (selectionLost && this.AdjustSelection)
            {
                (node.Nodes.Count > 0 ? node.Nodes[0] : node).Selected = true;
            }
        }

        private List<object> Sorted(List<object> items)
        {
            // Stable insertion sort by the comparison provider ("lhs comes before rhs").
            List<object> sorted = new List<object>();
            foreach (object item in items)
            {
                int index = sorted.Count;
                while (index > 0 && this.ComparisonProvider.Compare(item, sorted[index - 1]))
                {
                    index--;
                }
                sorted.Insert(index, item);
            }
            return sorted;
        }

        private void OnTreeAfterCheck(object sender, NodeEventArgs e)
        {
            if (this.CheckStateConsumer != null && !this.settingCheckState)
            {
                this.CheckStateConsumer.CheckState(e.TreeNode.Tag, e.TreeNode.CheckedState);
            }
        }

        private void OnTreeAfterLabelEdit(object sender, NodeEventArgs e)
        {
            if (this.LabelEditValidationProvider != null && !this.LabelEditValidationProvider.IsValid(e.TreeNode.Tag, e.TreeNode.Text))
            {
                this.UpdateNode(e.TreeNode, false, false);
                return;
            }
            if (this.CaptionConsumer != null)
            {
                this.CaptionConsumer.Caption(e.TreeNode.Tag, e.TreeNode.Text);
            }
        }

        private void OnTreeBeforeSelect(object sender, BeforeSelectEventArgs e)
        {
            if (this.SelectTypeProvider == null)
            {
                return;
            }

            foreach (UltraTreeNode node in e.NewSelections)
            {
                if (this.SelectTypeProvider.SelectType(node.Tag) == SelectType.None)
                {
                    e.Cancel = true;
                }
            }
        }

        private void OnTreeMouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
            {
                return;
            }
            UltraTreeNode node = this.tree.GetNodeFromPoint(e.Location);
            if (node == null)
            {
                return;
            }
            this.contextMenuPending = true;
            if (!node.Selected)
            {
                this.SelectSingleNode(node.Tag);
            }
            if (!this.DeferContextMenu || this.contextMenuPending)
            {
                this.ShowContextMenu();
            }
        }
    }
}

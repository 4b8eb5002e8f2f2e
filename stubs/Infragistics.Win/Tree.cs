// Stand-in for the Infragistics control suite (Infragistics.Win.UltraWinTree): UltraTree is built on a TreeView docked
// inside it. Each UltraTreeNode keeps its key, text, tag, child nodes, check state and visibility and owns the TreeNode
// that shows it; the tree raises the selection, activation, check and label-edit events its callers subscribe to.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinTree
{
    /// <summary>
    /// UltraTree and every UltraTreeNode pair up through the TreeNode's Tag, so view events resolve
    /// back to their node, and a syncing counter keeps the tree's own writes to the view from
    /// raising events again. A node pushes its check state, expansion and first left image into its
    /// TreeNode through Attached once it joins a collection that can reach a tree.
    /// </summary>
    public enum ParentAutoSizeMode { Default, None, ToParentHeight, ToParentWidth }
    public enum NodeStyle { Default, Standard, CheckBox, CheckBoxTriState, OptionButton }
    public enum SelectType { Default, None, Single, Extended, ExtendedAutoDrag, SingleAutoDrag }
    public enum ShowEditorButtons { Default, Always, ActiveAndMouseOver, Never }
    public enum TipStyleNode { Default, Show, Hide }
    public enum NodeConnectorStyle { Default, None, Dotted, Dashed, Solid, Inset, Raised }
    public enum HotTracking { Default, True, False }
    public enum UltraTreeAction { ClickNode, ToggleNodeSelection, ExpandNode, CollapseNode, EnterEditMode, ExitEditMode }

    /// <summary>
    /// Only LabelEdit, NodeStyle and SelectionType are ever read. The appearances, hot tracking,
    /// editor buttons, tip style, UseEditor and GlyphPadding are stored but have no effect on
    /// drawing. In Infragistics they change how nodes look and behave.
    /// </summary>
    public class Override
    {
        public DefaultableBoolean LabelEdit { get; set; }
        public NodeStyle NodeStyle { get; set; }
        public SelectType SelectionType { get; set; }
        public DefaultableBoolean HotTracking { get; set; }
        public ShowEditorButtons ShowEditorButtons { get; set; }
        public TipStyleNode TipStyleNode { get; set; }
        public DefaultableBoolean UseEditor { get; set; }
        public int GlyphPadding { get; set; }
        public Appearance ActiveNodeAppearance { get; set; } = new Appearance();
        public Appearance SelectedNodeAppearance { get; set; } = new Appearance();
        public Appearance LabelEditAppearance { get; set; } = new Appearance();
        public Appearance NodeAppearance { get; set; } = new Appearance();
    }

    public class UltraTree : UltraControlBase
    {
        private readonly TreeView view;
        private readonly TreeNodesCollection nodes;
        private Override treeOverride = new Override();
        private readonly SelectedNodesCollection selectedNodes = new SelectedNodesCollection();
        private readonly ImageList leftImages = new ImageList { ColorDepth = ColorDepth.Depth32Bit };
        private int syncing;

        public UltraTree()
        {
            view = new TreeView { BorderStyle = System.Windows.Forms.BorderStyle.None, HideSelection = false };
            Host(view);
            nodes = new TreeNodesCollection(this, null);
            view.BeforeSelect += OnViewBeforeSelect;
            view.AfterSelect += OnViewAfterSelect;
            view.AfterCheck += OnViewAfterCheck;
            view.AfterLabelEdit += OnViewAfterLabelEdit;
            view.BeforeLabelEdit += OnViewBeforeLabelEdit;
            view.AfterExpand += (s, e) => { if (syncing == 0 && e.Node?.Tag is UltraTreeNode n) n.ExpandedInternal = true; };
            view.AfterCollapse += (s, e) => { if (syncing == 0 && e.Node?.Tag is UltraTreeNode n) n.ExpandedInternal = false; };
            view.NodeMouseHover += OnViewNodeMouseHover;
            view.ShowNodeToolTips = true;
        }

        public event AfterNodeSelectEventHandler AfterSelect;
        public event BeforeNodeSelectEventHandler BeforeSelect;
        public event AfterNodeChangedEventHandler AfterActivate;
        public event AfterNodeChangedEventHandler AfterCheck;
        public event AfterNodeChangedEventHandler AfterLabelEdit;

        public TreeNodesCollection Nodes { get { return nodes; } }

        /// <summary>
        /// This property, and below it RightImagesSize, ExpansionIndicatorColor,
        /// ExpansionIndicatorSize and NodeConnectorStyle, are only stored and never reach the
        /// TreeView, while the Infragistics tree draws with them.
        /// </summary>
        public UIElementBorderStyle BorderStyle { get; set; }

        /// <summary>How a drop-down form holding the tree sizes itself to it.</summary>
        public ParentAutoSizeMode ParentFormAutoSizeMode { get; set; }

        /// <summary>The size that shows all expanded nodes (the tree view's node bounds).</summary>
        public System.Drawing.Size CalculateRequiredSize()
        {
            var size = new System.Drawing.Size(100, 20);
            nodes.ForEachNode(n => { var b = n.ViewNode.Bounds; size = new System.Drawing.Size(Math.Max(size.Width, b.Right), Math.Max(size.Height, b.Bottom)); });
            return size;
        }
        public UltraTreeNode TopNode { get { return view.TopNode?.Tag as UltraTreeNode; } }
        public Override Override
        {
            get { return treeOverride; }
            set { treeOverride = value ?? new Override(); UpdateCheckBoxes(); }
        }

        public SelectedNodesCollection SelectedNodes { get { return selectedNodes; } }
        public Size LeftImagesSize { get { return leftImages.ImageSize; } set { leftImages.ImageSize = value; } }
        public Size RightImagesSize { get; set; }
        public bool HideSelection { get { return view.HideSelection; } set { view.HideSelection = value; } }
        public bool FullRowSelect { get { return view.FullRowSelect; } set { view.FullRowSelect = value; } }
        public bool ShowLines { get { return view.ShowLines; } set { view.ShowLines = value; } }
        public bool ShowRootLines { get { return view.ShowRootLines; } set { view.ShowRootLines = value; } }
        public Color ExpansionIndicatorColor { get; set; }
        public Size ExpansionIndicatorSize { get; set; }
        public Color NodeConnectorColor { get { return view.LineColor; } set { view.LineColor = value; } }
        public NodeConnectorStyle NodeConnectorStyle { get; set; }
        public UltraWinScrollBar.ScrollBarLook ScrollBarLook { get; } = new UltraWinScrollBar.ScrollBarLook();

        internal TreeView View { get { return view; } }
        internal bool IsSyncing { get { return syncing > 0; } }

        public UltraTreeNode ActiveNode
        {
            get { return view.SelectedNode?.Tag as UltraTreeNode; }
            set
            {
                if (value == null) { view.SelectedNode = null; return; }
                if (value.ViewNode.TreeView == view) view.SelectedNode = value.ViewNode;
            }
        }

        public void ResetActiveNode() { view.SelectedNode = null; }

        public void BeginUpdate() { view.BeginUpdate(); }

        public void EndUpdate() { view.EndUpdate(); }

        public void ExpandAll() { nodes.ForEachNode(n => n.Expanded = true); }

        public void CollapseAll() { nodes.ForEachNode(n => n.Expanded = false); }

        public UltraTreeNode GetNodeFromPoint(Point point) { return view.GetNodeAt(point)?.Tag as UltraTreeNode; }

        public UltraTreeNode GetNodeFromPoint(int x, int y) { return GetNodeFromPoint(new Point(x, y)); }

        /// <summary>
        /// Shift and control are ignored here. ToggleNodeSelection falls to default and returns
        /// false without changing anything, unlike Infragistics, which toggles the active node's
        /// selection.
        /// </summary>
        public bool PerformAction(UltraTreeAction action, bool shift, bool control)
        {
            var node = ActiveNode;
            if (node == null) return false;
            switch (action)
            {
                case UltraTreeAction.ClickNode:
                    node.Selected = true;
                    return true;
                case UltraTreeAction.ExpandNode:
                    node.Expanded = true;
                    return true;
                case UltraTreeAction.CollapseNode:
                    node.Expanded = false;
                    return true;
                case UltraTreeAction.EnterEditMode:
                    node.BeginEdit();
                    return true;
                case UltraTreeAction.ExitEditMode:
                    node.EndEdit(false);
                    return true;
                default:
                    return false;
            }
        }

        internal int ImageIndexOf(Image image)
        {
            if (image == null) return -1;
            for (var i = 0; i < leftImages.Images.Count; i++)
            {
                if (leftImages.Images.Keys[i] == image.GetHashCode().ToString()) return i;
            }
            if (view.ImageList == null)
            {
                if (leftImages.ImageSize == new Size(16, 16) && image.Size != leftImages.ImageSize && image.Width <= 32 && image.Height <= 32) leftImages.ImageSize = image.Size;
                view.ImageList = leftImages;
            }
            leftImages.Images.Add(image.GetHashCode().ToString(), image);
            return leftImages.Images.Count - 1;
        }

        /// <summary>
        /// A single TreeView setting covers the whole tree. If the tree or any one node asks for
        /// CheckBox or CheckBoxTriState, every node shows a box. The box has only two states, so
        /// Indeterminate shows as unchecked, and OptionButton shows nothing. Infragistics styles
        /// each node separately and draws tri-state boxes and option buttons.
        /// </summary>
        internal void UpdateCheckBoxes()
        {
            var style = treeOverride.NodeStyle;
            var any = style == NodeStyle.CheckBox || style == NodeStyle.CheckBoxTriState;
            if (!any) nodes.ForEachNode(n => { if (n.Override.NodeStyle == NodeStyle.CheckBox || n.Override.NodeStyle == NodeStyle.CheckBoxTriState) any = true; });
            if (view.CheckBoxes != any) view.CheckBoxes = any;
        }

        internal void Select(UltraTreeNode node, bool selected)
        {
            if (selected)
            {
                // Extended selection only grows the list. The TreeView still highlights just one
                // node, while Infragistics highlights every selected node.
                var multi = treeOverride.SelectionType == SelectType.Extended || treeOverride.SelectionType == SelectType.ExtendedAutoDrag;
                if (!multi) selectedNodes.Reset(new[] { node });
                else if (!selectedNodes.Contains(node)) selectedNodes.Add(node);
                if (node.ViewNode.TreeView == view && view.SelectedNode != node.ViewNode)
                {
                    syncing++;
                    try { view.SelectedNode = node.ViewNode; } finally { syncing--; }
                }
            }
            else
            {
                selectedNodes.Remove(node);
            }
        }

        private void OnViewBeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            if (syncing > 0 || !(e.Node?.Tag is UltraTreeNode node)) return;
            var args = new BeforeSelectEventArgs(new SelectedNodesCollection(new[] { node }));
            BeforeSelect?.Invoke(this, args);
            e.Cancel = args.Cancel;
        }

        private void OnViewAfterSelect(object sender, TreeViewEventArgs e)
        {
            var node = e.Node?.Tag as UltraTreeNode;
            if (node == null) return;
            if (syncing == 0) selectedNodes.Reset(new[] { node });
            AfterActivate?.Invoke(this, new NodeEventArgs(node));
            AfterSelect?.Invoke(this, new SelectEventArgs(new SelectedNodesCollection(selectedNodes)));
        }

        private void OnViewAfterCheck(object sender, TreeViewEventArgs e)
        {
            if (syncing > 0 || !(e.Node?.Tag is UltraTreeNode node)) return;
            node.CheckedStateInternal = e.Node.Checked ? CheckState.Checked : CheckState.Unchecked;
            AfterCheck?.Invoke(this, new NodeEventArgs(node));
        }

        private void OnViewBeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            var node = e.Node?.Tag as UltraTreeNode;
            if (node != null && !node.LabelEditAllowed) e.CancelEdit = true;
        }

        private void OnViewAfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            var node = e.Node?.Tag as UltraTreeNode;
            if (node == null) return;
            node.IsEditingInternal = false;
            if (e.Label == null) return;
            node.Text = e.Label;
            AfterLabelEdit?.Invoke(this, new NodeEventArgs(node));
        }

        /// <summary>Shows the tool tip the creation filter's tool tip item gives for the node under the mouse.</summary>
        private void OnViewNodeMouseHover(object sender, TreeNodeMouseHoverEventArgs e)
        {
            var node = e.Node?.Tag as UltraTreeNode;
            if (node == null || CreationFilter == null) return;
            var element = new TreeNodeUIElement(node, e.Node.Bounds, this);
            CreationFilter.AfterCreateChildElements(element);
            var item = element.ToolTipItem;
            if (item == null && node.LeftImages.Count > 0)
            {
                var image = new ImageUIElement(element, node.LeftImages[0]);
                CreationFilter.AfterCreateChildElements(image);
                item = image.ToolTipItem;
            }
            if (item == null) return;
            var point = view.PointToClient(Cursor.Position);
            var info = item.GetToolTipInfo(point, element, null, new ToolTipInfo(point));
            e.Node.ToolTipText = info?.ToolTipText ?? string.Empty;
        }
    }

    public class UltraTreeNode : IElementContextOwner
    {
        private readonly TreeNode viewNode;
        private readonly Override nodeOverride = new Override();
        private bool visible = true;
        private bool enabled = true;
        private bool expanded;
        private CheckState checkedState;

        public UltraTreeNode() : this(null, null) { }

        public UltraTreeNode(string key) : this(key, key) { }

        public UltraTreeNode(string key, string text)
        {
            viewNode = new TreeNode(text ?? string.Empty) { Tag = this };
            Key = key;
            Nodes = new TreeNodesCollection(null, this);
            LeftImages = new NodeImagesCollection(this);
            // This collection has no owning node, so images added to it are kept but never drawn,
            // whereas Infragistics shows right images after the node's text.
            RightImages = new NodeImagesCollection(null);
        }

        public string Key { get; set; }
        public object Tag { get; set; }
        public TreeNodesCollection Nodes { get; }
        public NodeImagesCollection LeftImages { get; }
        public NodeImagesCollection RightImages { get; }
        public Override Override { get { return nodeOverride; } }
        public UltraTreeNode Parent { get; internal set; }
        internal TreeNodesCollection ParentCollection { get; set; }
        internal TreeNode ViewNode { get { return viewNode; } }

        /// <summary>The tree the node is in, through its parents.</summary>
        public UltraTree Control
        {
            get
            {
                var node = this;
                while (node.Parent != null) node = node.Parent;
                return node.ParentCollection?.Tree;
            }
        }

        public string Text
        {
            get { return viewNode.Text; }
            set { viewNode.Text = value ?? string.Empty; }
        }

        public int Index { get { return ParentCollection == null ? -1 : ParentCollection.IndexOf(this); } }

        /// <summary>The texts of the node and its parents, joined by a backslash.</summary>
        public string FullPath { get { return Parent == null ? Text : Parent.FullPath + "\\" + Text; } }

        public bool Visible
        {
            get { return visible; }
            set
            {
                if (visible == value) return;
                visible = value;
                ParentCollection?.UpdateVisibility(this);
            }
        }

        public bool Enabled
        {
            get { return enabled; }
            set
            {
                enabled = value;
                viewNode.ForeColor = value ? Color.Empty : SystemColors.GrayText;
            }
        }

        public bool Expanded
        {
            get { return expanded; }
            set
            {
                expanded = value;
                if (value) viewNode.Expand(); else viewNode.Collapse(true);
            }
        }

        internal bool ExpandedInternal { set { expanded = value; } }

        public bool Selected
        {
            get { var tree = Control; return tree != null && tree.SelectedNodes.Contains(this); }
            set { Control?.Select(this, value); }
        }

        public void ResetSelected() { Selected = false; }

        public CheckState CheckedState
        {
            get { return checkedState; }
            set
            {
                checkedState = value;
                if (viewNode.Checked != (value == CheckState.Checked)) viewNode.Checked = value == CheckState.Checked;
            }
        }

        internal CheckState CheckedStateInternal { set { checkedState = value; } }

        internal bool LabelEditAllowed
        {
            get
            {
                var own = nodeOverride.LabelEdit;
                if (own != DefaultableBoolean.Default) return own == DefaultableBoolean.True;
                return Control?.Override.LabelEdit == DefaultableBoolean.True;
            }
        }

        public bool IsEditing { get; private set; }

        internal bool IsEditingInternal { set { IsEditing = value; } }

        public void BeginEdit()
        {
            var tree = Control;
            if (tree == null || viewNode.TreeView == null || !LabelEditAllowed) return;
            tree.View.LabelEdit = true;
            IsEditing = true;
            viewNode.BeginEdit();
        }

        public void EndEdit(bool cancel)
        {
            if (!IsEditing) return;
            viewNode.EndEdit(cancel);
            IsEditing = false;
        }

        public UltraTreeNode NextVisibleNode { get { return viewNode.NextVisibleNode?.Tag as UltraTreeNode; } }

        public UltraTreeNode PrevVisibleNode { get { return viewNode.PrevVisibleNode?.Tag as UltraTreeNode; } }

        public void Remove() { ParentCollection?.Remove(this); }

        internal void ApplyLeftImage()
        {
            var tree = Control;
            if (tree == null || LeftImages.Count == 0) return;
            var index = tree.ImageIndexOf(LeftImages[0] as Image);
            viewNode.ImageIndex = index;
            viewNode.SelectedImageIndex = index;
        }

        /// <summary>Brings the shown TreeNode up to date once the node is in a tree.</summary>
        internal void Attached()
        {
            ApplyLeftImage();
            if (checkedState == CheckState.Checked) viewNode.Checked = true;
            if (expanded) viewNode.Expand();
            foreach (UltraTreeNode child in Nodes) child.Attached();
            Control?.UpdateCheckBoxes();
        }

        object IElementContextOwner.GetContext(Type type) { return null; }

        public override string ToString() { return Text; }
    }

    public class TreeNodesCollection : IEnumerable<UltraTreeNode>
    {
        private readonly List<UltraTreeNode> nodes = new List<UltraTreeNode>();
        private readonly UltraTree tree;
        private readonly UltraTreeNode parentNode;

        internal TreeNodesCollection(UltraTree tree, UltraTreeNode parentNode)
        {
            this.tree = tree;
            this.parentNode = parentNode;
        }

        internal UltraTree Tree { get { return tree ?? parentNode?.Control; } }

        public UltraTreeNode ParentNode { get { return parentNode; } }

        public int Count { get { return nodes.Count; } }
        public UltraTreeNode this[int index] { get { return nodes[index]; } }
        public UltraTreeNode this[string key] { get { return nodes.FirstOrDefault(n => n.Key == key); } }

        private TreeNodeCollection ViewNodes { get { return tree != null ? tree.View.Nodes : parentNode.ViewNode.Nodes; } }

        public UltraTreeNode Add() { return Add(new UltraTreeNode()); }

        public UltraTreeNode Add(string key) { return Add(new UltraTreeNode(key)); }

        public UltraTreeNode Add(string key, string text) { return Add(new UltraTreeNode(key, text)); }

        public UltraTreeNode Add(UltraTreeNode node)
        {
            Insert(nodes.Count, node);
            return node;
        }

        public void AddRange(UltraTreeNode[] newNodes)
        {
            foreach (var node in newNodes) Add(node);
        }

        public void Insert(int index, UltraTreeNode node)
        {
            node.ParentCollection?.Remove(node);
            node.Parent = parentNode;
            node.ParentCollection = this;
            nodes.Insert(index, node);
            if (node.Visible) ViewNodes.Insert(ViewIndexOf(node), node.ViewNode);
            if (Tree != null) node.Attached();
        }

        public void Remove(UltraTreeNode node)
        {
            if (!nodes.Remove(node)) return;
            Tree?.SelectedNodes.Remove(node);
            node.ViewNode.Remove();
            node.Parent = null;
            node.ParentCollection = null;
        }

        public void RemoveAt(int index) { Remove(nodes[index]); }

        public void Clear()
        {
            foreach (var node in nodes.ToList()) Remove(node);
        }

        public bool Exists(string key) { return nodes.Any(n => n.Key == key); }

        public bool Contains(UltraTreeNode node) { return nodes.Contains(node); }

        public int IndexOf(UltraTreeNode node) { return nodes.IndexOf(node); }

        public UltraTreeNode[] All { get { return nodes.ToArray(); } }

        /// <summary>Removes every node.</summary>
        public void Dispose() { Clear(); }

        internal void UpdateVisibility(UltraTreeNode node)
        {
            if (node.Visible)
            {
                if (node.ViewNode.Parent == null && node.ViewNode.TreeView == null) ViewNodes.Insert(ViewIndexOf(node), node.ViewNode);
            }
            else
            {
                node.ViewNode.Remove();
            }
        }

        private int ViewIndexOf(UltraTreeNode node)
        {
            var index = 0;
            foreach (var n in nodes)
            {
                if (n == node) break;
                if (n.Visible) index++;
            }
            return index;
        }

        internal void ForEachNode(Action<UltraTreeNode> action)
        {
            foreach (var node in nodes.ToList())
            {
                action(node);
                node.Nodes.ForEachNode(action);
            }
        }

        public IEnumerator<UltraTreeNode> GetEnumerator() { return nodes.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>The images shown left (or right) of a node's text; the first left image becomes the TreeNode's image.</summary>
    public class NodeImagesCollection : IEnumerable
    {
        private readonly List<object> images = new List<object>();
        private readonly UltraTreeNode node;

        internal NodeImagesCollection(UltraTreeNode node) { this.node = node; }

        public int Count { get { return images.Count; } }
        public object this[int index] { get { return images[index]; } }

        public int Add(object image)
        {
            images.Add(image);
            node?.ApplyLeftImage();
            return images.Count - 1;
        }

        public void Clear()
        {
            images.Clear();
            if (node != null)
            {
                node.ViewNode.ImageIndex = -1;
                node.ViewNode.SelectedImageIndex = -1;
            }
        }

        public IEnumerator GetEnumerator() { return images.GetEnumerator(); }
    }

    public class SelectedNodesCollection : IEnumerable<UltraTreeNode>
    {
        private readonly List<UltraTreeNode> nodes = new List<UltraTreeNode>();

        public SelectedNodesCollection() { }

        internal SelectedNodesCollection(IEnumerable<UltraTreeNode> initial) { nodes.AddRange(initial); }

        public int Count { get { return nodes.Count; } }
        public UltraTreeNode this[int index] { get { return nodes[index]; } }
        public bool Contains(UltraTreeNode node) { return nodes.Contains(node); }
        public UltraTreeNode[] All { get { return nodes.ToArray(); } }

        internal void Add(UltraTreeNode node) { nodes.Add(node); }

        public void Clear() { nodes.Clear(); }

        internal void Remove(UltraTreeNode node) { nodes.Remove(node); }

        internal void Reset(IEnumerable<UltraTreeNode> newNodes)
        {
            var list = newNodes.ToList();
            nodes.Clear();
            nodes.AddRange(list);
        }

        public IEnumerator<UltraTreeNode> GetEnumerator() { return nodes.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class SelectEventArgs : EventArgs
    {
        public SelectEventArgs(SelectedNodesCollection newSelections) { NewSelections = newSelections; }
        public SelectedNodesCollection NewSelections { get; }
    }

    public class BeforeSelectEventArgs : CancelEventArgs
    {
        public BeforeSelectEventArgs(SelectedNodesCollection newSelections) { NewSelections = newSelections; }
        public SelectedNodesCollection NewSelections { get; }
    }

    public class NodeEventArgs : EventArgs
    {
        public NodeEventArgs(UltraTreeNode node) { TreeNode = node; }
        public UltraTreeNode TreeNode { get; }
    }

    public delegate void AfterNodeSelectEventHandler(object sender, SelectEventArgs e);
    public delegate void BeforeNodeSelectEventHandler(object sender, BeforeSelectEventArgs e);
    public delegate void AfterNodeChangedEventHandler(object sender, NodeEventArgs e);

    /// <summary>The element of a node, as a creation filter sees it.</summary>
    public class TreeNodeUIElement : UIElement
    {
        internal TreeNodeUIElement(UltraTreeNode node, Rectangle rect, Control control) : base(null, node, rect, control) { }

        public UltraTreeNode Node { get { return (UltraTreeNode)Context; } }
    }

    public class ExpansionIndicatorUIElement : UIElement
    {
        internal ExpansionIndicatorUIElement(UIElement parent, Rectangle rect) : base(parent, null, rect, parent?.Control) { }
    }
}

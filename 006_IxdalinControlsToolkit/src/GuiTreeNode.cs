using Infragistics.Win.UltraWinTree;

namespace Ixdalin.Controls.Toolkit
{
	/// <summary>
	/// A node of a <see cref="GuiTree"/>: a view of one node of the tree control. Two views of the same node are equal.
	/// </summary>
	public class GuiTreeNode
	{
		private readonly GuiTree tree;
		private readonly UltraTreeNode node;

		internal GuiTreeNode(GuiTree tree, UltraTreeNode node)
		{
			this.tree = tree;
			this.node = node;
		}

		/// <summary>
		/// The node of the tree control.
		/// </summary>
		public object RealNode
		{
			get { return node; }
		}

		public GuiTree Tree
		{
			get { return tree; }
		}

		public object Tag
		{
			get { return node.Tag; }
			set { node.Tag = value; }
		}

		/// <summary>
		/// The captions from the root down to this node, joined by backslashes.
		/// </summary>
		public string Path
		{
			get { return node.FullPath; }
		}

		public bool Expanded
		{
			get { return node.Expanded; }
			set { node.Expanded = value; }
		}

		public bool Selected
		{
			get { return node.Selected; }
			set { node.Selected = value; }
		}

		public ReadOnlyGuiTreeNodeList Nodes
		{
			get { return new GuiTreeNodeList(tree, node.Nodes); }
		}

		public override bool Equals(object obj)
		{
			GuiTreeNode other = obj as GuiTreeNode;
			return other != null && ReferenceEquals(other.node, node);
		}

		public override int GetHashCode()
		{
			return node.GetHashCode();
		}
	}
}

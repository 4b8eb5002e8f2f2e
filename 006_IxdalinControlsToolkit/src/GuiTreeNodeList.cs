using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Infragistics.Win.UltraWinTree;

namespace Ixdalin.Controls.Toolkit
{
	/// <summary>
	/// The nodes of a <see cref="GuiTree"/> as the tree control holds them now (its root nodes, a node's children or
	/// its selected nodes).
	/// </summary>
	public class GuiTreeNodeList : ReadOnlyGuiTreeNodeList
	{
		private readonly GuiTree tree;
		private readonly IEnumerable<UltraTreeNode> nodes;

		internal GuiTreeNodeList(GuiTree tree, IEnumerable<UltraTreeNode> nodes)
		{
			this.tree = tree;
			this.nodes = nodes;
		}

		public int Count
		{
			get { return nodes.Count(); }
		}

		public GuiTreeNode this[int i]
		{
			get { return new GuiTreeNode(tree, nodes.ElementAt(i)); }
		}

		public int IndexOf(GuiTreeNode node)
		{
			int index = 0;
			foreach (UltraTreeNode n in nodes)
			{
				if (ReferenceEquals(n, node.RealNode))
				{
					return index;
				}
				index++;
			}
			return -1;
		}

		public GuiTree Tree
		{
			get { return tree; }
		}

		public bool Empty
		{
			get { return !nodes.Any(); }
		}

		public bool Contains(GuiTreeNode node)
		{
			return IndexOf(node) >= 0;
		}

		public ReadOnlyGuiTreeNodeList Clone()
		{
			return new GuiTreeNodeArrayList(nodes.Select(n => new GuiTreeNode(tree, n)).ToList());
		}

		public IEnumerator GetEnumerator()
		{
			return nodes.Select(n => new GuiTreeNode(tree, n)).ToList().GetEnumerator();
		}
	}

	/// <summary>
	/// The selected nodes of a <see cref="GuiTree"/>; clearing the list deselects them in the tree.
	/// </summary>
	public class SelectedGuiTreeNodeList : GuiTreeNodeList
	{
		private readonly SelectedNodesCollection selectedNodes;

		internal SelectedGuiTreeNodeList(GuiTree tree, SelectedNodesCollection selectedNodes) : base(tree, selectedNodes)
		{
			this.selectedNodes = selectedNodes;
		}

		public void Clear()
		{
			foreach (UltraTreeNode node in selectedNodes.All)
			{
				node.Selected = false;
			}
		}
	}
}

using System;
using Infragistics.Win.UltraWinTree;

namespace Ixdalin.Controls.Toolkit
{
	/// <summary>
	/// Raised after the selection of a <see cref="GuiTree"/> changed.
	/// </summary>
	public delegate void AfterGuiTreeNodeSelectEventHandler(GuiTree sender, AfterGuiTreeNodeSelectEventArgs e);

	public class AfterGuiTreeNodeSelectEventArgs : EventArgs
	{
		public AfterGuiTreeNodeSelectEventArgs(ReadOnlyGuiTreeNodeList newSelections)
		{
			NewSelections = newSelections;
		}

		/// <summary>
		/// The nodes selected now; empty when the selection was cleared.
		/// </summary>
		public ReadOnlyGuiTreeNodeList NewSelections { get; }
	}

	/// <summary>
	/// A tree control seen through its nodes' tags, selection and expansion, so that tree controllers need not know
	/// the control.
	/// </summary>
	public class GuiTree
	{
		private readonly UltraTree tree;
		private AfterGuiTreeNodeSelectEventHandler afterSelect;

		public GuiTree(UltraTree tree)
		{
			this.tree = tree;
		}

		/// <summary>
		/// The tree control.
		/// </summary>
		public object RealTree
		{
			get { return tree; }
		}

		/// <summary>
		/// The root nodes.
		/// </summary>
		public ReadOnlyGuiTreeNodeList Nodes
		{
			get { return new GuiTreeNodeList(this, tree.Nodes); }
		}

		/// <summary>
		/// The first root node, which the tree shows at its top; null for an empty tree.
		/// </summary>
		public GuiTreeNode TopNode
		{
			get { return tree.Nodes.Count == 0 ? null : new GuiTreeNode(this, tree.Nodes[0]); }
		}

		public SelectedGuiTreeNodeList SelectedNodes
		{
			get { return new SelectedGuiTreeNodeList(this, tree.SelectedNodes); }
		}

		public event AfterGuiTreeNodeSelectEventHandler AfterSelect
		{
			add
			{
				// The tree control's event is followed only while someone listens.
				if (afterSelect == null)
				{
					tree.AfterSelect += OnTreeAfterSelect;
				}
				afterSelect += value;
			}
			remove
			{
				afterSelect -= value;
				if (afterSelect == null)
				{
					tree.AfterSelect -= OnTreeAfterSelect;
				}
			}
		}

		private void OnTreeAfterSelect(object sender, SelectEventArgs e)
		{
			afterSelect?.Invoke(this, new AfterGuiTreeNodeSelectEventArgs(new GuiTreeNodeList(this, e.NewSelections.All)));
		}
	}
}

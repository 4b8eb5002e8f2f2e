using System.Collections;

namespace Ixdalin.Controls.Toolkit
{
	/// <summary>
	/// A list of tree nodes that its users can read but not change.
	/// </summary>
	public interface ReadOnlyGuiTreeNodeList : IEnumerable
	{
		int Count { get; }

		GuiTreeNode this[int i] { get; }

		int IndexOf(GuiTreeNode node);

		/// <summary>
		/// The tree the nodes of this list belong to; null for a list attached to no tree.
		/// </summary>
		GuiTree Tree { get; }

		bool Empty { get; }

		bool Contains(GuiTreeNode node);

		/// <summary>
		/// A copy holding the same nodes in the same order, which does not follow later changes.
		/// </summary>
		ReadOnlyGuiTreeNodeList Clone();
	}
}

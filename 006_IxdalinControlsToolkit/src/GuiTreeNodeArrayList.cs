/*
 * Keeps a typed list of GuiTreeNode objects in CollectionBase's inner list, and offers it through
 * the ReadOnlyGuiTreeNodeList interface.
 */
using System;
using System.Collections;

namespace Ixdalin.Controls.Toolkit
{
	/// <summary>
	/// Summary description for GuiTreeNodeArrayList.
	/// </summary>
	public class GuiTreeNodeArrayList : System.Collections.CollectionBase, ReadOnlyGuiTreeNodeList
	{
		public GuiTreeNodeArrayList()
		{
		}

		internal GuiTreeNodeArrayList(ICollection col)
		{
			// Copies references to the given elements, so both collections share the same node
			// objects.
			this.InnerList.AddRange(col);
		}

		public int Add(GuiTreeNode node)
		{
			return this.InnerList.Add(node);
		}

		public GuiTreeNode this[int i]
		{
			get
			{
				return (GuiTreeNode)this.InnerList[i];
			}
		}

		public int IndexOf(GuiTreeNode node)
		{
			return this.InnerList.IndexOf(node);
		}

		public GuiTree Tree
		{
			get
			{
				return null;
			}
		}

		public bool Empty
		{
			get
			{
				return (this.Count == 0);
			}
		}

		public bool Contains(GuiTreeNode node)
		{
			return this.InnerList.Contains(node);
		}

		public ReadOnlyGuiTreeNodeList Clone()
		{
			// Passes this list to the internal constructor, so the copy is shallow and later adds
			// to either list do not affect the other.
			return new GuiTreeNodeArrayList(this);
		}
	}
}

using System.Drawing;
using Infragistics.Win.UltraWinTree;

namespace Ixdalin.Controls.Toolkit.DragDrop
{
    /// <summary>
    /// Provides a drag n'drop helper for an <see cref="UltraTree"/>.
    /// </summary>
    public class UltraTreeDragDropHelper : DragDropHelper<UltraTree, UltraTreeNode> 
    {
        public UltraTreeDragDropHelper(UltraTree control) : base(control)
        {
        }

        protected override UltraTreeNode GetSelectedItem(Point point)
        {
            // This gives null when no node lies under the point.
            return Control.GetNodeFromPoint(point);
        }
    }
}

using System.Windows.Forms;
using Infragistics.Win.UltraWinTree;

namespace Ixdalin.Controls.Toolkit.DragAndDrop
{
    /// <summary>
    /// Tells what dropping the dragged data on an item (its tag) would do.
    /// </summary>
    public interface DragOverProvider
    {
        DragDropEffects DragOver(object target, IDataObject data);
    }

    /// <summary>
    /// Drops the dragged data on an item (its tag).
    /// </summary>
    public interface DragDropProvider
    {
        void DragDrop(object target, IDataObject data, DragDropEffects effect);
    }
}

namespace Ixdalin.Controls.Toolkit.DragAndDrop.UltraTree
{
    /// <summary>
    /// Asks its <see cref="DragOverProvider"/> what a drop on the node under the mouse would do.
    /// </summary>
    public class UltraTreeDragOverController
    {
        public UltraTreeDragOverController(Infragistics.Win.UltraWinTree.UltraTree tree)
        {
            tree.DragOver += (sender, e) =>
            {
                UltraTreeNode node = tree.GetNodeFromPoint(tree.PointToClient(new System.Drawing.Point(e.X, e.Y)));
                e.Effect = this.DragOverProvider != null && node != null ? this.DragOverProvider.DragOver(node.Tag, e.Data) : DragDropEffects.None;
            };
        }

        public DragOverProvider DragOverProvider { get; set; }
    }

    /// <summary>
    /// Hands a drop on a node to its <see cref="DragDropProvider"/>.
    /// </summary>
    public class UltraTreeDragDropController
    {
        public UltraTreeDragDropController(Infragistics.Win.UltraWinTree.UltraTree tree)
        {
            tree.DragDrop += (sender, e) =>
            {
                UltraTreeNode node = tree.GetNodeFromPoint(tree.PointToClient(new System.Drawing.Point(e.X, e.Y)));
                if (this.DragDropProvider != null && node != null)
                {
                    this.DragDropProvider.DragDrop(node.Tag, e.Data, e.Effect);
                }
            };
        }

        public DragDropProvider DragDropProvider { get; set; }
    }
}

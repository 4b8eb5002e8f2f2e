/*
 * Maps a client point to the grid row under it, which the generic helper uses as the dragged item
 * on mouse move and as the target on drag over and drop.
 */
using System.Drawing;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

namespace Ixdalin.Controls.Toolkit.DragDrop
{
    /// <summary>
    /// Provides a drag n'drop helper for an <see cref="UltraGrid"/>.
    /// </summary>
    public class UltraGridDragDropHelper : DragDropHelper<UltraGrid, UltraGridRow> 
    {
        public UltraGridDragDropHelper(UltraGrid control) : base(control)
        {
        }

        protected override UltraGridRow GetSelectedItem(Point point)
        {
            UIElement uiElement = Control.DisplayLayout.UIElement.ElementFromPoint(point);

            if (uiElement == null)
                return null;

            // Null when the element's selectable item is not a row; the base helper then starts no
            // drag.
            return uiElement.SelectableItem as UltraGridRow;
        }
    }
}

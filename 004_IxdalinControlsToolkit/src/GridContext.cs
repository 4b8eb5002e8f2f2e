using Infragistics.Win.UltraWinGrid;

namespace Ixdalin.Controls.Toolkit
{
    /// <summary>
    /// What a context menu was opened on: the grid, and the row, cell and column under the mouse (each null when the
    /// mouse was not over one).
    /// </summary>
    public class GridContext
    {
        public GridContext(UltraGrid grid, UltraGridRow row, UltraGridCell cell, UltraGridColumn column)
        {
            Grid = grid;
            Row = row;
            Cell = cell;
            Column = column;
        }

        public UltraGrid Grid { get; }

        public UltraGridRow Row { get; }

        public UltraGridCell Cell { get; }

        public UltraGridColumn Column { get; }
    }
}

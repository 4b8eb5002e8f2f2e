using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

namespace Ixdalin.Controls.Toolkit
{
    /// <summary>
    /// The look of the toolkit's list grids: a click selects one whole row, cells are not edited in place.
    /// </summary>
    public static class AppearanceHelper
    {
        public static void InitAppearance(UltraGrid grid)
        {
            grid.DisplayLayout.Override.CellClickAction = CellClickAction.RowSelect;
            grid.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            grid.DisplayLayout.Override.AllowUpdate = DefaultableBoolean.False;
        }
    }
}

/*
 * Sorts grid cells by their values. A null value, or an argument that is not a cell, sorts before
 * any present value, and the wrapped comparer runs only when both values exist.
 */
using System.Collections;
using Infragistics.Win.UltraWinGrid;

namespace Ixdalin.Vms.Config.Reporting.Comparers
{
    public class UltraGridCellComparer : IComparer
    {
        private readonly IComparer comparer;
        public UltraGridCellComparer(IComparer comparer)
        {
            this.comparer = comparer;
        }

        public int Compare(object x, object y)
        {
            UltraGridCell xCell = x as UltraGridCell;
            UltraGridCell yCell = y as UltraGridCell;

            object xValue = xCell?.Value;
            object yValue = yCell?.Value;

            if (xValue == null)
            {
                return yValue != null ? -1 : 0;
            }

            return yValue == null ? 1 : comparer.Compare(xValue, yValue);
        }
    }
}

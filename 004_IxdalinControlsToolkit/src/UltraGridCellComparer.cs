using System.Collections;
using System.Collections.Generic;
using Infragistics.Win.UltraWinGrid;

namespace Ixdalin.Controls.Toolkit
{
    /// <summary>
    /// A grid column's sort comparer that compares the cells' values of type T with the given comparer; cells without
    /// a value sort first.
    /// </summary>
    public class UltraGridCellComparer<T> : IComparer
    {
        private readonly IComparer<T> comparer;

        public UltraGridCellComparer(IComparer<T> comparer)
        {
            this.comparer = comparer;
        }

        public int Compare(object x, object y)
        {
            object xValue = (x as UltraGridCell)?.Value;
            object yValue = (y as UltraGridCell)?.Value;
            if (!(xValue is T))
            {
                return yValue is T ? -1 : 0;
            }

            return yValue is T ? comparer.Compare((T)xValue, (T)yValue) : 1;
        }
    }
}

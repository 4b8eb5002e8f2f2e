/*
 * Sorts values as numbers when both render as 32-bit integers and as ordinal strings otherwise,
 * with null treated as an empty string. Instance creates a shared comparer the first time it is
 * read.
 */
using System.Collections;

namespace Ixdalin.Vms.Config.Reporting.Comparers
{
    /// <summary>
    /// Custom comparer for numeric strings.
    /// </summary>
    public sealed class NumericStringComparer : IComparer
    {
        private static IComparer instance;

        public static IComparer Instance
        {
            get
            {
                return instance ?? (instance = new NumericStringComparer());
            }
        }

        public int Compare(object x, object y)
        {
            string xString = x == null ? string.Empty : x.ToString();
            string yString = y == null ? string.Empty : y.ToString();

            // For example, "10" against "9" compares as integers and gives a positive result, but
            // "10" against "9a" falls back to ordinal comparison and gives a negative result
            // because '1' precedes '9'.
            if (int.TryParse(xString, out int xResult) &&
                int.TryParse(yString, out int yResult))
            {
                return xResult.CompareTo(yResult);
            }

            return string.Compare(xString, yString, System.StringComparison.Ordinal);
        }
    }
}

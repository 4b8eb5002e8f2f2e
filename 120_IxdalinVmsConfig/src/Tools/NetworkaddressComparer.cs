/*
 * Sorts network-address strings part by part: each is split on dots, and each pair of parts is
 * compared as numbers when both parse as integers, otherwise as culture-sensitive text. The object
 * overload turns grid cells into their displayed text before delegating to the string overload.
 */
using System;
using System.Collections;
using Infragistics.Win.UltraWinGrid;
using System.Collections.Generic;
namespace Ixdalin.Vms.Config.Tools
{
    /// <summary>
    /// Implements comparer based on IPAddress type.
    /// </summary>
    public class NetworkaddressComparer : IComparer<string>, IComparer
    {
        public int Compare(string x, string y)
        {
            // Null and empty sort before any non-empty address, and two of them compare equal.
            if (string.IsNullOrEmpty(x) && string.IsNullOrEmpty(y))
            {
                return 0;
            }
            if (string.IsNullOrEmpty(x))
            {
                return -1;
            }
            if (string.IsNullOrEmpty(y))
            {
                return 1;
            }

            var partsX = x.Split(Separator);
            var partsY = y.Split(Separator);
            // Comparing "10.2.3" with "10.10.1", the parts 2 and 10 give -1, whereas a plain text
            // comparison would put "10.10.1" first.
            for (int i = 0; i < partsX.Length; i++)
            {
                // If every shared part matched and x has more parts, x sorts after y: "1.2.3"
                // against "1.2" gives 1.
                if (i >= partsY.Length)
                {
                    return 1;
                }

                int intx, inty;
                if (int.TryParse(partsX[i], out intx) && int.TryParse(partsY[i], out inty))
                {
                    if (intx < inty)
                    {
                        return -1;
                    }

                    if (intx > inty)
                    {
                        return 1;
                    }
                }
                else
                {
                    int res = string.Compare(partsX[i], partsY[i]);
                    if (res != 0)
                    {
                        return res;
                    }
                }
            }

            // A shorter x whose parts all match sorts first, which mirrors the check inside the
            // loop.
            if (partsX.Length < partsY.Length)
            {
                return -1;
            }
            return 0;
        }

        public int Compare(object x, object y)
        {
            if (x == null && y == null)
            {
                return 0;
            }
            if (x == null)
            {
                return -1;
            }
            if (y == null)
            {
                return 1;
            }

            var str1 = x is UltraGridCell ? (x as UltraGridCell).Text : x.ToString();
            var str2 = y is UltraGridCell ? (y as UltraGridCell).Text : y.ToString();
            return Compare(str1, str2);
        }

        private static readonly char[] Separator = new char[] { '.' };
    }
}

/*
 * Orders objects by the Criteria of their OrderBy interface, with an optional cache of Criteria
 * values. A sort is expected to call StartCaching, run its comparisons, then call CleanupCache.
 * Between those calls each object's Criteria is read at most once, and later comparisons reuse
 * that first value even if Criteria changes.
 */
namespace ObjectRepository.Packages.Core
{
    using ObjectRepository.Packages;
    using ObjectRepository.Packages.Core;
    using ObjectRepository.TypeSystem;
    using System;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Helper class for comparing IDataObjects according to their OrderBy property.
    /// </summary>
    public class OrderByComparer : ICacheableComparer
    {
        private bool doCaching = false;
        private readonly Dictionary<OrderBy, int> cache = new Dictionary<OrderBy, int>();

        /// <summary>
        /// Compare function for IComparer interface.
        /// </summary>
        int IComparer.Compare(Object x, Object y)
        {
            OrderBy first = x as OrderBy;
            OrderBy second = y as OrderBy;
            // Anything that is not an OrderBy, including null, sorts before every OrderBy object
            // and counts as equal to any other non-OrderBy.
            if (first == null)
            {
                if (second == null)
                    return 0;
                return -1;
            }
            if (second == null)
                return 1;
            int xCriteria = GetCriteria(first);
            int yCriteria = GetCriteria(second);
            if (xCriteria > yCriteria)
                return +1;
            if (xCriteria < yCriteria)
                return -1;
            return 0;
        }

        public void StartCaching()
        {
            doCaching = true;
            cache.Clear();
        }

        public void CleanupCache()
        {
            doCaching = false;
            cache.Clear();
        }

        private int GetCriteria(OrderBy x)
        {
            if (!doCaching) {
                return x.Criteria;
            }

            int result;
            // The cache keys are the OrderBy objects themselves, so matching follows their own
            // Equals and GetHashCode.
            if (!cache.TryGetValue(x, out result)) {
                result = x.Criteria;
                cache.Add(x, result);
            }
            return result;
        }
    }


}

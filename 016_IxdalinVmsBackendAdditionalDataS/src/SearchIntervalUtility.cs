/*
 * Merges time intervals into non-overlapping ones, treating a missing start or end as open on that
 * side. OptimizeTimeIntervals sorts the list with TimeIntervalComparer, then walks it once: it
 * widens a running interval through Union while IntersectsWith reports overlap, and emits that
 * interval at each gap.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixdalin.Vms.Backend.AdditionalData.SearchAdapter
{
    internal static class SearchIntervalUtility
    {
        public static List<TimeInterval> OptimizeTimeIntervals(List<TimeInterval> timeIntervals)
        {
            // A null list or a single entry returns the same list instance, not a new one.
            if (timeIntervals == null || timeIntervals.Count <= 1)
            {
                return timeIntervals;
            }

            // Sorts the caller's list in place, so after this each interval only needs checking
            // against the running merged one.
            timeIntervals.Sort(new TimeIntervalComparer());
            List<TimeInterval> result = new List<TimeInterval>();
            TimeInterval temp = timeIntervals[0];

            for (int i = 1; i <= (timeIntervals.Count - 1); i++)
            {
                // Example: 1:00–2:00 and 2:00–3:00 merge into 1:00–3:00, since touching counts as
                // overlap; a later 4:00–5:00 then starts a new run.
                if (IntersectsWith(temp, timeIntervals[i]))
                {
                    temp = Union(temp, timeIntervals[i]);
                }
                else
                {
                    result.Add(temp);
                    temp = timeIntervals[i];
                }

                // The last run is added here, because the loop otherwise adds a run only when a
                // gap closes it.
                if (i == timeIntervals.Count - 1)
                {
                    result.Add(temp);
                }
            }
            return result;
        }

        private static bool IntersectsWith(TimeInterval x, TimeInterval y)
        {
            if (!x.StartTimeUtc.HasValue && !x.EndTimeUtc.HasValue)
            {
                return true;
            }

            // When both bounds are known, overlap means y starts no later than x ends.
            if (x.EndTimeUtc.HasValue && y.StartTimeUtc.HasValue)
            {
                return y.StartTimeUtc.Value <= x.EndTimeUtc.Value;
            }

            // An open end on x or an open start on y counts as overlap.
            if (!x.EndTimeUtc.HasValue || !y.StartTimeUtc.HasValue)
            {
                return true;
            }

            return false;
        }

        private static TimeInterval Union(TimeInterval x, TimeInterval y)
        {
            return new TimeInterval { StartTimeUtc = Min(x.StartTimeUtc, y.StartTimeUtc), EndTimeUtc = Max(x.EndTimeUtc, y.EndTimeUtc) };
        }

        /// <summary>
        /// A null on either side yields null, so an open start stays open after a merge; Max does
        /// the same for ends.
        /// </summary>
        private static DateTime? Min(DateTime? x, DateTime? y)
        {
            if (!x.HasValue || !y.HasValue)
            {
                return null;
            }
            return (x < y) ? x : y;
        }

        private static DateTime? Max(DateTime? x, DateTime? y)
        {
            if (!x.HasValue || !y.HasValue)
            {
                return null;
            }
            return (x > y) ? x : y;
        }

        private sealed class TimeIntervalComparer : IComparer<TimeInterval>
        {
            #region IComparer<TimeInterval> Members

            /// <summary>
            /// Entries with no start sort first and are ordered among themselves by end; the rest
            /// sort by ascending start.
            /// </summary>
            public int Compare(TimeInterval x, TimeInterval y)
            {
                if (x == null || y == null)
                {
                    return -1;
                }

                if (!x.StartTimeUtc.HasValue && !y.StartTimeUtc.HasValue && !x.EndTimeUtc.HasValue && !y.EndTimeUtc.HasValue)
                {
                    return 0;
                }

                if (!x.StartTimeUtc.HasValue && !y.StartTimeUtc.HasValue)
                {
                    if (!x.EndTimeUtc.HasValue)
                    {
                        return -1;
                    }

                    if (!y.EndTimeUtc.HasValue)
                    {
                        return -1;
                    }

                    return x.EndTimeUtc.Value.CompareTo(y.EndTimeUtc.Value);
                }

                if (!x.StartTimeUtc.HasValue)
                {
                    return -1;
                }

                if (!y.StartTimeUtc.HasValue)
                {
                    return 1;
                }
                return x.StartTimeUtc.Value.CompareTo(y.StartTimeUtc.Value);
            }

            #endregion
        }
    }

    /// <summary>
    /// A null StartTimeUtc or EndTimeUtc means that side is unbounded.
    /// </summary>
    internal class TimeInterval
    {
        public DateTime? StartTimeUtc { get; set; }

        public DateTime? EndTimeUtc { get; set; }
    }
}

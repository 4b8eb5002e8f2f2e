using System;
using System.Collections.Generic;

namespace Ixdalin.Utilities
{
    /// <summary>
    /// Throttles repeated log traces: per key, one trace is let through per time window and the
    /// occurrences in between are only counted. Safe to share between threads.
    /// </summary>
    public class TraceAccumulator
    {
        private readonly object syncRoot = new object();
        private readonly Dictionary<string, Entry> entries = new Dictionary<string, Entry>();

        /// <summary>
        /// Records one occurrence for <paramref name="key"/>.
        /// </summary>
        /// <param name="key">What is traced, e.g. a message id or an address.</param>
        /// <param name="interval">The time that has to pass after a trace before the next one.</param>
        /// <param name="accumulatedCount">When false is returned: the number of occurrences that were
        /// accumulated (not traced) since the last trace; 0 for the first one.</param>
        /// <returns>False if the caller shall write its trace now; true if the occurrence was only
        /// accumulated because the last trace for this key is less than <paramref name="interval"/> ago.</returns>
        public bool AccumulateTrace(string key, TimeSpan interval, out int accumulatedCount)
        {
            var now = DateTime.UtcNow;
            lock (syncRoot)
            {
                Entry entry;
                if (entries.TryGetValue(key ?? string.Empty, out entry) && now - entry.LastTraceUtc < interval)
                {
                    entry.Count++;
                    accumulatedCount = entry.Count;
                    return true;
                }

                accumulatedCount = entry != null ? entry.Count : 0;
                entries[key ?? string.Empty] = new Entry { LastTraceUtc = now };
                return false;
            }
        }

        /// <summary>
        /// Forgets all keys, so the next occurrence of each is traced again.
        /// </summary>
        public void Clear()
        {
            lock (syncRoot)
            {
                entries.Clear();
            }
        }

        private sealed class Entry
        {
            public DateTime LastTraceUtc;
            public int Count;
        }
    }
}

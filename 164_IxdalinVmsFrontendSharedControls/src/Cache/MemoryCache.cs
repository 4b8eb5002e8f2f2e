using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Ixdalin.Vms.Frontend.Shared.Controls.MapControl.Cache
{
    /// <summary>
    /// A size-limited cache that also expires entries by age, and stores tasks so that concurrent
    /// callers share one pending fetch.
    /// </summary>
    public class MemoryCache<TKey, TValue> : IAsyncCache<TKey, TValue>
    {
        private readonly int maxEntries;
        private readonly TimeSpan entryMaxAge;

        private readonly IDictionary<TKey, Entry> entries = new Dictionary<TKey, Entry>();

        public MemoryCache(int maxEntries, TimeSpan entryMaxAge)
        {
            this.maxEntries = maxEntries;
            this.entryMaxAge = entryMaxAge;
        }

        public Task<TValue> AddOrGetExistingAsync(TKey key, Func<Task<TValue>> createValueAsync)
        {
            lock (entries)
            {
                // Cleanup runs only when the count has reached maxEntries, and it expects the lock
                // to be held.
                Cleanup();

                // Fetch existing item if present and not stale
                if (entries.TryGetValue(key, out var entry) && !IsOutdatedOrFaulted(entry))
                {
                    return entry.GetValueTask;
                }
            }

            // The factory runs outside the lock, so two callers that miss at the same moment can
            // both create a value, and the last one stored replaces the other.
            var newEntry = new Entry(createValueAsync());

            // Add new one
            lock (entries)
            {
                entries[key] = newEntry;
            }

            return newEntry.GetValueTask;
        }

        public bool TryGetExisting(TKey key, out TValue value)
        {
            lock (entries)
            {
                // A task that is still pending counts as a miss here, so this method never blocks
                // on Result.
                if (entries.TryGetValue(key, out var entry) && entry.GetValueTask.IsCompleted && !IsOutdatedOrFaulted(entry))
                {
                    value = entry.GetValueTask.Result;
                    return true;
                }

                value = default(TValue);
                return false;
            }
        }

        public void AddOrUpdate(TKey key, TValue value)
        {
            lock (entries)
            {
                entries[key] = new Entry(Task.FromResult(value));
            }
        }

        private void Cleanup()
        {
            // With maxEntries at zero or below, every call goes on to clean up.
            if (entries.Count < maxEntries)
            {
                return;
            }

            // Note: Call this method from within a lock section

            // Remove all faulted and outdated items
            var keysToRemove = entries.Where(x => IsOutdatedOrFaulted(x.Value)).Select(x => x.Key).ToArray();

            foreach (var key in keysToRemove)
            {
                entries.Remove(key);
            }

            // If no items have been removed, remove the oldest entries until 80% of the allowed max number remain
            if (keysToRemove.Length == 0)
            {
                // This adds a security margin to getting below the configured allowed max number of
                // entries because due to concurrent threads more entries are added before
                // cleanup has been completed.
                int entriesToBeRemoved = Math.Max(1, (int)(entries.Count - (maxEntries * 0.8)));

                keysToRemove = entries.OrderBy(x => x.Value.CreationTime).Take(entriesToBeRemoved).Select(x => x.Key).ToArray();

                foreach (var key in keysToRemove)
                {
                    entries.Remove(key);
                }
            }
        }

        private bool IsOutdatedOrFaulted(Entry entry)
        {
            // Faulted or canceled fetches count as stale, so a failed fetch is retried on the next
            // request.
            return ((DateTime.UtcNow - entry.CreationTime) > entryMaxAge) || entry.GetValueTask.IsFaulted || entry.GetValueTask.IsCanceled;
        }

        internal int NumberOfEntries
        {
            get
            {
                lock (entries)
                {
                    return entries.Count;
                }
            }
        }

        private class Entry
        {
            public Task<TValue> GetValueTask { get; }
            public DateTime CreationTime { get; }

            public Entry(Task<TValue> getValueTask)
            {
                GetValueTask = getValueTask;
                // Age is measured from when the task was stored, not from when it completed.
                CreationTime = DateTime.UtcNow;
            }
        }
    }
}

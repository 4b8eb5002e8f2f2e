/*
 * Keeps each entry twice: once as a node in a linked list that holds insertion order, and once in
 * a dictionary from key to that node. Every change must update both. Each mutating method records
 * Count first, makes its change, and then calls CountChanged, which tells the watchers the
 * previous count only if Count really moved. A watcher can shrink the dictionary through
 * RemoveOldest while it is being notified.
 */
using System.Collections;
using System.Collections.Generic;

namespace Ixdalin.Collections.TresholdDictionary
{
    /// <summary>
    /// A dictionary with a nominal size (maxCount) that tells its watchers whenever the number of
    /// entries changes, so they can warn at fill levels or drop entries. Adding never fails on the
    /// size; a watcher decides what happens above it. Entries are kept in the order they were
    /// added, so the oldest can be dropped first; replacing a value keeps the entry's place.
    /// Not thread-safe.
    /// </summary>
    public class TresholdDictionary<TKey, TValue> : IDictionary<TKey, TValue>, ITresholdCollection
    {
        /// <summary>
        /// Only stored and exposed; nothing in this class compares Count against it.
        /// </summary>
        private readonly int maxCount;
        /// <summary>
        /// Gives constant-time access to an entry's node, so Remove can unlink it from order
        /// without scanning the list.
        /// </summary>
        private readonly Dictionary<TKey, LinkedListNode<KeyValuePair<TKey, TValue>>> index =
            new Dictionary<TKey, LinkedListNode<KeyValuePair<TKey, TValue>>>();
        /// <summary>
        /// Count comes from this list, and enumeration, Keys, Values and CopyTo follow its
        /// insertion order.
        /// </summary>
        private readonly LinkedList<KeyValuePair<TKey, TValue>> order = new LinkedList<KeyValuePair<TKey, TValue>>();
        /// <summary>
        /// No duplicate check is made, so a watcher added twice is notified twice per change.
        /// </summary>
        private readonly List<ITresholdWatcher> watchers = new List<ITresholdWatcher>();

        public TresholdDictionary(int maxCount)
        {
            this.maxCount = maxCount;
        }

        public int MaxCount
        {
            get { return maxCount; }
        }

        public void AddTresholdWatcher(ITresholdWatcher watcher)
        {
            watchers.Add(watcher);
        }

        /// <summary>
        /// Removes up to count entries, oldest first, and returns them.
        /// </summary>
        internal List<KeyValuePair<TKey, TValue>> RemoveOldest(int count)
        {
            int previousCount = Count;
            var removed = new List<KeyValuePair<TKey, TValue>>();
            // Stops at count or when the list is empty: with 5 entries, RemoveOldest(3) drops the
            // three oldest and watchers get previousCount 5 with Count 2. A count of 0 or less
            // removes nothing and notifies no one.
            while (removed.Count < count && order.First != null)
            {
                KeyValuePair<TKey, TValue> entry = order.First.Value;
                order.RemoveFirst();
                index.Remove(entry.Key);
                removed.Add(entry);
            }
            // One notification covers the whole batch rather than one per removed entry.
            CountChanged(previousCount);
            return removed;
        }

        private void CountChanged(int previousCount)
        {
            if (previousCount == Count)
            {
                return;
            }
            // Iterates over a snapshot, so a watcher may add watchers during the notification. A
            // watcher that calls RemoveOldest starts a nested notification before the outer loop
            // ends.
            foreach (ITresholdWatcher watcher in watchers.ToArray())
            {
                watcher.CountChanged(this, previousCount);
            }
        }

        public void Add(TKey key, TValue value)
        {
            int previousCount = Count;
            var node = new LinkedListNode<KeyValuePair<TKey, TValue>>(new KeyValuePair<TKey, TValue>(key, value));
            // index.Add runs first, so a duplicate or null key throws before order changes,
            // leaving both structures in step and sending no notification.
            index.Add(key, node);
            order.AddLast(node);
            CountChanged(previousCount);
        }

        public bool Remove(TKey key)
        {
            LinkedListNode<KeyValuePair<TKey, TValue>> node;
            if (!index.TryGetValue(key, out node))
            {
                return false;
            }
            int previousCount = Count;
            index.Remove(key);
            order.Remove(node);
            CountChanged(previousCount);
            return true;
        }

        public bool ContainsKey(TKey key)
        {
            return index.ContainsKey(key);
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            LinkedListNode<KeyValuePair<TKey, TValue>> node;
            if (index.TryGetValue(key, out node))
            {
                value = node.Value.Value;
                return true;
            }
            value = default(TValue);
            return false;
        }

        public TValue this[TKey key]
        {
            get { return index[key].Value.Value; }
            set
            {
                LinkedListNode<KeyValuePair<TKey, TValue>> node;
                if (index.TryGetValue(key, out node))
                {
                    // Replacing reuses the node, so the entry keeps its place, Count is unchanged
                    // and no watcher is told.
                    node.Value = new KeyValuePair<TKey, TValue>(key, value);
                    return;
                }
                // An unknown key is appended as the newest entry and does notify watchers.
                Add(key, value);
            }
        }

        public ICollection<TKey> Keys
        {
            get
            {
                // Returns a copy in insertion order; later changes to the dictionary are not
                // reflected, and editing the copy does not affect the dictionary.
                var keys = new List<TKey>(order.Count);
                foreach (KeyValuePair<TKey, TValue> entry in order) keys.Add(entry.Key);
                return keys;
            }
        }

        public ICollection<TValue> Values
        {
            get
            {
                var values = new List<TValue>(order.Count);
                foreach (KeyValuePair<TKey, TValue> entry in order) values.Add(entry.Value);
                return values;
            }
        }

        public int Count
        {
            get { return order.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public void Add(KeyValuePair<TKey, TValue> item)
        {
            Add(item.Key, item.Value);
        }

        public void Clear()
        {
            int previousCount = Count;
            index.Clear();
            order.Clear();
            // Clearing an empty dictionary sends no notification, because the count did not
            // change.
            CountChanged(previousCount);
        }

        public bool Contains(KeyValuePair<TKey, TValue> item)
        {
            TValue value;
            // Both the key and the value must match, the value by the default equality comparer.
            return TryGetValue(item.Key, out value) && EqualityComparer<TValue>.Default.Equals(value, item.Value);
        }

        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            order.CopyTo(array, arrayIndex);
        }

        public bool Remove(KeyValuePair<TKey, TValue> item)
        {
            // Removes the key only when its stored value also equals item.Value.
            return Contains(item) && Remove(item.Key);
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            // The list enumerator throws if the dictionary is changed during enumeration,
            // including by a watcher.
            return order.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

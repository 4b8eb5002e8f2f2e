using System.Collections.Generic;

namespace Ixdalin.Collections.Functionals
{
    /// <summary>
    /// Gives the key of an item and what it contributes to the key's group.
    /// </summary>
    public delegate void Grouper<TIn, TKey, TOut>(TIn item, out TKey key, out TOut value);

    /// <summary>
    /// Groups and counts sequences.
    /// </summary>
    public static class Groups
    {
        /// <summary>
        /// Groups the items by key, each item adding its value to its key's list; keys in the order
        /// of their first item, values in the order of the items.
        /// </summary>
        public static Dictionary<TKey, IList<TValue>> Group<TIn, TKey, TValue>(this IEnumerable<TIn> source, Grouper<TIn, TKey, TValue> grouper)
        {
            var groups = new Dictionary<TKey, IList<TValue>>();
            foreach (TIn item in source)
            {
                TKey key;
                TValue value;
                grouper(item, out key, out value);
                GroupOf(groups, key).Add(value);
            }

            return groups;
        }

        /// <summary>
        /// Groups the items by key, each item adding all its values to its key's list (a key with
        /// no values still gets an empty list).
        /// </summary>
        public static Dictionary<TKey, IList<TValue>> Group<TIn, TKey, TValue>(this IEnumerable<TIn> source, Grouper<TIn, TKey, IEnumerable<TValue>> grouper)
        {
            var groups = new Dictionary<TKey, IList<TValue>>();
            foreach (TIn item in source)
            {
                TKey key;
                IEnumerable<TValue> values;
                grouper(item, out key, out values);
                IList<TValue> group = GroupOf(groups, key);
                foreach (TValue value in values)
                {
                    group.Add(value);
                }
            }

            return groups;
        }

        /// <summary>
        /// The number of items of the sequence.
        /// </summary>
        public static int Count<T>(this IEnumerable<T> source)
        {
            var collection = source as ICollection<T>;
            if (collection != null)
            {
                return collection.Count;
            }

            int count = 0;
            using (IEnumerator<T> e = source.GetEnumerator())
            {
                while (e.MoveNext())
                {
                    count++;
                }
            }

            return count;
        }

        private static IList<TValue> GroupOf<TKey, TValue>(IDictionary<TKey, IList<TValue>> groups, TKey key)
        {
            IList<TValue> group;
            if (!groups.TryGetValue(key, out group))
            {
                group = new List<TValue>();
                groups.Add(key, group);
            }

            return group;
        }
    }
}

using System.Collections.Generic;

namespace Ixdalin.Collections.Generic
{
    /// <summary>
    /// A dictionary that keeps several values per key, in a collection of type TCollection that
    /// is created for a key on its first value.
    /// </summary>
    public class MultiDictionary<TKey, TValue, TCollection> : Dictionary<TKey, TCollection>
        where TCollection : ICollection<TValue>, new()
    {
        public void Add(TKey key, TValue value)
        {
            TCollection values;
            if (!TryGetValue(key, out values))
            {
                values = new TCollection();
                this[key] = values;
            }
            values.Add(value);
        }
    }
}

using System;
using System.Collections.Generic;

namespace Ixdalin.Collections.Generic
{
    /// <summary>
    /// Maps a type to one object. A lookup takes the entry of the type itself, else of its nearest
    /// base class, else of the first of its interfaces that has one; default(T) when none has.
    /// </summary>
    public class HierarchicalType2SingleObjectMap<T>
    {
        private readonly Dictionary<Type, T> map = new Dictionary<Type, T>();

        /// <summary>
        /// Sets the object for the type; an earlier one for the same type is replaced.
        /// </summary>
        public void Add(Type key, T value)
        {
            map[key] = value;
        }

        public T this[Type key]
        {
            get
            {
                T value;
                for (Type type = key; type != null; type = type.BaseType)
                {
                    if (map.TryGetValue(type, out value))
                    {
                        return value;
                    }
                }
                foreach (Type interfaceType in key.GetInterfaces())
                {
                    if (map.TryGetValue(interfaceType, out value))
                    {
                        return value;
                    }
                }
                return default(T);
            }
        }

        /// <summary>
        /// A copy with its own entries; values that are ICloneable (e.g. images) are cloned too.
        /// </summary>
        public HierarchicalType2SingleObjectMap<T> DeepClone()
        {
            var clone = new HierarchicalType2SingleObjectMap<T>();
            foreach (KeyValuePair<Type, T> entry in map)
            {
                ICloneable cloneable = entry.Value as ICloneable;
                clone.map.Add(entry.Key, cloneable != null ? (T)cloneable.Clone() : entry.Value);
            }
            return clone;
        }
    }
}

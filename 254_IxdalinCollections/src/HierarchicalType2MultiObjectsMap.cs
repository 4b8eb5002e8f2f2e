using System;
using System.Collections.Generic;

namespace Ixdalin.Collections
{
    /// <summary>
    /// Maps a type to several objects. A lookup collects the objects of the type itself, then of
    /// each base class up the hierarchy, then of its interfaces; each object appears once.
    /// </summary>
    public class HierarchicalType2MultiObjectsMap<T>
    {
        private readonly Dictionary<Type, List<T>> map = new Dictionary<Type, List<T>>();

        public void Add(Type key, T value, params T[] values)
        {
            List<T> list;
            if (!map.TryGetValue(key, out list))
            {
                list = new List<T>();
                map.Add(key, list);
            }
            list.Add(value);
            list.AddRange(values);
        }

        /// <summary>
        /// Removes all objects of the type.
        /// </summary>
        public void Remove(Type key)
        {
            map.Remove(key);
        }

        /// <summary>
        /// Removes the object from every type it was added for.
        /// </summary>
        public void Remove(T value)
        {
            foreach (List<T> list in map.Values)
            {
                list.RemoveAll(item => Equals(item, value));
            }
        }

        public void Remove(Type key, T value)
        {
            List<T> list;
            if (map.TryGetValue(key, out list))
            {
                list.RemoveAll(item => Equals(item, value));
            }
        }

        public IEnumerable<T> this[Type key]
        {
            get
            {
                var result = new List<T>();
                for (Type type = key; type != null; type = type.BaseType)
                {
                    AddFrom(type, result);
                }
                foreach (Type interfaceType in key.GetInterfaces())
                {
                    AddFrom(interfaceType, result);
                }
                return result;
            }
        }

        private void AddFrom(Type type, List<T> result)
        {
            List<T> list;
            if (!map.TryGetValue(type, out list))
            {
                return;
            }
            foreach (T item in list)
            {
                if (!result.Contains(item))
                {
                    result.Add(item);
                }
            }
        }
    }
}

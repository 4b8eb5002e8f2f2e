using System;
using System.Collections.Generic;

namespace Ixdalin.Collections.Functionals
{
    public static class Predicates
    {
        /// <summary>
        /// True when an element equals the value (default equality of T).
        /// </summary>
        public static bool Contains<T>(IEnumerable<T> source, T value)
        {
            EqualityComparer<T> comparer = EqualityComparer<T>.Default;
            foreach (T item in source)
            {
                if (comparer.Equals(item, value))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when the predicate holds for an element.
        /// </summary>
        public static bool Contains<T>(IEnumerable<T> source, Converter<T, bool> predicate)
        {
            foreach (T item in source)
            {
                if (predicate(item))
                {
                    return true;
                }
            }
            return false;
        }
    }
}

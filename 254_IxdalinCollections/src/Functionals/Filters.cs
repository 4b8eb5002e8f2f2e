using System;
using System.Collections.Generic;

namespace Ixdalin.Collections.Functionals
{
    public static class Filters
    {
        /// <summary>
        /// The elements for which the predicate holds, in order.
        /// </summary>
        public static List<T> Filter<T>(IEnumerable<T> source, Converter<T, bool> predicate)
        {
            var result = new List<T>();
            foreach (T item in source)
            {
                if (predicate(item))
                {
                    result.Add(item);
                }
            }
            return result;
        }
    }
}

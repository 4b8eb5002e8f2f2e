using System;
using System.Collections;
using System.Collections.Generic;

namespace Ixdalin.Collections.Functionals
{
    public static class Maps
    {
        /// <summary>
        /// Applies the function to every element at once and returns the results in order. The
        /// source may be untyped (e.g. a configuration element collection); its elements are cast
        /// to TIn.
        /// </summary>
        public static List<TOut> Map<TIn, TOut>(IEnumerable source, Converter<TIn, TOut> function)
        {
            var result = new List<TOut>();
            foreach (object item in source)
            {
                result.Add(function((TIn)item));
            }
            return result;
        }

        /// <summary>
        /// The elements of an untyped sequence, each cast to T as it is read.
        /// </summary>
        public static IEnumerable<T> TypeEnum<T>(IEnumerable source)
        {
            foreach (object item in source)
            {
                yield return (T)item;
            }
        }
    }
}

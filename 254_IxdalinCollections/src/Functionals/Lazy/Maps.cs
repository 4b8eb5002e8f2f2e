using System;
using System.Collections;
using System.Collections.Generic;

namespace Ixdalin.Collections.Functionals.Lazy
{
    public static class Maps
    {
        /// <summary>
        /// Like Functionals.Maps.Map, but nothing is read or computed before the result is
        /// enumerated, and then again on each enumeration.
        /// </summary>
        public static IEnumerable<TOut> Map<TIn, TOut>(IEnumerable source, Converter<TIn, TOut> function)
        {
            foreach (object item in source)
            {
                yield return function((TIn)item);
            }
        }
    }
}

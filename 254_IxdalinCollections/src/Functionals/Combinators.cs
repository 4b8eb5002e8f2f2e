using System;

namespace Ixdalin.Collections.Functionals
{
    public static class Combinators
    {
        /// <summary>
        /// Chains two functions: the result maps x to second(first(x)).
        /// </summary>
        public static Converter<T1, T3> Concat<T1, T2, T3>(Converter<T1, T2> first, Converter<T2, T3> second)
        {
            return x => second(first(x));
        }
    }
}

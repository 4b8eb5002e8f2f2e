using System;
using Ixdalin.Collections.Functionals.Lambda;

namespace Ixdalin.Collections.Functionals
{
    public static class Binders
    {
        /// <summary>
        /// Fixes the first argument of a binary operator: the result maps x to op(first, x).
        /// </summary>
        public static Converter<T2, TResult> UnaryBinder<T1, T2, TResult>(BinaryOperator<T1, T2, TResult> op, T1 first)
        {
            return second => op(first, second);
        }
    }
}

/*
 * Provides small static functions to pass as delegates: equality of two values, logical or, and
 * the value of a key-value pair.
 */
using System.Collections.Generic;

namespace Ixdalin.Collections.Functionals
{
    /// <summary>
    /// Small functions to build delegates from.
    /// </summary>
    public static class Lambdas
    {
        public static bool Equals<T1, T2>(T1 first, T2 second)
        {
            // object.Equals counts two nulls as equal and otherwise calls the first value's
            // Equals, boxing value types.
            return object.Equals(first, second);
        }

        public static bool Or(bool first, bool second)
        {
            return first || second;
        }

        public static TValue Value<TKey, TValue>(KeyValuePair<TKey, TValue> pair)
        {
            return pair.Value;
        }
    }
}

/*
 * Holds two values of independent types in read-only fields set once by the constructor; equality
 * is not overridden, so instances compare by reference.
 */
namespace Ixdalin.Collections.Generic.Tuples
{
    /// <summary>
    /// A pair of values.
    /// </summary>
    public class Tuple2<T1, T2>
    {
        public readonly T1 First;
        public readonly T2 Second;

        public Tuple2(T1 first, T2 second)
        {
            First = first;
            Second = second;
        }
    }
}

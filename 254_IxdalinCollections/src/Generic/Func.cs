/*
 * Delegate types for one- and two-argument functions, which Adapt's Filter and Transform take.
 */
namespace Ixdalin.Collections.Generic
{
    public delegate TResult Func<T, TResult>(T arg);

    public delegate TResult Func<T1, T2, TResult>(T1 arg1, T2 arg2);
}

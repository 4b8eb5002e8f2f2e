/*
 * Declares delegate types for parameterless actions, value producers and two-argument functions.
 */
namespace Ixdalin.Collections.Functionals.Lambda
{
    public delegate void Procedure();

    public delegate T Producer<T>();

    public delegate TResult BinaryOperator<T1, T2, TResult>(T1 first, T2 second);
}

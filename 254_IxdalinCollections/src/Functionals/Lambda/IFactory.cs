/*
 * Declares factory interfaces that build a value, with or without one parameter.
 */
namespace Ixdalin.Collections.Functionals.Lambda
{
    public interface IFactory<T>
    {
        T Create();
    }

    public interface IFactory<T, P>
    {
        T Create(P param);
    }
}

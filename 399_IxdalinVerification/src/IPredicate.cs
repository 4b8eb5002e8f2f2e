namespace Ixdalin.Verification
{
    /// <summary>A condition on an object (a camera, a pane, ...).</summary>
    public interface IPredicate<T>
    {
        bool Evaluate(T context);
    }
}

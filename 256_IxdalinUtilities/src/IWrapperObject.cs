namespace Ixdalin.Utilities
{
    /// <summary>
    /// An object that stands for another one, e.g. a tree node tag that wraps a data object. Consumers
    /// that need the real object unwrap it through <see cref="WrappedObject"/>.
    /// </summary>
    public interface IWrapperObject
    {
        /// <summary>
        /// The wrapped object.
        /// </summary>
        object WrappedObject { get; }
    }
}

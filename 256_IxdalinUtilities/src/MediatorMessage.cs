namespace Ixdalin.Utilities
{
    /// <summary>
    /// Base class of messages that are sent through an <see cref="IMediator"/>.
    /// </summary>
    public abstract class MediatorMessage
    {
    }
}

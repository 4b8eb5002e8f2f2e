namespace Ixdalin.Utilities
{
    /// <summary>
    /// Receives the messages of one type that are published through an <see cref="IMediator"/>.
    /// </summary>
    public interface IMessageHandler<in TMessage>
    {
        void HandleMessage(TMessage message);
    }
}

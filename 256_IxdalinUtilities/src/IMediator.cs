namespace Ixdalin.Utilities
{
    /// <summary>
    /// Passes messages from publishers to the handlers subscribed for the message type, so that
    /// neither side needs to know the other.
    /// </summary>
    public interface IMediator
    {
        /// <summary>
        /// Delivers <paramref name="message"/> to every handler subscribed for <typeparamref name="TMessage"/>,
        /// on the calling thread and in the order of subscription.
        /// </summary>
        void Publish<TMessage>(TMessage message);

        /// <summary>
        /// Registers <paramref name="handler"/> for messages of type <typeparamref name="TMessage"/>.
        /// Subscribing the same handler twice has no further effect.
        /// </summary>
        void Subscribe<TMessage>(IMessageHandler<TMessage> handler);
    }
}

using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixdalin.Utilities
{
    /// <summary>
    /// The <see cref="IMediator"/> implementation: keeps the handlers per message type and calls them
    /// synchronously when a message of that type is published.
    /// </summary>
    public class Mediator : IMediator
    {
        private readonly object syncRoot = new object();
        private readonly Dictionary<Type, List<object>> handlers = new Dictionary<Type, List<object>>();

        public void Publish<TMessage>(TMessage message)
        {
            List<object> receivers;
            lock (syncRoot)
            {
                if (!handlers.TryGetValue(typeof(TMessage), out receivers))
                {
                    return;
                }

                // A copy, so handlers may subscribe while the message is delivered.
                receivers = receivers.ToList();
            }

            foreach (IMessageHandler<TMessage> handler in receivers)
            {
                handler.HandleMessage(message);
            }
        }

        public void Subscribe<TMessage>(IMessageHandler<TMessage> handler)
        {
            lock (syncRoot)
            {
                List<object> receivers;
                if (!handlers.TryGetValue(typeof(TMessage), out receivers))
                {
                    receivers = new List<object>();
                    handlers.Add(typeof(TMessage), receivers);
                }

                if (!receivers.Contains(handler))
                {
                    receivers.Add(handler);
                }
            }
        }
    }
}

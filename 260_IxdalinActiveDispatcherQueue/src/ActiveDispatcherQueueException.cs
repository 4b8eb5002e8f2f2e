using System;
using System.Runtime.Serialization;

namespace Ixdalin.ActiveDispatcherQueue
{
    /// <summary>
    /// Handed to the queue's <see cref="ErrorDelegate"/> when dispatching an item failed.
    /// Serializable, since handlers pass it on to remote callers.
    /// </summary>
    [Serializable]
    public class ActiveDispatcherQueueException : Exception
    {
        public ActiveDispatcherQueueException(string message)
            : base(message)
        {
        }

        public ActiveDispatcherQueueException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected ActiveDispatcherQueueException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// Handed to the queue's <see cref="ErrorDelegate"/> when an item was dropped because the
    /// queue already held its maximum number of items.
    /// </summary>
    [Serializable]
    public class ActiveDispatcherQueueOverflowException : ActiveDispatcherQueueException
    {
        public ActiveDispatcherQueueOverflowException(string message)
            : base(message)
        {
        }

        protected ActiveDispatcherQueueOverflowException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// Receives the errors of a dispatcher queue.
    /// </summary>
    public delegate void ErrorDelegate(ActiveDispatcherQueueException exception);
}

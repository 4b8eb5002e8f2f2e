using System;

namespace Ixdalin.Cctv.VideoApi.Utility
{
    /// <summary>Raises an event through the delegate of its subscribers.</summary>
    public static class EventRaiser
    {
        /// <summary>Raises the event; an event without subscribers is an error.</summary>
        public static void RaiseEvent<T>(EventHandler<T> handler, object sender, T args) where T : EventArgs
        {
            if (handler == null)
            {
                throw new InvalidOperationException("The event has no subscriber.");
            }

            handler(sender, args);
        }

        /// <summary>Raises the event if it has subscribers.</summary>
        public static void TryRaiseEvent<T>(EventHandler<T> handler, object sender, T args) where T : EventArgs
        {
            handler?.Invoke(sender, args);
        }
    }
}

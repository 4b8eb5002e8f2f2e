using System;

namespace Ixdalin.Vms.Server.ServerHostPlugins.ServerDispatcherBase
{
    /// <summary>
    /// Client event arguments
    /// </summary>
    [Serializable]
    public class ClientEventArgs<T> : EventArgs
    {
        private T client;

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="client">Client (e.g. Sink) to be used as event args</param>
        internal ClientEventArgs(T client)
        {
            // The null check on an unconstrained T is false for any value type, so only
            // reference-type clients can be rejected here.
            if (client == null)
            {
                throw new ArgumentNullException("client");
            }
            this.client = client;
        }

        /// <summary>
        /// Gets the connected client (e.g. Sink)
        /// </summary>
        public T Client
        {
            get { return client; }
        }
    }
}

using System;

namespace Ixdalin.Vms.Server.ServerHostPlugins.ServerDispatcherBase
{
    /// <summary>
    /// Interface describes an observer for client connection states
    /// </summary>
    public interface IClientConnectionStatusObserver<T>
    {
        /// <summary>
        ///   start observing a client object
        /// </summary>
        /// <param>
        ///     <name>client</name>
        /// </param>
        void Observe(T client);

        /// <summary>
        ///   thrown if a client
        ///   is left
        /// </summary>
        event EventHandler<ClientEventArgs<T>> ClientLoggedOff;
    }
}

using System;

namespace Ixdalin.Vms.Shared.Communication.Client
{
    /// <summary>
    /// Client of one service contract at one server. It caches a session; <see cref="Session"/>
    /// opens a new one when the cached one has become invalid. A disabled client hands out a
    /// session that never calls the service.
    /// </summary>
    public interface IClient<TContract> : IDisposable
    {
        bool IsClientEnabled { get; set; }

        ISession<TContract> Session { get; }

        /// <summary>
        /// Closes the cached session without waiting for the channel to close; the next
        /// <see cref="Session"/> access opens a new one.
        /// </summary>
        void CloseCachedSessionAsynchronously();
    }
}

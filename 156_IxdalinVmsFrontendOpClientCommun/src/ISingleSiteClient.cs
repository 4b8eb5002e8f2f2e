using System;

namespace Ixdalin.Vms.Frontend.OpClient.Communication
{
    /// <summary>
    ///     Interface for single site clients.
    /// </summary>
    public interface ISingleSiteClient
    {
        /// <summary>
        ///     Gets the type of this single site client.
        /// </summary>
        Type ClientType { get;  }

        /// <summary>
        ///     Sets the server connection state.
        /// </summary>
        /// <param name="serverConnectionState">The server connection state.</param>
        void SetServerConnectionState(ServerConnectionState serverConnectionState);
    }
}

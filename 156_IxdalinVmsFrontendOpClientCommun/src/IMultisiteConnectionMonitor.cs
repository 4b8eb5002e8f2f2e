using System;

namespace Ixdalin.Vms.Frontend.OpClient.Communication
{
    /// <summary>
    /// Interface for returning the connection states of the main server and servers managed by it.
    /// </summary>
    public interface IMultisiteConnectionMonitor
    {
        /// <summary>
        /// Returns while at least one server is connected.
        /// </summary>
        bool IsAtLeastOneServerConnected { get; }

        /// <summary>
        /// Returns while at least one server is connected.
        /// </summary>
        bool IsMainServerConnected { get; }

        /// <summary>
        /// IsAtLeastOneServerConnectedAndInSync.
        /// </summary>
        bool IsAtLeastOneServerConnectedAndInSync { get; }

        /// <summary>
        /// Event raised on any connection status change of main server.
        /// </summary>
        event EventHandler<ServerConnectionStateChangedEventArgs> MainServerConnectionChanged;

        /// <summary>
        /// Event raised on connection status change of main server and its managed servers.
        /// </summary>
        event EventHandler<ServerConnectionStateChangedEventArgs> AnyServerConnectionStateChanged;

        /// <summary>
        /// Returns the sever state of the main server (in python: serverconnectionstateP)
        /// </summary>
        /// <returns> cs_Offline, cs_ForceOffline, cs_NotAuthorized, cs_NoConfigAvailable</returns>
        ServerConnectionState MainServerServerConnectionState();

        /// <summary>
        /// Returns the server state of any vms server, including the Main server.
        /// </summary>
        /// <param name="serverId">Guid of the server.</param>
        /// <returns>Value of the server connection state.</returns>
        ServerConnectionState GetServerConnectionState(Guid serverId);
    }
}

namespace Ixdalin.Vms.Frontend.OpClient.Communication
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    ///     Provides information about a server managed by a central server manager.
    ///     The server can be the central server itself or a network server.
    /// </summary>
    public interface ICentralServerManagerInfo
    {
        /// <summary>
        ///     Current version of the client.
        /// </summary>
        Version CurrentClientVersion { get; }

        /// <summary>
        ///     Returns the infos of all servers that allow operations on them (e.g. server states are online or offline)
        /// </summary>
        IList<ICentralServerProxyInfo> AllServersInfoWithAvailableConfig { get; }

        /// <summary>
        ///     Return the list of names of all servers, which allow operations on them (e.g. server states are Online or Offline).
        /// </summary>
        /// <returns>The list of names of all servers with available configuration</returns>
        IList<string> GetAllServerNamesWithAvailableConfig();

        /// <summary>
        ///     Gets the server name for the given server id.
        /// </summary>
        /// <param name="serverId">the server id</param>
        /// <returns>the server name</returns>
        string GetServerName(Guid serverId);

        /// <summary>
        ///     Gets the server name which will be used for the connection to the server.
        /// </summary>
        /// <param name="serverId">the id of the server</param>
        /// <returns>the name which will be used for the connection to the server</returns>
        string GetServerNameForConnection(Guid serverId);

        /// <summary>
        ///     Gets the server name for the given server id.
        ///     If no name is specified for this server, the name of the network adapter, which is assigned to this server is used.
        /// </summary>
        /// <param name="serverId">the server id</param>
        /// <returns>the server name</returns>
        string GetServerDisplayName(Guid serverId);

        /// <summary>
        ///     Tries to get the infos of the server with the specified server id.
        /// </summary>
        /// <param name="serverId">the server id</param>
        /// <param name="centralServerProxyInfo">Returns the server the specified id.</param>
        /// <returns>true if the server exist, false otherwise.</returns>
        bool TryGetServerInfo(Guid serverId, out ICentralServerProxyInfo centralServerProxyInfo);

        /// <summary>
        ///     Gets the main server name.
        /// </summary>
        string MainServerName { get; }

        /// <summary>
        ///     Gets the main server id.
        /// </summary>
        Guid MainServerId { get; }

        /// <summary>
        ///     Gets the main server info.
        /// </summary>
        ICentralServerProxyInfo MainServerInfo { get; }

        /// <summary>
        ///     Gets the id of the server with the specified name
        /// </summary>
        /// <param name="serverName">The server name.</param>
        /// <returns>The id of the server with the specified name</returns>
        Guid GetServerId(string serverName);

        /// <summary>
        ///     Allocates ssh ports.
        /// </summary>
        ISshPortAllocator SshPortAllocator { get; }

        /// <summary>
        ///     Gets a value indicating whether this client is in forced offline mode or not.
        /// </summary>
        bool IsForcedOffline { get; }

        /// <summary>
        ///     Value indicating whether the OpClient is configured for offline mode (SW allows, but the OpClient does not need
        ///     it) or not.<br />
        ///     Use the <see cref="IsForcedOffline" /> property to check if the OpClient is running in offline mode.
        /// </summary>
        bool IsOpclientOfflineMode { get; }
    }
}

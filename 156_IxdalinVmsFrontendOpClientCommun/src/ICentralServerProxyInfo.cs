namespace Ixdalin.Vms.Frontend.OpClient.Communication
{
    using System;
    using System.Collections.Generic;

    using Ixdalin.Vms.Core;
    using Ixdalin.Vms.Shared.Communication.Client;

    /// <summary>
    ///     Provides infos about a server managed by a central server manager.
    ///     The server can be the central server itself or a network server.
    /// </summary>
    public interface ICentralServerProxyInfo
    {
        /// <summary>
        ///     Gets the server name that should be used to access the server.
        /// </summary>
        string ServerName { get; }

        /// <summary>
        /// Gets the server name which will be used for the connection to the server. For more details look at
        /// <see cref="IMultisiteConfiguration.ServerNameForConnection"/> resp. <see cref="ISshConfiguration.ServerNameForConnection"/>
        /// </summary>
        string ServerNameForConnection { get; }

        /// <summary>
        ///     Gets the directory name of the server.
        /// </summary>
        string ServerDirectoryName { get; }

        /// <summary>
        ///     Gets the server name which should be displayed to the user.
        ///     If ServerName is defined, this value will be returned. Otherwise, the IP Address of the server will be returned.
        /// </summary>
        string ServerDisplayName { get; }

        /// <summary>
        ///     Gets the user group id of the server
        /// </summary>
        /// <remarks>
        ///     This id will be determined by comparing the user credentials with all user groups
        ///     of each server
        /// </remarks>
        Guid UserGroupId { get; }

        /// <summary>
        ///     Gets the server Id
        /// </summary>
        Guid ServerId { get; }

        /// <summary>
        ///     Gets the central server manager, that manages this server.
        /// </summary>
        ICentralServerManagerInfo Parent { get; }

        /// <summary>
        ///     Gets a value indicating whether the server is main server or not
        /// </summary>
        bool IsMainServer { get; }

        /// <summary>
        ///     Gets the server number. Is <code>null</code> in case of main server.
        /// </summary>
        int? ServerNumber { get; }

        /// <summary>
        ///     Gets a value indicating whether the server connection uses ssh or legacy routing.
        /// </summary>
        bool IsSshConnection { get; }

        /// <summary>
        ///     Gets a value indicating whether the ssh client connection is established.
        /// </summary>
        bool IsSshClientConnected { get; }

        /// <summary>
        ///     Gets the server version.
        /// </summary>
        Version ServerVersion { get; set; }

        /// <summary>
        ///     Gets or sets the connection state.
        /// </summary>
        ServerConnectionState ServerConnectionState { get; set; }

        /// <summary>
        ///     Gets the credentials of the current user.
        /// </summary>
        UserCredentials Credentials { get; }

        /// <summary>
        ///     Gets a value indicating whether the server is online or not
        /// </summary>
        bool IsOnline { get; }

        /// <summary>
        ///     Gets a value indicating whether the server is partial online or not
        /// </summary>
        bool IsAtLeastPartiallyOnline { get; }

        /// <summary>
        ///     Gets a value indicating whether the client will shut doen or not
        /// </summary>
        bool IsShuttingDown { get; }

        /// <summary>
        ///     The provider of user name and password.
        /// </summary>
        ICredentialProvider CredentialProvider { get; }

        /// <summary>
        ///     Gets/Sets a value indicating whether the current user credentials are invalid or not.
        /// </summary>
        /// <remarks>
        ///     VSTS 504286
        ///     Invalid user credentials can occur when the server does not use LDAP based user/user group like the MainServer does.
        ///     It can also occur for LDAP users (that are Network Operators with special privilegs on the MainServer), that belong to
        ///     a user group that does not exist on the connected network node.
        /// </remarks>
        bool HasInvalidUserCredentials { get; set; }

        /// <summary>
        ///     Defines the application type requesting the authentication.
        /// </summary>
        AuthApplicationType ApplicationType { get; }

        /// <summary>
        ///     Return a collection containing the available versions for the given service.
        /// </summary>
        /// <param name="serviceName">The service's name.</param>
        /// <returns>Collection of versions.</returns>
        IEnumerable<Version> GetServiceVersions(string serviceName);

        /// <summary>
        /// Gets the version of the Ixdalin VMS server to which this client is connected.
        /// </summary>
        /// <param name="version">Returns the version if the version could be retrieved.
        /// Returns <see langword="null"/> if the version could not be retrieved (e.g. when the connection 
        /// state is not <see cref="ServerConnectionState.OnlineUpToDateConfig"/> or when the CentralServer service is not
        /// allowed to provide server information, even when anonymous).</param>
        /// <returns>Returns <see langword="true"/> if the version was successfully retrieved.</returns>
        bool TryGetServerVersion(out Version version);

        /// <summary>
        /// Gets the <see cref="IVmsServicePortMapping"/> for this connection.
        /// </summary>
        /// <returns>Returns the port mapping.</returns>
        IVmsServicePortMapping GetVmsServicePortMapping();
    }
}

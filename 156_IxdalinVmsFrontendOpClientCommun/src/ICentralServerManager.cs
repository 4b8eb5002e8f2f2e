namespace Ixdalin.Vms.Frontend.OpClient.Communication
{
    using System;
    using System.Collections.Generic;
    using System.Security;

    using Ixdalin.Remoting.Interfaces;
    using Ixdalin.Vms.Core;
    using Ixdalin.Vms.Shared.ScheduleManagerService;

    /// <summary>
    ///     Responsible for operating many central servers.
    /// </summary>
    public interface ICentralServerManager : IMultisiteConnectionMonitor, ICentralServerManagerInfo, IDisposable
    {
        /// <summary>
        ///     Happens when a new network server has been added.
        /// </summary>
        event EventHandler<ServerAddedEventArgs> ServerAdded;

        /// <summary>
        ///     Happens when all servers are initialized.
        /// </summary>
        event EventHandler AllServersInitialized;

        /// <summary>
        ///     Credentials for the main server.
        /// </summary>
        UserCredentials MainServerCredentials { get; }

        /// <summary>
        /// Proxy for the main server. Credentials, the logon schedule and locally cached user data
        /// all come from this server.
        /// </summary>
        ICentralServerProxy MainServer { get; }

        /// <summary>
        ///     The number of network servers.
        /// </summary>
        int NetworkServerCount { get; }

        /// <summary>
        ///     All currently managed servers, which allow operations on them (e.g. server states are Online or Offline)
        /// </summary>
        IList<ICentralServerProxy> AllServersWithAvailableConfig { get; }

        /// <summary>
        /// Whether an automatic log-off after inactivity is enabled. The inactivity members below
        /// trigger, suspend and restart that monitor.
        /// </summary>
        bool IsInactivityLogoffEnabled { get; }

        /// <summary>Check if all servers are successfully initialized.</summary>
        /// <returns>True if all servers are successfully initialized. Otherwise false.</returns>
        bool AreAllServersInitialized { get; }

        /// <summary>
        ///     Gets all servers with one of the provided states.
        /// </summary>
        /// <param name="serverConnectionStates">serverConnectionStates</param>
        /// <returns>A list of servers</returns>
        IList<ICentralServerProxy> GetServers(params ServerConnectionState[] serverConnectionStates);

        /// <summary>
        ///     Gets the proxy for the server with the specified name
        /// </summary>
        /// <param name="serverName">The server name.</param>
        /// <returns>The proxy for the server with the specified name, or null if no server with this name is found</returns>
        ICentralServerProxy TryGetServer(string serverName);

        /// <summary>
        ///     Gets the proxy for the server with the specified id.
        /// </summary>
        /// <param name="serverId">The server id.</param>
        /// <returns>The proxy for the server with the specified id, or null if no server with this id is found</returns>
        ICentralServerProxy TryGetServer(Guid serverId);

        /// <summary>
        ///     Returns the multi-site client of the definied type..
        /// </summary>
        /// <param name="clientTypeName">
        ///     Name of the client type.
        /// </param>
        /// <returns>
        ///     The multi-site client.
        /// </returns>
        IMultisiteClient GetMultisiteClient(string clientTypeName);

        /// <summary>
        ///     Returns the multi-site client of the definied type..
        /// </summary>
        /// <param name="clientType">
        ///     Type of the client.
        /// </param>
        /// <returns>
        ///     The multi-site client.
        /// </returns>
        IMultisiteClient GetMultisiteClient(Type clientType);

        /// <summary>
        ///     Returns the multi-site client of the definied type..
        /// </summary>
        /// <typeparam name="T">
        ///     The type of the client.
        /// </typeparam>
        /// <returns>
        ///     The multi-site client.
        /// </returns>
        IMultisiteClient GetMultisiteClient<T>()
            where T : class;

        /// <summary>
        ///     Gets general purpose noTouch deployment client. Its not part of repository
        /// </summary>
        /// <returns>iNoTouchDeployment</returns>
        INoTouchDeployment GetNoTouchDeploymentClient();

        /// <summary>
        ///     Gets logon schedule from main server.
        /// </summary>
        /// <returns>Logon schedule interface</returns>
        ISchedule GetLogonSchedule();

        /// <summary>
        ///     Tries to get a single site client for the respective server.
        /// </summary>
        /// <param name="serverId">
        ///     The id of the server
        /// </param>
        /// <remarks>
        ///     Use this only in plug-ins
        /// </remarks>
        /// <returns>
        ///     The proxy for the specified type.
        /// </returns>
        T TryGetSingleClient<T>(Guid serverId)
            where T : class;

        /// <summary>
        ///     Check if the main server has all Db Elements.
        /// </summary>
        /// <returns>
        ///     true: If main server has all elements.
        /// </returns>
        /// <remarks>
        ///     This must be called once after a successful connection to
        ///     ensure that the main server has all elements ( for example OU Tree )
        /// </remarks>
        bool ExistsMainServerElements();

        /// <summary>
        ///     Creates the main object broker client and handles all necessary configuration around it.
        /// </summary>
        void CreateMainServerObjectBrokerClient();

        /// <summary>
        ///     Check if the credentials are valid using local Db look-up.
        /// </summary>
        /// <param name="combinedCredentials">the containing user name and password</param>
        /// <param name="userDo">user do object</param>
        /// <param name="userGroup1Do">user group of the user</param>
        /// <param name="isLdapUser">user is LDAP?</param>
        /// <param name="fourEyesPair">four eyes pair</param>
        /// <param name="userGroup2Do">authorization user group, if defined</param>
        /// <returns>
        ///     if the user is valid: the user group id, 4-eyes principal, and user profile id of the user
        /// </returns>
        AuthenticationResult CheckLocallyMainServerCredentials(
            UserCredentials combinedCredentials,
            out ObjectRepository.Packages.UserManagement.UserDataObject userDo,
            out ObjectRepository.Packages.Core.CoreDataUserGroup userGroup1Do,
            out bool isLdapUser,
            out ObjectRepository.Packages.UserManagement.FourEyesPair fourEyesPair,
            out ObjectRepository.Packages.Core.CoreDataUserGroup userGroup2Do);

        /// <summary>
        ///     Check if the credentials are valid using seal server.
        /// </summary>
        /// <param name="credentials">the credentials</param>
        /// <returns>
        ///     a value indicating whether the user is valid
        /// </returns>
        AuthenticationResult AuthenticateCredentialsAtMainServer(ICredentialProvider credentials);

        /// <summary>
        ///     Check if the credentials are valid using only the main server.
        /// </summary>
        /// <param name="credentials">the credentials to authenticate</param>
        /// <param name="firstUserGroupGuid">the guid of the user's user group 1</param>
        /// <param name="fourEyesPairGroupGuid">the guid of the user's user group 2</param>
        /// <param name="userProfileGuid">the guid of the user's user profile</param>
        /// <returns>
        ///     if the user is valid: the user group id, 4-eyes principal, and user profile id of the user
        /// </returns>
        AuthenticationResult AuthenticateAtMainServer(
            UserCredentials credentials,
            out Guid firstUserGroupGuid,
            out Guid fourEyesPairGroupGuid,
            out Guid userProfileGuid);

        /// <summary>
        ///     Sync Db from main and connect to all other servers
        /// </summary>
        /// <param name="userCredentials">the credentials of the user</param>
        /// <returns>a value indicating the success of the operation</returns>
        /// <remarks>
        ///     This connects to the main server first, then downloads data from there
        ///     and then connects to all network servers and collects data and server states
        /// </remarks>
        CentralServerSyncResult SyncMainServerElements(UserCredentials userCredentials);

        /// <summary>
        ///     Special check for the ability to change passwords at the central server.
        /// </summary>
        /// <param name="centralServerProxy">
        ///     The central server for which to check whether the change password operation is supported
        /// </param>
        /// <returns>
        ///     <c>true</c> := The central server is the main server or is at least of version 10.0.1.44.
        ///     <c>false</c> := The central server is no main server and is of version below 10.0.1.44.
        /// </returns>
        bool IsChangePasswordOperationSupported(ICentralServerProxy centralServerProxy);

        /// <summary>
        ///     Validate old password and change user password.
        /// </summary>
        /// <param name="userName">The user name for which to change the password</param>
        /// <param name="oldPassword">The current password</param>
        /// <param name="newPassword">The password that will be set</param>
        /// <returns>Result of the ChangePassword operation.</returns>
        ChangePasswordResult ValidateAndChangePasswordOfUser(string userName, SecureString oldPassword, SecureString newPassword);

        /// <summary>
        /// Checks the user's logon schedule with the user group ids that authentication returned.
        /// Returns false when the logon should not go on, so call it after authentication and
        /// before the client is fully started.
        /// </summary>
        bool ContinueLogonWithScheduleCheck(UserCredentials credentials, Guid firstUserGroupId, Guid fourEyesPairGroupGuid);

        /// <summary>
        ///     Triggers all inactivity monitors to detect inactivity that results in a log off.
        /// </summary>
        /// <param name="sender">The sender. Unused but required by the API.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        void TriggerKeyboardActivity(object sender, EventArgs e);

        /// <summary>
        ///     Suspends the action of the inactivity monitor.
        /// </summary>
        /// <remarks>
        ///     The monitor must be restarted afterwards with <see cref="RestartInactivityMonitor" />.
        /// </remarks>
        void SuspendInactivityMonitor();

        /// <summary>
        ///     Restarts the inactivity monitor.
        /// </summary>
        /// <remarks>
        ///     Call this after <see cref="SuspendInactivityMonitor" /> to restart the monitor.
        /// </remarks>
        void RestartInactivityMonitor();

        /// <summary>
        ///     Validates a server name. Only servers that exists in the VRM are allowed.
        /// </summary>
        /// <param name="networkAddress">The network address to check for in the VRM</param>
        /// <returns>
        ///     <c>true</c> is the server is allowed to login.
        /// </returns>
        bool IsServerAllowed(string networkAddress);
    }
}

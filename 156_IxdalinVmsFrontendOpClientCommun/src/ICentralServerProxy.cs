namespace Ixdalin.Vms.Frontend.OpClient.Communication
{
    using System.Collections.Generic;
    using System.Threading;

    using Ixdalin.Cctv.DeviceApi;
    using Ixdalin.Vms.Core;
    using Ixdalin.Vms.Shared.ScheduleManagerService;
    using Ixdalin.Vms.Shared.UserService;

    using ObjectRepository;

    /// <summary>
    ///     Used to communicate with a single server; this is either the main server itself or a network server.
    /// </summary>
    public interface ICentralServerProxy : ICentralServerProxyInfo, System.IDisposable
    {
        /// <summary>
        /// Occurs after the <see cref="ServerConnectionState"/> of the server has changed.
        /// </summary>
        event System.EventHandler<ServerConnectionStateChangedEventArgs> ServerStateChanged;

        /// <summary>
        ///     Refresh the server connection state - no display update
        /// </summary>
        void RefreshServerStateAtRunningTime();

        /// <summary>
        ///     Gets the multi server client for this server.
        /// </summary>
        /// <typeparam name="T">Type the multi server client</typeparam>
        /// <returns>
        ///     The client.
        /// </returns>
        T GetClient<T>()
            where T : class;

        /// <summary>
        /// Full path of the configuration file kept for this server.
        /// </summary>
        string GetConfigFileFullPath();

        /// <summary>
        ///     Sync Db from main server
        /// </summary>
        /// <returns>a value indicating the success of the operation</returns>
        CentralServerSyncResult SyncElements(UserCredentials userCredentials, CancellationToken cancellationToken);

        /// <summary>
        ///     Gets the operator client user profile. Is filled after connection is established.
        /// </summary>
        IUserProfile OperatorClientUserProfile { get; }

        /// <summary>
        /// Sets the credentials this proxy uses for its server. Call it before Connect or
        /// SyncElements so they use the current user.
        /// </summary>
        void SetCredentials(UserCredentials credentials);

        /// <summary>
        ///     Opens a new SSH tunnel.
        /// </summary>
        AuthenticationResult OpenSshTunnel();

        /// <summary>
        ///     Closes and disposes the SSH tunnel.
        /// </summary>
        void CloseSshTunnel();

        /// <summary>
        /// The single-site service clients this proxy owns. AddClients, RemoveClient and GetClient
        /// change or read this list.
        /// </summary>
        IEnumerable<ISingleSiteClient> Clients { get; }

        /// <summary>
        ///     The server authentication.
        /// </summary>
        IServerAuthentication ServerAuthentication { get; }

        /// <summary>
        /// Switches between remote and intranet connection.
        /// </summary>
        bool Remote { get; set; }

        /// <summary>
        ///     Add the given clients to the client list.
        /// </summary>
        /// <param name="clientsToAdd">
        ///     The clients to add.
        /// </param>
        void AddClients(IEnumerable<ISingleSiteClient> clientsToAdd);

        /// <summary>
        ///     Remove the given type from the client list.
        /// </summary>
        /// <typeparam name="T">
        ///     The client type.
        /// </typeparam>
        void RemoveClient<T>()
            where T : class;

        /// <summary>
        ///     Remove the given type from the client list.
        /// </summary>
        /// <param name="clientType">
        ///     The client type.
        /// </param>
        void RemoveClient(System.Type clientType);

        /// <summary>
        /// Connects to this server. The result is reported through ServerConnectionState and the
        /// ServerStateChanged event.
        /// </summary>
        void Connect();

        /// <summary>
        /// Adds SSH port forwardings for the given object broker. This only applies when
        /// IsSshConnection is true and the tunnel is open.
        /// </summary>
        void AddSshPortForwardings(IObjectBroker objectBroker);

        /// <summary>
        /// Starts the schedule verifier thread, responsible for ensuring that the user will be automatically logged off
        /// if the current schedule does not match the users schedules.
        /// </summary>
        void StartScheduleVerifier(IScheduleVerifierLogOffHandler scheduleVerifierLogOffHandler);

        /// <summary>
        /// Starts the configuration change poller thread, responsible for ensuring that the OperatorClient will be restarted
        /// if changes to the configuration is detected.
        /// </summary>
        void StartConfigChangePoller(IConfigChangeRestartHandler configChangeRestartHandler);

        /// <summary>
        ///     Exit proxy connection and cleanup watchdog
        /// </summary>
        void Exit();

        /// <summary>
        /// Non-generic form of GetClient for callers that know the client type only at run time.
        /// </summary>
        ISingleSiteClient GetClient(System.Type clientType);

        /// <summary>
        /// Creates the client that serves the operator client user profile.
        /// OperatorClientUserProfile is filled in once the connection is established.
        /// </summary>
        ISingleSiteClient CreateOperatorClientUserProfile();

        /// <summary>
        /// Starts checking the current user's permissions on this server.
        /// </summary>
        void StartPermissionCheck();

        /// <summary>
        /// Logon schedule of this server. The manager's GetLogonSchedule reads it from the main
        /// server.
        /// </summary>
        ISchedule GetLogonSchedule();

        /// <summary>
        /// Checks whether the logon schedule allows a logon at this moment, using the given
        /// schedule manager.
        /// </summary>
        bool CheckLogonScheduleForLogon(IScheduleMgr scheduleMgr);

        /// <summary>
        /// Disposes all active watchdog items
        /// </summary>
        void Cleanup();

        /// <summary>
        /// Stores the user group ids found during authentication. The schedule and permission
        /// checks use them.
        /// </summary>
        void SetGroupIds(System.Guid firstUserGroupId, System.Guid fourEyesPairGroupGuid);

        /// <summary>
        ///     Clear proxy cache
        /// </summary>
        void RefreshCache();

        /// <summary>
        /// Returns a collection of <see cref="IMobileVideoService"/> connections for all active Recording Sequences.
        /// </summary>
        IEnumerable<IMobileVideoService> GetAllMvsInstances();
    }
}

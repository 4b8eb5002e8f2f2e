using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using log4net;
using Ixdalin.Configuration;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.HostApplication.Api.Application;
using Ixdalin.HostApplication.Api.Support;
using Ixdalin.HostApplication.ApiHost;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Remoting.Interfaces;
using Ixdalin.Utilities;
using Ixdalin.Vms.Core;
using IServerIdProvider = Ixdalin.Vms.Frontend.OpClient.Communication.IServerIdProvider;
using AuthenticationResult = Ixdalin.Vms.Core.AuthenticationResult;
using RemoteUserGroupCredentials = Ixdalin.Vms.Core.RemoteUserGroupCredentials;
using Ixdalin.Vms.InactivityLogoff;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Frontend.OpClient.Remoting.SingleSiteClient;
using Ixdalin.Vms.Shared.ScheduleManagerService;
using Ixdalin.Vms.Frontend.OpClient.Remoting;
using Ixdalin.Vms.Frontend.OpClient.ServerManagement.PortMapping;
using Ixdalin.Vms.Frontend.OpClient.Wcf;
using Ixdalin.Vms.Frontend.Shared.ConnectionMonitoring;
using Ixdalin.Vms.Frontend.Shared.PortAllocation;
using Ixdalin.Vms.Shared.Communication.Client;
using Ixdalin.Vms.Shared.UserService;
using Ixdalin.Vms.Shared.WebServices.Contracts.VersionInformation;
using ObjectRepository;
using ObjectRepository.Packages.Allegiant;
using ObjectRepository.Packages.UserManagement;
using ObjectRepository.Packages.MobileVideoService;
using Ixdalin.Infrastructure.ArgumentGuard;

namespace Ixdalin.Vms.Frontend.OpClient.ServerManagement
{
    /// <summary>
    /// The proxy serves as its own credential provider (CredentialProvider returns this) and as a
    /// progress source that forwards element-sync progress to its own IncrementProgress
    /// subscribers.
    /// </summary>
    public class CentralServerProxy : ICentralServerProxy, ICentralServerProxyInfo, IDisposable, IProgressIncrementer, ICredentialProvider
    {
        #region Fields

        private static readonly ILog Logger = LogManager.GetLogger(typeof(CentralServerProxy));

        /// <summary>
        /// The service versions that the Central Server is expected to serve.
        /// </summary>
        private static readonly IDictionary<string, Version> ExpectedServiceVersions =
            ServiceVersions.GetAvailableServices().ToDictionary(s => s.Name, s => s.AvailableVersions.Max());

        /// <summary>
        /// Supplies the forced-offline flag read by RefreshServerStateAtRunningTime and the SSH
        /// port allocator used by OpenSshTunnel.
        /// </summary>
        private readonly ICentralServerManagerInfo parent;
        /// <summary>
        /// Creates the per-call file transfer client for SyncElements and the config change poller.
        /// </summary>
        private readonly ICentralServerProxyFactory factory;

        /// <summary>
        /// Keyed by each client's ClientType; AddClients rejects a second client with the same key,
        /// and GetClient matches keys by assignability rather than equality.
        /// </summary>
        private readonly Dictionary<Type, ISingleSiteClient> clients = new Dictionary<Type, ISingleSiteClient>();

        /// <summary>
        /// Source of the config file path, root path and directory name, which are read on demand
        /// rather than copied.
        /// </summary>
        private readonly CentralServerProxyDescriptor serverProxyDescriptor;

        private readonly string serverName;
        private readonly string serverNameForConnection;
        private readonly string serverDisplayName;
        /// <summary>
        /// Only when this is true does the parent's IsForcedOffline force the state to
        /// ExplicitOffline.
        /// </summary>
        private readonly bool considerForcedOffline;
        private readonly bool isSshConnection;

        /// <summary>
        /// An explicitly set version, taken from the config poller; when null, ServerVersion asks
        /// the server information client instead. Cleanup resets it.
        /// </summary>
        private Version serverVersion;
        /// <summary>
        /// Backing field of ServerConnectionState. Writes through the property log the change,
        /// update the clients and raise the event; the direct write in Dispose does none of that.
        /// </summary>
        private ServerConnectionState serverConnectionState;

        private readonly ServerAuthentication serverAuthentication;
 
        /// <summary>
        /// Maps each connection monitor to the clients that share it. A monitor is subscribed once,
        /// when its first client arrives, and unsubscribed when its last client is removed.
        /// </summary>
        private readonly Dictionary<IMonitoredConnection, List<ISingleSiteClient>> monitoredConnections =
            new Dictionary<IMonitoredConnection, List<ISingleSiteClient>>();

        /// <summary>
        /// Cache of service name to offered versions, filled by RefreshServiceVersions and emptied
        /// by RemoveAllClients; an empty cache makes the next reader fetch again.
        /// </summary>
        private readonly ConcurrentDictionary<string,List<Version>> serviceVersions = new ConcurrentDictionary<string, List<Version>>();

        /// <summary>
        /// Null until StartConfigChangePoller runs and again after Exit; while set, its sync flag
        /// and server version feed into the connection state.
        /// </summary>
        private ConfigChangePoller configChangePoller;

        /// <summary>
        /// Created only for SSH servers; Dispose sets it to null, which also turns off
        /// GetVmsServicePortMapping.
        /// </summary>
        private SshConnector sshConnector;

        /// <summary>
        /// This indicates whether the server rejected our user authentication attempt.
        /// Setting this flag to true is a signal that might render all user authentication data obsolete,
        /// e.g. because the central server was restarted. It will cause the server managers to discard
        /// the user's credentials and start over with a new auto-login attempt.
        /// </summary>
        private volatile bool hasInvalidUserCredentials;

        /// <summary>
        /// The logon schedule verifier.
        /// </summary>
        private LogonScheduleVerifier logonScheduleVerifier;

        /// <summary>
        /// Allows allocation of ssh port mappings for VMS devices.
        /// </summary>
        private SshPortMappingFactory sshPortMappingFactory;

        /// <summary>
        /// VMS device port mapping, used for mapping to ssh port. 
        /// </summary>
        private IVmsServicePortMapping vmsServicePortMapping;

        /// <summary>
        /// Fallback source of the server id when no ObjectBrokerClient is registered or its id is
        /// null.
        /// </summary>
        private readonly IServerIdProvider serverIdProvider;

        #endregion Fields

        /// <summary>
        /// All four arguments are null-checked; the name, display name, number and flags are copied
        /// from the descriptor once and do not follow later descriptor changes.
        /// </summary>
        public CentralServerProxy(ICentralServerManagerInfo parent, ICentralServerProxyFactory factory, CentralServerProxyDescriptor serverProxyDescriptor, IServerIdProvider serverIdProvider)
        {
            ArgumentGuard.VerifyNullObject(parent, "parent");
            ArgumentGuard.VerifyNullObject(serverProxyDescriptor, "serverProxyDescriptor");
            ArgumentGuard.VerifyNullObject(factory, "factory");
            ArgumentGuard.VerifyNullObject(serverIdProvider, "serverIdProvider");
            this.parent = parent;
            this.factory = factory;
            this.serverProxyDescriptor = serverProxyDescriptor;
            this.serverIdProvider = serverIdProvider;
            serverName = serverProxyDescriptor.ServerName;
            serverNameForConnection = serverProxyDescriptor.ServerName;
            serverDisplayName = serverProxyDescriptor.ServerDisplayName;
            ServerNumber = serverProxyDescriptor.ServerNumber;
            considerForcedOffline = serverProxyDescriptor.ConsiderForcedOffline;
            IsMainServer = serverProxyDescriptor.IsMainServer;
            serverAuthentication = new ServerAuthentication(this);

            if (serverName.StartsWith("ssh://", StringComparison.OrdinalIgnoreCase))
            {
                serverNameForConnection= "127.0.0.1";
                isSshConnection = true;
                // The connector receives IsSshReconnectAllowed as its reconnect gate and a
                // delegate that shows its messages in a self-closing message box.
                sshConnector = new SshConnector(
                    serverName,
                    this,
                    IsSshReconnectAllowed,
                    (string message) =>
                    {
                        AutoClearMessageBox.ShowOkOnly(message);
                    });
            }
        }

        /// <summary>
        /// Gets a value indicating whether this proxy represents the main server instance, i.e. there can be only
        /// one proxy instance with IsMainServer == true at any time.
        /// </summary>
        public bool IsMainServer { get; }

        #region IDisposable Members

        /// <summary>
        /// Gets a value indicating whether this instance is disposed.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is disposed; otherwise, <c>false</c>.
        /// </value>
        protected bool IsDisposed { get; private set; }

        /// <summary>
        /// Disposes the object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the object.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> the object is disposed,
        /// if set to <c>false</c> Dispose() was called by the finalizer.</param>
        protected virtual void Dispose(bool disposing)
        {
            // The guard makes repeated calls harmless; the finally block marks the proxy disposed
            // even when cleanup throws, so a failed cleanup is not retried.
            if (!IsDisposed)
            {
                try
                {
                    if (disposing)
                    {
                        // actually cleanup resources here
                        foreach (ISingleSiteClient client in clients.Values)
                        {
                            // Every registered client is told it is detached; the field is written
                            // directly, so no state event is raised and nothing is logged.
                            serverConnectionState = ServerConnectionState.Detached;
                            client.SetServerConnectionState(ServerConnectionState.Detached);
                        }

                        if (configChangePoller != null)
                        {
                            configChangePoller.Dispose();
                        }

                        if (logonScheduleVerifier != null)
                        {
                            logonScheduleVerifier.Dispose();
                            logonScheduleVerifier = null;
                        }

                        if (sshConnector != null)
                        {
                            sshConnector.Dispose();
                            sshConnector = null;
                        }

                        if (sshPortMappingFactory != null)
                        {
                            sshPortMappingFactory.Dispose();
                            sshPortMappingFactory = null;
                        }
                    }
                }
                finally
                {
                    IsDisposed = true;
                }
            }
        }

        #endregion IDisposable Members

        /// <summary>
        /// Tries to get the version of the server.
        /// </summary>
        /// <param name="version">The version of the server.</param>
        /// <returns></returns>
        public bool TryGetServerVersion(out Version version)
        {
            // Asks the first registered client that implements IVersionInformationService; it
            // returns false when no such client exists or it returns a null version.
            IVersionInformationService versionInformationClient = Clients.OfType<IVersionInformationService>().FirstOrDefault();
            version = versionInformationClient?.GetServerVersion();
            if (version != null)
            {
                return true;
            }

            return false;
        }

        #region ICentralServerProxy Members

        public ICredentialProvider CredentialProvider => this;

        /// <summary>
        /// Occurs when the ServerState changes.
        /// </summary>
        public event EventHandler<ServerConnectionStateChangedEventArgs> ServerStateChanged;

        /// <summary>
        /// Returns true if all required connections are OK.
        /// </summary>
        public bool IsOnline
        {
            get { return ServerConnectionStateHelper.IsOnline(ServerConnectionState); }
        }

        /// <summary>
        /// Returns true if at least one connection is OK.
        /// </summary>
        public bool IsAtLeastPartiallyOnline
        {
            get { return ServerConnectionStateHelper.IsAtLeastPartiallyOnline(ServerConnectionState); }
        }

        public bool IsShuttingDown => GuiHost.Application.IsApplicationStopping();

        public bool Remote { get; set; }

        /// <summary>
        /// The stack trace is logged only on a real change and only with debug logging on, so
        /// setting the same value repeatedly costs nothing.
        /// </summary>
        public bool HasInvalidUserCredentials
        {
            get { return hasInvalidUserCredentials; }
            set
            {
                var oldValue = hasInvalidUserCredentials;
                hasInvalidUserCredentials = value;
                if (value != oldValue && Logger.IsDebugEnabled)
                {
                    Logger.DebugFormat("Server Proxy {0}: HasInvalidUserCredentials is set from {1} to {2}. StackTrace:\n{3}",
                                       serverName, oldValue, value,
                                       Environment.StackTrace);
                }
            }
        }

        public AuthApplicationType ApplicationType => AuthApplicationType.OperatorClient;

        public string ServerDisplayName => serverDisplayName;

        public Guid UserGroupId => serverAuthentication.UserGroupId;

        /// <summary>
        /// Prefers the id held by the object broker client; if that client is missing, is of
        /// another type, or has no id, the id provider is asked with this proxy.
        /// </summary>
        public Guid ServerId => (GetClient<IObjectBroker>() as ObjectBrokerClient)?.ServerId??
                                serverIdProvider.GetServerId(this);

        public ICentralServerManagerInfo Parent => parent;

        public int? ServerNumber { get; }

        public bool IsSshConnection => isSshConnection;

        public IUserProfile OperatorClientUserProfile => serverAuthentication.OperatorClientUserProfile;

        public UserCredentials Credentials
        {
            get { return serverAuthentication.Credentials; }
        }

        /// <summary>
        /// False for non-SSH proxies and after the connector has been disposed through Dispose.
        /// </summary>
        public bool IsSshClientConnected => sshConnector?.IsSshClientConnected??false;

        /// <summary>
        /// Sets the credentials.
        /// A credentials change triggers a new attempt to establish the data connection.
        /// </summary>
        /// <param name="credentials">The credentials.</param>
        public void SetCredentials(UserCredentials credentials)
        {
            // The credentials are always stored. An immediate reconnect is triggered only in the
            // Upsell and VersionMisMatch states, through the data access client, and only if that
            // client is registered.
            serverAuthentication.Credentials = credentials;

            if ((serverConnectionState == ServerConnectionState.OnlineUpsell) ||
                (serverConnectionState == ServerConnectionState.OnlineVersionMisMatch))
            {
                DataAccessServiceClient pwc = GetClient<DataAccessServiceClient>();
                if (pwc != null)
                {
                    pwc.ConnectAndAuthenticate();
                }
            }
        }

        public AuthenticationResult OpenSshTunnel()
        {
            // Needs an SSH proxy, since sshConnector exists only then. The backend port mappings
            // are created first and the service mapping is kept for GetVmsServicePortMapping; the
            // connector's authentication result is returned unchanged.
            sshPortMappingFactory = new SshPortMappingFactory(serverName, parent.SshPortAllocator);
            IEnumerable<SshPortMapping> mappings = sshPortMappingFactory.CreateVmsServicePortMappings(ServerPortsInformation.VmsBackendPorts, out vmsServicePortMapping);
            return sshConnector.OpenSshTunnel(mappings);
        }

        public void AddSshPortForwardings(IObjectBroker objectBroker)
        {
            // Depends on OpenSshTunnel having created sshPortMappingFactory. Device ports come
            // from the object broker's configuration, and the watchdog starts only after all
            // device ports are open.
            var vmsPortMapper = new VmsPortMapper(objectBroker);
            IEnumerable<SshPortMapping> mappings = sshPortMappingFactory.CreateDevicePortMappings(vmsPortMapper, vmsPortMapper);
            sshConnector.OpenPorts(mappings);
            sshConnector.StartConnectionWatchdog();
        }

        public void CloseSshTunnel()
        {
            // Null-conditional calls let this run on non-SSH proxies. The fields are not cleared,
            // so later calls reach the same disposed objects.
            sshConnector?.StopConnectionWatchdog();
            sshConnector?.CloseSshTunnel();
            sshConnector?.Dispose();
            sshPortMappingFactory?.Dispose();
        }

        public T GetClient<T>()
            where T: class
        {
            // Returns null both when nothing matches and when the matching client is not a T.
            return GetClient(typeof(T)) as T;
        }

        public ISingleSiteClient GetClient(Type clientType)
        {
            // A key matches when the requested type is that key or derives from or implements it;
            // for example, a key of IObjectBroker matches a request for IObjectBroker. If two keys
            // match, SingleOrDefault throws.
            return
                clients.Where(c => c.Key.IsAssignableFrom(clientType)).Select(c => c.Value)
                    .SingleOrDefault();
        }

        public ISingleSiteClient CreateOperatorClientUserProfile()
        {
            return serverAuthentication.CreateOperatorClientUserProfile();
        }

        public string ServerName
        {
            get { return serverName; }
        }

        public string ServerNameForConnection
        {
            get { return serverNameForConnection; }
        }

        public string ServerDirectoryName
        {
            get { return serverProxyDescriptor.ServerDirectoryName; }
        }

        public IEnumerable<ISingleSiteClient> Clients
        {
            get { return clients.Values; }
        }

        public IServerAuthentication ServerAuthentication
        {
            get
            {
                return serverAuthentication;
            }
        }

        /// <summary>
        /// A null sequence is logged and rejected. After all clients are added, the state is
        /// recomputed once for the whole batch.
        /// </summary>
        public void AddClients(IEnumerable<ISingleSiteClient> clientsToAdd)
        {
            if (clientsToAdd == null)
            {
                Logger.ErrorFormat("Server Proxy {0}: clientsToAdd is null.",
                    serverName);
                throw new ArgumentNullException("clientsToAdd", "clientsToAdd is null. Invalid Function call.");
            }

            foreach (var client in clientsToAdd)
            {
                ISingleSiteClient existingClient;
                // A duplicate type throws in the middle of the loop; clients earlier in the same
                // sequence stay registered, together with their monitor subscriptions.
                if (clients.TryGetValue(client.ClientType, out existingClient))
                {
                    string msg = string.Format("Client of type {0} was already added. Cannot add it a second time. StackTrace:\n{1}",
                                               client.ClientType.Name, Environment.StackTrace);
                    Logger.Error(msg);
                    throw new ArgumentException(msg);
                }

                clients.Add(client.ClientType, client);

                // Clients that expose a connection monitor join that monitor's participant list;
                // several clients can share one monitor.
                var monitoredConnectionProvider = client as IMonitoredConnectionProvider;
                if (monitoredConnectionProvider != null)
                {
                    IMonitoredConnection monitoredConnection = monitoredConnectionProvider.GetConnectionMonitor();
                    List<ISingleSiteClient> participants;
                    // Only the first client for a monitor adds the event handler, so each monitor
                    // raises into this proxy once per change.
                    if (!monitoredConnections.TryGetValue(monitoredConnection, out participants))
                    {
                        participants = new List<ISingleSiteClient>();
                        monitoredConnections.Add(monitoredConnection, participants);
                        monitoredConnection.ConnectionStateChanged += OnMonitoredConnectionChanged;
                    }

                    participants.Add(client);
                }
            }

            // This has an effect only when the proxy is already in one of the running states
            // listed in RefreshServerState.
            RefreshServerState();
        }

        public void RemoveClient<T>() where T : class
        {
            Type clientType = typeof(T);
            RemoveClient(clientType);
        }

        public void RemoveClient(Type clientType)
        {
            // Looks up by assignability, so a base or interface type removes the matching
            // registered client; if nothing matches, nothing happens.
            ISingleSiteClient client = GetClient(clientType);
            if (client == null)
            {
                return;
            }

            var disposableClient = client as IDisposable;
            if (disposableClient != null)
            {
                disposableClient.Dispose();
            }

            // Removes by the client's own ClientType, which is the key it was registered under.
            clients.Remove(client.ClientType);

            // Iterates over a snapshot because entries are removed from monitoredConnections
            // inside the loop.
            var monitoredConnectionsLocal = monitoredConnections.ToList();
            foreach (var monitoredConnection in monitoredConnectionsLocal)
            {
                monitoredConnection.Value.Remove(client);
                if (monitoredConnection.Value.Count == 0)
                {
                    monitoredConnections.Remove(monitoredConnection.Key);
                    monitoredConnection.Key.ConnectionStateChanged -= OnMonitoredConnectionChanged;
                }
            }
        }

        /// <summary>
        /// Clients that implement IBlockingShutdown are shut down before being disposed. All
        /// monitor handlers are detached, and the service-version cache is emptied so a later
        /// reader fetches again.
        /// </summary>
        private void RemoveAllClients()
        {
            foreach (var client in clients.Values)
            {
                var blocking = client as IBlockingShutdown;
                blocking?.Shutdown();
                var disposableClient = client as IDisposable;
                disposableClient?.Dispose();
            }
            foreach (var monitoredConnection in monitoredConnections.Keys)
            {
                monitoredConnection.ConnectionStateChanged -= OnMonitoredConnectionChanged;
            }
            monitoredConnections.Clear();
            clients.Clear();
            serviceVersions.Clear();
        }

        public string GetConfigFileFullPath()
        {
            return serverProxyDescriptor.ConfigFileFullPath;
        }

        public CentralServerSyncResult SyncElements(UserCredentials userCredentials, CancellationToken cancellationToken)
        {
            // A request that is already cancelled throws before any credentials change. Setting
            // the credentials first may start a reconnect in the Upsell or VersionMisMatch states.
            cancellationToken.ThrowIfCancellationRequested();
            SetCredentials(userCredentials);

            // A fresh file transfer client is created for each sync and disposed when the sync
            // returns or throws.
            using (FileTransferClientService fileTransferClientService = factory.CreateFileTransferSingleSiteClient(this))
            {
                var elementsHelper = new ElementsHelper(fileTransferClientService);
                // The handler removes this subscription once progress reaches 100 percent.
                elementsHelper.IncrementProgress += OnElementsHelperIncrementProgress;
                CentralServerSyncResult result = elementsHelper.SyncElements(serverProxyDescriptor.ConfigFileFullPath,
                    serverProxyDescriptor.AbsoluteGartevoRootPath,
                    this,
                    cancellationToken);
                // Both failure results set Offline through the property, which updates the clients
                // and raises ServerStateChanged; any other value throws.
                switch (result)
                {
                    case CentralServerSyncResult.Successful:
                        break;
                    case CentralServerSyncResult.FailedAndLocalDatabaseExists:
                    case CentralServerSyncResult.FailedAndNoLocalDatabaseExists:
                        ServerConnectionState = ServerConnectionState.Offline;
                        break;
                    default:
                        throw new InvalidOperationException("Unknown enum value: " + result);
                }

                return result;
            }
        }

        public void Connect()
        {
            // Each monitor is connected once, even when several clients share it.
            foreach (var monitoredConnection in monitoredConnections.Keys)
            {
                monitoredConnection.Connect();
            }
        }

        public void Exit()
        {
            // Calling this twice, or before the poller was started, does nothing.
            if (configChangePoller == null)
                return;

            ConfigChangePoller poller = configChangePoller;
            // The handler is detached and the field cleared before disposal, so events raised
            // while the poller shuts down no longer reach RefreshServerState.
            poller.SyncStateChanged -= OnConfigChangePollerSyncStateChanged;
            configChangePoller = null;

            poller.Dispose();
        }

        public override string ToString()
        {
            return ServerName;
        }

        public void StartPermissionCheck()
        {
            // Throws through GetBroker if the registered broker is not an ObjectBrokerClient. The
            // profile for this server's id comes from the "UserProfile" service; the broker starts
            // permissioning with the provider before the provider itself starts, and only then is
            // the broker marked authenticated.
            ObjectBrokerClient broker = GetBroker();
            var profile = ServiceProvider.GetObject<OperatorClientProfileDiscoveryService>("UserProfile").GetCurrentProfile(ServerId);
            var securityProvider = new OperatorClientObjectSecurityProvider(profile, broker);
            broker.StartPermissioning(securityProvider);
            securityProvider.Start();
            broker.IsAuthenticated = true;
        }

        private ObjectBrokerClient GetBroker()
        {
            var broker = GetClient<IObjectBroker>() as ObjectBrokerClient;
            if (broker == null)
            {
                throw new InvalidOperationException("broker in this context must be of type ObjectBrokerClient (single site broker)");
            }

            return broker;
        }

        private bool IsSshReconnectAllowed()
        {
            // Only remote user-group credentials allow an SSH reconnect; any other credentials,
            // including null, restart the application and return false.
            var remoteCredentials = Credentials as RemoteUserGroupCredentials;
            if (remoteCredentials == null)
            {
                Logger.WarnFormat("Server Proxy {0}: client authentication at SSH server failed; going to restart.", serverName);
                GuiHost.Application.Restart(Resources.SshClientAuthenticationFailedRestartReason, true);
            }
            else
            {
                return true;
            }

            return false;
        }

        public ISchedule GetLogonSchedule()
        {
            // Returns null for admin groups, for a group that cannot be found, for a group without
            // a logon schedule, and for a schedule id that ScheduleMgr does not know.
            var userGroup = GetClient<IObjectBroker>().GetObjectById(UserGroupId) as UserGroupBaseDataObject;
            if (userGroup != null && !(userGroup is UserGroupAdminDataObject))
            {
                //Admins are allowed to login all the time
                if (userGroup.LogonTaskSchedule != null)
                {
                    ISchedule schedule;
                    if (ServiceProvider.GetObject<IScheduleMgr>("ScheduleMgr").TryGetSchedule(userGroup.LogonTaskSchedule.Id, out schedule))
                    {
                        return schedule;
                    }
                }
                //User groups without schedule can also login every time
            }

            return null;
        }

        /// <summary>
        /// Verify if the logon schedule is active.
        /// </summary>
        /// <param name="scheduleMgr">The ScheduleMgr to verify against. Cannot be null.</param>
        /// <returns>True if the user can logon according the schedule, otherwise false.</returns>
        public bool CheckLogonScheduleForLogon(IScheduleMgr scheduleMgr)
        {
            // A missing schedule manager is logged and the logon is allowed.
            if (scheduleMgr == null)
            {
                Logger.Error("No schedulemgr available to check Logon schedule.");
                return true;
            }

            // An unknown group id leaves userGroup null and ends in the final return true.
            var userGroup = GetClient<IObjectBroker>().GetObjectById(UserGroupId) as UserGroupBaseDataObject;
            if (userGroup is UserGroupAdminDataObject)
            {
                //Admins are allowed to login all the time
                return true;
            }

            if (userGroup != null)
            {
                if (userGroup.LogonTaskSchedule != null)
                {
                    ISchedule schedule;
                    // An assigned schedule that the manager cannot resolve denies the logon,
                    // whereas GetLogonSchedule returns null in the same case.
                    if (scheduleMgr.TryGetSchedule(userGroup.LogonTaskSchedule.Id, out schedule))
                    {
                        // A result of zero or below denies; for example, IsActive returning 0 at
                        // the current UTC time makes this return false.
                        if (schedule.IsActive(DateTime.UtcNow) <= 0)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                //User groups without schedule can also login every time
            }

            return true;
        }

        public void Cleanup()
        {
            // Clients go first, with blocking shutdowns, then the poller, the SSH tunnel and the
            // schedule verifier; ServerConnectionState itself is left unchanged.
            RemoveAllClients();
            Exit();

            if (IsSshConnection)
            {
                CloseSshTunnel();
            }

            if (logonScheduleVerifier != null)
            {
                logonScheduleVerifier.Dispose();
                logonScheduleVerifier = null;
            }

            serverVersion = null;
        }

        public void SetGroupIds(Guid firstUserGroupId, Guid fourEyesPairGroupGuid)
        {
            serverAuthentication.SetGroupIds(firstUserGroupId, fourEyesPairGroupGuid);
        }

        public void RefreshCache()
        {
            foreach (ISingleSiteClient client in clients.Values)
            {
                var proxyWithCache = client as IProxyWithCache;
                if (proxyWithCache != null)
                {
                    // The out value is discarded, so the outcome of each cache refresh is not
                    // checked.
                    proxyWithCache.RefreshCache(out _);
                }
            }
        }

        public IEnumerable<IMobileVideoService> GetAllMvsInstances()
        {
            // Reads every MobileVideoService data object from the broker; Cast throws if one of
            // them does not implement IMobileVideoService.
            return GetClient<IObjectBroker>()[typeof(MobileVideoServiceDataObject)].Cast<IMobileVideoService>();
        }

        public void StartScheduleVerifier(IScheduleVerifierLogOffHandler scheduleVerifierLogOffHandler)
        {
            // Creates and initialises a new verifier on each call and stores it in the field that
            // Dispose and Cleanup release.
            logonScheduleVerifier = new LogonScheduleVerifier(this, scheduleVerifierLogOffHandler);
            logonScheduleVerifier.Init();
        }

        public void StartConfigChangePoller(IConfigChangeRestartHandler configChangeRestartHandler)
        {
            // Only one poller exists at a time; a second call does nothing until Exit clears the
            // field.
            if (configChangePoller != null)
            {
                return;
            }

            // The broker's current configuration id becomes the reference the poller compares
            // against; Guid.Empty is used when no ObjectBrokerClient is registered or reading it
            // fails.
            Guid referenceConfigurationId = TryGetObjectRepositoryVersion();
            configChangePoller = factory.CreateConfigChangePoller(this, configChangeRestartHandler, referenceConfigurationId);
            configChangePoller.SyncStateChanged += OnConfigChangePollerSyncStateChanged;
        }

        private Guid TryGetObjectRepositoryVersion()
        {
            try
            {
                return (GetClient<IObjectBroker>() as ObjectBrokerClient)?.ConfigurationId?? Guid.Empty;
            }
            catch (Exception ex)
            {
                Logger.Error(string.Format("Server Proxy {0}: could not create a temporary object broker in order to check database version", serverName), ex);
                return Guid.Empty;
            }
        }

        private void OnConfigChangePollerSyncStateChanged(object sender, EventArgs e)
        {
            // The client list is traced only when debug logging is on, because building it walks
            // all clients.
            if (Logger.IsDebugEnabled)
            {
                TraceClients();
            }
            RefreshServerState();
        }

        private void TraceClients()
        {
            var output = new StringBuilder();
            foreach (ISingleSiteClient client in Clients)
            {
                output.Append("\n\r\t\t" + client.ClientType?.ToString());
            }

            Logger.DebugFormat("Server {0} (Main={1}), Clients:\n\r{2}",
                ServerName, IsMainServer, output);
        }

        /// <summary>
        /// This method returns the server version if it is known (i.e. the corresponding client is yet initialized).
        /// </summary>
        public Version ServerVersion
        {
            get
            {
                // An explicitly set version takes precedence over the one cached by the server
                // information client.
                return serverVersion ?? GetCachedSoftwareVersionFromServerInformationClient();
            }
            set
            {
                // A copy of the value is stored, and null clears the explicit version.
                serverVersion = value != null ? (Version)value.Clone() : null;
            }
        }

        /// <summary>
        /// Returns null when no server information client is registered or it has no version
        /// cached.
        /// </summary>
        private Version GetCachedSoftwareVersionFromServerInformationClient()
        {
            var serverVersionProvider = this.GetClient<IServerInformationClient>();
            if (serverVersionProvider == null)
            {
                return null;
            }

            Version version;
            if (serverVersionProvider.TryGetSoftwareVersion(out version))
            {
                return version;
            }

            return null;
        }

        public IEnumerable<Version> GetServiceVersions(string serviceName)
        {
            // An empty cache triggers a fetch, which is skipped while offline or shutting down, so
            // the cache can stay empty.
            if (!serviceVersions.Any())
            {
                RefreshServiceVersions();
            }
            List<Version> versions;
            if (serviceVersions.TryGetValue(serviceName, out versions))
            {
                // Returns the cached list instance itself; an unknown service name gets a new
                // empty list.
                return versions;
            }
            return new List<Version>();
        }

        /// <summary>
        /// This method gets the VmsServicePortMapping if the SSH connector is not null.
        /// </summary>
        /// <returns>The VmsServicePortMapping instance.</returns>
        public IVmsServicePortMapping GetVmsServicePortMapping()
        {
            // The mapping is reported only while the connector exists, so the value stored by
            // OpenSshTunnel is hidden once Dispose has cleared sshConnector.
            if (sshConnector == null)
            {
                return null;
            }
            return vmsServicePortMapping;
        }

        #endregion ICentralServerProxy Members

        #region ICentralServerProxyInfo Members
        public ServerConnectionState ServerConnectionState
        {
            get { return serverConnectionState; }
            set
            {
                // Assigning the current value does nothing: no log, no client update and no event.
                if (serverConnectionState != value)
                {
                    ServerConnectionState oldValue = serverConnectionState;
                    string mainString = IsMainServer ? "Main server" : "Network server";
                    Logger.InfoFormat("Server Proxy {0} ({1}): changing connection state from {2} to {3}",
                        serverName,
                        mainString,
                        oldValue,
                        value);

                    serverConnectionState = value;
                    // Clients receive the new state before the service versions are refreshed and
                    // before the event listeners run.
                    RefreshClientsToDisableIfOffline();
                    // Service versions are fetched again only on a transition into an online mode,
                    // not on every change between online states.
                    if (ServerConnectionStateHelper.IsEnteringAnyOnlineMode(value, oldValue))
                    {
                        RefreshServiceVersions();
                    }
                    NotifyServerStateChanged(oldValue, value);

                    Logger.InfoFormat("Server Proxy {0} ({1}): connection state changed from {2} to {3}",
                        serverName,
                        mainString,
                        oldValue,
                        value);
                }
            }
        }

        private void RefreshClientsToDisableIfOffline()
        {
            // Clients are not updated while the application is stopping or stopped.
            if (GuiHost.Application.Status != ApplicationStatus.Stopping &&
                GuiHost.Application.Status != ApplicationStatus.Stopped)
            {
                foreach (ISingleSiteClient client in Clients)
                {
                    client.SetServerConnectionState(serverConnectionState);
                }
            }
        }

        private void RefreshServiceVersions()
        {
            // Only the first client that implements IVersionInformationService is consulted; the
            // loop breaks after it whether or not it returned data.
            if (IsAtLeastPartiallyOnline && !IsShuttingDown)
            {
                foreach (var client in Clients)
                {
                    var versionInformationService = client as IVersionInformationService;
                    if (versionInformationService != null)
                    {
                        // The cache is emptied before the fetch, so a null result leaves it empty
                        // and the next reader tries again.
                        serviceVersions.Clear();
                        var available = versionInformationService.GetAvailableServices();
                        if (available == null)
                        {
                            break;
                        }

                        foreach (var service in available)
                        {
                            var serviceName = service.Name;
                            // After the Clear this branch is reached only when the server lists a
                            // name twice; the later entry then replaces the earlier one.
                            if (serviceVersions.ContainsKey(serviceName))
                            {
                                serviceVersions[serviceName] = service.AvailableVersions.ToList();
                            }
                            else
                            {
                                serviceVersions.TryAdd(serviceName, service.AvailableVersions.ToList());
                            }
                        }

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Sends out notification of the changed state. Adds the Server ID to the event.
        /// </summary>
        /// <param name="oldState">The previous state (before the change).</param>
        /// <param name="newState">The changed state.</param>
        private void NotifyServerStateChanged(ServerConnectionState oldState, ServerConnectionState newState)
        {
            if (ServerStateChanged != null)
            {
                // ServerId is evaluated on each raise, so it reflects the broker registered at
                // that moment.
                ServerStateChanged(this, new ServerConnectionStateChangedEventArgs(ServerId, oldState, newState));
            }
        }
        #endregion ICentralServerProxyInfo Members

        #region Monitored Connections

        /// <summary>
        /// Monitor events call the running-time refresh directly, bypassing the state filter in
        /// RefreshServerState.
        /// </summary>
        private void OnMonitoredConnectionChanged(object sender, EventArgs e)
        {
            RefreshServerStateAtRunningTime();
        }

        /// <summary>
        /// Modifies the server state considering the <see cref="monitoredConnections"/>, version number and SyncState.
        /// </summary>
        private void RefreshServerState()
        {
            // A new proxy (Initializing), Unknown and Offline are left as they are, so AddClients and
            // poller changes do not move such a proxy. Only a monitored connection change, which calls
            // RefreshServerStateAtRunningTime directly, can change it.
            switch (serverConnectionState)
            {
                case ServerConnectionState.OnlineAuthenticated:
                case ServerConnectionState.CdpStateBeingReadFromCentralServer:
                case ServerConnectionState.OnlineNotAuthenticated:
                case ServerConnectionState.CdpStateBeingReadFromCentralServerWhileNotAuthenticated:
                case ServerConnectionState.OnlineConnecting:
                case ServerConnectionState.OnlineReconnecting:
                case ServerConnectionState.OnlineNoData:
                case ServerConnectionState.ExplicitOffline:
                case ServerConnectionState.OnlineAuthenticationFailed:
                case ServerConnectionState.OnlineVersionMisMatch:
                case ServerConnectionState.OnlineNoService:
                case ServerConnectionState.OnlineApplicationMisMatch:
                case ServerConnectionState.OnlineUpsell:
                    RefreshServerStateAtRunningTime();
                    break;

                case ServerConnectionState.Initializing:
                case ServerConnectionState.Unknown:
                    break;

                case ServerConnectionState.Offline:
                    break;

                default:
                    Logger.ErrorFormat("Unknown server connection state {0}", serverConnectionState);
                    break;
            }
        }

        /// <summary>
        /// Refreshes the server connection state based on the monitored connections.
        /// </summary>
        public void RefreshServerStateAtRunningTime()
        {
            LogMonitoredConnections();

            // A forced-offline parent overrides every connection result for proxies that take it
            // into account.
            if (considerForcedOffline && parent.IsForcedOffline)
            {
                ServerConnectionState = ServerConnectionState.ExplicitOffline;
                return;
            }

            // With no data-connection monitors registered, the result stays Connected.
            MonitoredConnectionState monitoredDataConnectionState = AggregateMonitoredConnectionStates(ConnectionType.DataConnection);
            ServerConnectionState serviceRequestedState;
            switch (monitoredDataConnectionState)
            {
                case MonitoredConnectionState.Connected:
                    // The direct cast throws if the registered version client is of another type.
                    // The version client is switched to OnlineNotAuthenticated before
                    // IsInCompatibilityMode queries it.
                    var versionServiceClient = (VersionInformationServiceClient)GetClient<IVersionInformationService>();
                    if (versionServiceClient != null)
                    {
                        versionServiceClient.SetServerConnectionState(ServerConnectionState.OnlineNotAuthenticated);
                    }
                    else
                    {
                        Logger.WarnFormat("[{0}] Could not obtain VersionService implementation! Cannot set enabled!", ServerName);
                    }
                    // A server that lacks an expected service, or offers only older versions of
                    // it, is treated as online but not authenticated.
                    serviceRequestedState = IsInCompatibilityMode()
                        ? ServerConnectionState.OnlineNotAuthenticated
                        : ServerConnectionState.OnlineAuthenticated;
                    break;

                case MonitoredConnectionState.Connecting:
                case MonitoredConnectionState.ReadOnly:
                    serviceRequestedState = ServerConnectionState.OnlineConnecting;
                    break;

                case MonitoredConnectionState.ConnectionAttemptFailed:
                    serviceRequestedState = ServerConnectionState.OnlineReconnecting;
                    break;

                case MonitoredConnectionState.NotConnected:
                    serviceRequestedState = ServerConnectionState.OnlineNoData;
                    break;

                case MonitoredConnectionState.AuthenticationFailed:
                    serviceRequestedState = ServerConnectionState.OnlineAuthenticationFailed;
                    break;

                case MonitoredConnectionState.VersionMisMatch:
                    serviceRequestedState = ServerConnectionState.OnlineVersionMisMatch;
                    break;

                case MonitoredConnectionState.NoService:
                    serviceRequestedState = ServerConnectionState.OnlineNoService;
                    break;

                case MonitoredConnectionState.DeactivatedConnection:
                    serviceRequestedState = ServerConnectionState.OnlineApplicationMisMatch;
                    break;

                case MonitoredConnectionState.NeedsUpsell:
                    serviceRequestedState = ServerConnectionState.OnlineUpsell;
                    break;

                default:
                    throw new ArgumentException("monitoredConnectionsOnline");
            }

            // The poller field is read once into a local, so the checks below use the same poller
            // even if Exit clears the field meanwhile.
            ConfigChangePoller checkTask = configChangePoller;
            var isConfigInSync = true;
            if (checkTask != null)
            {
                isConfigInSync = checkTask.IsConfigurationInSync;
                if (checkTask.ServerVersion != null)
                {
                    // A version reported by the poller replaces the stored server version.
                    ServerVersion = checkTask.ServerVersion;
                }
            }

            // Without a poller the configuration counts as in sync. For example, a connected,
            // fully compatible server whose poller reports IsConfigurationInSync false ends in
            // CdpStateBeingReadFromCentralServer instead of OnlineAuthenticated.
            switch (serviceRequestedState)
            {
                case ServerConnectionState.OnlineAuthenticated:
                    ServerConnectionState = isConfigInSync
                        ? serviceRequestedState
                        : ServerConnectionState.CdpStateBeingReadFromCentralServer;
                    break;

                case ServerConnectionState.OnlineNotAuthenticated:
                    ServerConnectionState = isConfigInSync
                        ? serviceRequestedState
                        : ServerConnectionState.CdpStateBeingReadFromCentralServerWhileNotAuthenticated;
                    break;

                default:
                    ServerConnectionState = serviceRequestedState;
                    break;
            }
        }

        private bool IsInCompatibilityMode()
        {
            // With an empty cache the version client is asked directly, without filling the cache.
            // A missing client or a null answer counts as compatibility mode.
            if (!serviceVersions.Any())
            {
                IVersionInformationService versionInformationClient = GetClient<IVersionInformationService>();
                if (versionInformationClient == null)
                {
                    return true;
                }

                var available = versionInformationClient.GetAvailableServices();
                if (available == null)
                {
                    return true;
                }

                // Only the highest offered version of each service counts. For example, an
                // expected 2.0 against offered 1.0 and 1.5 gives 1.5 < 2.0, so this returns true;
                // services the server offers beyond the expected ones are ignored.
                var versions = available.ToDictionary(k => k.Name, v => v.AvailableVersions.Max());
                return ExpectedServiceVersions.Any(expected =>
                    !versions.TryGetValue(expected.Key, out Version currentAvailableVersion)
                    || expected.Value > currentAvailableVersion);
            }

            Dictionary<string, Version> highestVersions = serviceVersions.ToDictionary(v => v.Key, v => v.Value.Max());

            return ExpectedServiceVersions.Any(expected =>
                !highestVersions.TryGetValue(expected.Key, out Version currentAvailableVersion)
                || expected.Value > currentAvailableVersion);
        }

        /// <summary>
        /// Logs the monitored connections to the text trace.
        /// </summary>
        private void LogMonitoredConnections()
        {
            // A non-critical exception while tracing is swallowed so that the state refresh
            // continues; critical exceptions are rethrown.
            try
            {
                foreach (IMonitoredConnection monitoredConnection in monitoredConnections.Keys)
                {
                    Logger.DebugFormat("Server Proxy {0}: Connection Monitor {1, -18} ConnectionState = {2} ", serverName, monitoredConnection.DebugName, monitoredConnection.ConnectionState);
                }
            }
#pragma warning disable S2221 // Exceptions should not be caught when not required by called methods
            catch (Exception ex)
            {
                if (Logger.IsDebugEnabled)
                {
                    var message = string.Format("Caught {0} while trying to log the ConnectionState of the monitored connections. Exception.Message: {1}",
                                                ex.GetType(), ex.Message);
                    Logger.Debug(message, ex);
                }
                if (ex.IsCritical())
                {
                    throw;
                }
            }
#pragma warning restore S2221 // Exceptions should not be caught when not required by called methods
        }

        /// <summary>
        /// Returns the list of monitored connections as formatted strings.
        /// </summary>
        /// <returns>The list of monitored connections as formatted strings.</returns>
        internal List<string> ReportMonitoredConnectionsStatus()
        {
            var listOfReportedConnections = new List<string>();

            try
            {
                foreach (IMonitoredConnection monitoredConnection in monitoredConnections.Keys)
                {
                    listOfReportedConnections.Add(String.Format("{0, -18} ConnectionState = {1}", monitoredConnection.DebugName, monitoredConnection.ConnectionState));
                }
            }
#pragma warning disable S2221 // Exceptions should not be caught when not required by called methods
            catch (Exception ex)
            {
                // On failure the entries gathered so far are kept, and a marker entry saying the
                // list is incomplete is appended.
                listOfReportedConnections.Add(string.Format("(The list is incomplete! Caught {0} while enumerating the monitored connections. Message: {1})",
                                              ex.GetType(), ex.Message));
                if (Logger.IsDebugEnabled)
                {
                    var message = string.Format("Caught {0} while creating a list of the ConnectionState of the monitored connections. Exception.Message: {1}",
                                                ex.GetType(), ex.Message);
                    Logger.Debug(message, ex);
                }
                if (ex.IsCritical())
                {
                    throw;
                }
            }
#pragma warning restore S2221 // Exceptions should not be caught when not required by called methods

            return listOfReportedConnections;
        }

        /// <summary>
        /// Calculates the relative states of the monitored connections of the given type as one aggregated state.
        /// </summary>
        /// <returns>
        /// The aggregated connection state.
        /// </returns>
        private MonitoredConnectionState AggregateMonitoredConnectionStates(ConnectionType connectionType)
        {
            // Starts at Connected (priority 0), and any data-connection monitor in a worse state
            // replaces it. For example, Connecting (2) and AuthenticationFailed (5) aggregate to
            // AuthenticationFailed. Passing AllConnections skips every monitor and yields
            // Connected.
            MonitoredConnectionState monitoredDataConnectionState = MonitoredConnectionState.Connected;
            foreach (IMonitoredConnection monitoredConnection in monitoredConnections.Keys)
            {
                if (connectionType == ConnectionType.AllConnections || connectionType != monitoredConnection.ConnectionType)
                {
                    continue;
                }

                MonitoredConnectionState connectionState = monitoredConnection.ConnectionState;

                if (GetPriority(connectionState) > GetPriority(monitoredDataConnectionState))
                {
                    monitoredDataConnectionState = connectionState;
                }
            }

            return monitoredDataConnectionState;
        }

        private static int GetPriority(MonitoredConnectionState monitoredConnectionState)
        {
            // A higher number means a worse state, so the worst connection decides the aggregate;
            // any state not listed throws.
            switch (monitoredConnectionState)
            {
                case MonitoredConnectionState.Connected:
                    return 0;
                case MonitoredConnectionState.ReadOnly:
                    return 1;
                case MonitoredConnectionState.Connecting:
                    return 2;
                case MonitoredConnectionState.NotConnected:
                    return 3;
                case MonitoredConnectionState.ConnectionAttemptFailed:
                    return 4;
                case MonitoredConnectionState.AuthenticationFailed:
                    return 5;
                case MonitoredConnectionState.VersionMisMatch:
                    return 6;
                case MonitoredConnectionState.NoService:
                    return 7;
                case MonitoredConnectionState.DeactivatedConnection:
                    return 8;
                case MonitoredConnectionState.NeedsUpsell:
                    return 9;
            }

            throw new ArgumentOutOfRangeException("monitoredConnectionState");
        }

        #endregion Monitored Connections

        #region IProgressIncrementer Members

        private void OnElementsHelperIncrementProgress(object sender, ProgressEventArgs e)
        {
            // Progress at or above 100 percent detaches this handler, so a helper's later events
            // are not forwarded; the sender must be an IProgressIncrementer.
            if (e.Percentage >= 100)
            {
                ((IProgressIncrementer)sender).IncrementProgress -= OnElementsHelperIncrementProgress;
            }

            RaiseProgressEvent(e.ServerName, e.Percentage);
        }

        public event EventHandler<ProgressEventArgs> IncrementProgress;

        private void RaiseProgressEvent(string name, double percentage)
        {
            // The handler is copied to a local so an unsubscribe between the null check and the
            // call cannot cause a null invocation.
            EventHandler<ProgressEventArgs> handler = IncrementProgress;

            if (handler != null)
            {
                handler(this, new ProgressEventArgs(name, percentage));
            }
        }
        #endregion
    }
}

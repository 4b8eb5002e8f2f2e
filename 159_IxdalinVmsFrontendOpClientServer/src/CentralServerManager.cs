using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Ixdalin.Configuration;
using Ixdalin.HostApplication.Api;
using Ixdalin.HostApplication.Api.Support;
using Ixdalin.HostApplication.Api.Time;
using Ixdalin.HostApplication.ApiHost;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Remoting.Interfaces;
using Ixdalin.Utilities;
using Ixdalin.Vms.Core;
using IServerIdProvider = Ixdalin.Vms.Frontend.OpClient.Communication.IServerIdProvider;
using AuthenticationResult = Ixdalin.Vms.Core.AuthenticationResult;
using RemoteUserGroupCredentials = Ixdalin.Vms.Core.RemoteUserGroupCredentials;
using Ixdalin.Vms.Core.UserAuthenticationCommon;
using Ixdalin.Vms.Core.UserAuthenticationLdap;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Frontend.OpClient.Remoting;
using Ixdalin.Vms.Frontend.OpClient.Remoting.SingleSiteClient;
using Ixdalin.Vms.Frontend.OpClient.StateService;
using Ixdalin.Vms.Frontend.OpClient.Wcf;
using Ixdalin.Vms.InactivityLogoff;
using Ixdalin.Vms.Shared.LogbookWriter;
using Ixdalin.Vms.Shared.ScheduleManager;
using Ixdalin.Vms.Shared.ScheduleManagerService;
using Ixdalin.Vms.Shared.UserService;
using ObjectRepository;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.MultisiteServer;
using ObjectRepository.Packages.SystemSettings;
using ObjectRepository.Packages.Trees;
using ObjectRepository.Packages.UserManagement;
using ObjectRepository.Types;
using ObjectRepository.Vms.Network;
using log4net;
using Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess;
using Ixdalin.Vms.Shared.WebServices.Contracts.VersionInformation;
using Ixdalin.Vms.Shared.WebServices.Contracts.ServerInformation;
using Ixdalin.Vms.Shared.WebServices.Contracts.Shared;
using Ixdalin.Vms.Shared.WebServices.Contracts.UserPreferences;
using ArgumentGuard = Ixdalin.Infrastructure.ArgumentGuard.ArgumentGuard;
using ConfigurationMode = Ixdalin.Configuration.ConfigurationMode;
using ModelServerAccessDataObject = ObjectRepository.Packages.UserManagement.ServerAccessDataObject;
using PortMappingAddressTranslator = ObjectRepository.Vms.Network.PortMappingAddressTranslator;
using UserGroupType = ObjectRepository.Packages.Core.UserGroupType;
using ServiceProvider = Ixdalin.IoCServiceProvider.ServiceProvider;
using ServerSettingsDataObject = ObjectRepository.Packages.SystemSettings.PortMappingSettingsDataObject;
using Timer = System.Threading.Timer;
using MessageBox = Ixdalin.HostApplication.GuiHost.MessageBox;

namespace Ixdalin.Vms.Frontend.OpClient.ServerManagement
{
    /// <summary>
    /// Information about a CentralServer.
    /// </summary>
    public class CentralServerManager : ICentralServerManager, IMultisiteConnectionMonitor, ICentralServerManagerInfo, IDisposable, IProgressIncrementer
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(CentralServerManager));

        /// <summary>
        /// Name of the folder where the <see cref="OperatorClientConfigurationFileName"/> is located in.
        /// This folder is directly under the <see cref="GartevoRootPath"/>.
        /// </summary>
        public const string OperatorClientConfigurationFolderName = "OpClientConfiguration";

        /// <summary>
        /// Name of the file for the OperatorClient configuration.
        /// </summary>
        public const string OperatorClientConfigurationFileName = "OperatorClient.Elements.gartevo";

        private const string RootForFiles = @"Ixdalin\VMS";

        private ICentralServerProxy _mainServer;
        private readonly NameAndIdLookupTable<ICentralServerProxy> _proxies = new NameAndIdLookupTable<ICentralServerProxy>();
        private readonly ICentralServerProxyFactory _centralServerProxyFactory;
        private readonly MultisiteStatusProvider _multisiteStatusProvider;
        private readonly ISshPortAllocator _sshPortAllocator;
        private readonly ITimeZoneService _timeZoneService;
        private readonly Version _clientVersion;
        private readonly string _computerName;
        private IServerIdProvider _serverIdProvider;
        private Timer _serverStateLoggerTimer;
        private bool _isForcedOffline;
        private readonly Dictionary<Type, IMultisiteClient> _multisiteClients = new Dictionary<Type, IMultisiteClient>();
        private readonly Dictionary<string, NetworkServerProxyInformation> _networkServers = new Dictionary<string, NetworkServerProxyInformation>();
        private readonly OpClientRemotingService _remotingService;
        private readonly object _proxiesModificationSync = new object();
        private InactivityMonitor _monitor;
        private Func<CancellationToken> _getSyncElementsCancellationTokenFunc;
        private int _initilizedServerCount;
        private bool _isMainServerOffline;

        /// <summary>
        /// The event is generated after the connection state to the main server has changed.
        /// </summary>
        public event EventHandler<ServerConnectionStateChangedEventArgs> MainServerConnectionChanged;

        /// <summary>
        /// The event is generated after the connection state to any server has changed.
        /// </summary>
        public event EventHandler<ServerConnectionStateChangedEventArgs> AnyServerConnectionStateChanged;

        /// <summary>
        /// Constructor of the CentralServerManager. Each client must be added to the CentralServerManager.
        /// </summary>
        /// <param name="multisiteClientsToAdd">The clients used with MultisiteProxies.</param>
        /// <param name="centralServerProxyFactoryToSet">The factory to create centralserverproxies and the singlesite clients.</param>
        /// <param name="multisiteStatusProvider">Controls who to display on the splash screen.</param>
        /// <param name="timeZoneService">Holds the time zone information of all connected servers.</param>
        /// <param name="sshPortAllocator">Port allocator used for SSH communication.</param>
        public CentralServerManager(IEnumerable<IMultisiteClient> multisiteClientsToAdd, 
                                    ICentralServerProxyFactory centralServerProxyFactoryToSet, 
                                    MultisiteStatusProvider multisiteStatusProvider,
                                    ITimeZoneService timeZoneService,
                                    ISshPortAllocator sshPortAllocator)
        {
            ArgumentGuard.VerifyNullObject(timeZoneService, "timeZoneService");
            ArgumentGuard.VerifyNullObject(sshPortAllocator, "sshPortAllocator");
            ArgumentGuard.VerifyNullObject(multisiteClientsToAdd, "multisiteClientsToAdd");
            ArgumentGuard.VerifyNullObject(multisiteStatusProvider, "multisiteStatusProvider");
            ArgumentGuard.VerifyNullObject(centralServerProxyFactoryToSet, "centralServerProxyFactoryToSet");

            _centralServerProxyFactory = centralServerProxyFactoryToSet;
            _multisiteStatusProvider = multisiteStatusProvider;
            _sshPortAllocator = sshPortAllocator;
            _timeZoneService = timeZoneService;
            _clientVersion = Assembly.GetExecutingAssembly().GetName().Version;

            if (multisiteClientsToAdd != null)
            {
                foreach (var client in multisiteClientsToAdd)
                {
                    // Keyed by client type. Two clients with the same type make Dictionary.Add
                    // throw ArgumentException.
                    _multisiteClients.Add(client.ClientType, client);
                }
            }

            try
            {
                _computerName = Environment.MachineName;
            }
            catch (Exception ex)
            {
                Logger.Warn("The attempt to retrieve the computer name failed with an exception.", ex);
                // An empty name makes ContinueLogonAfterSuccessfulMainServerAuthentication send an
                // empty logon message.
                _computerName = string.Empty;
            }

            _remotingService = new OpClientRemotingService();
        }

        /// <summary>
        /// Root folder for all server related files.
        /// </summary>
        public static string GartevoRootPath
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), RootForFiles);
            }
        }

        /// <summary>
        /// Flag to access the disposed internal state.
        /// </summary>
        protected bool IsDisposed { get; private set; }

        /// <summary>
        /// Disposing this object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposing this object.
        /// </summary>
        /// <param name="disposing">Execution controller.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (IsDisposed)
            {
                return;
            }

            try
            {
                if (disposing)
                {
                    // Only proxies with available configuration are disposed here.
                    foreach (var server in AllServersWithAvailableConfig)
                    {
                        server.Dispose();
                    }

                    if (_serverStateLoggerTimer != null)
                    {
                        _serverStateLoggerTimer.Dispose();
                        _serverStateLoggerTimer = null;
                    }

                    if (_monitor != null)
                    {
                        _monitor.Dispose();
                    }
                }
            }
            finally
            {
                // Set in finally, so a failure while disposing still marks the object as disposed
                // and a second call returns at once.
                IsDisposed = true;
            }
        }

        /// <summary>
        /// The event is generated after a server has been added.
        /// </summary>
        public event EventHandler<ServerAddedEventArgs> ServerAdded;

        /// <summary>
        /// All servers have been initialized.
        /// </summary>
        public event EventHandler AllServersInitialized;

        /// <summary>
        /// Current client-version
        /// </summary>
        public Version CurrentClientVersion
        {
            get
            {
                return _clientVersion;
            }
        }

        /// <summary>
        /// Current user credentials
        /// </summary>
        public UserCredentials MainServerCredentials
        {
            get
            {
                return MainServer.Credentials;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is forced offline mode.
        /// </summary>
        public bool IsForcedOffline
        {
            get
            {
                return _isForcedOffline;
            }

            set
            {
                // Network servers are refreshed only when the flag actually changes.
                if (_isForcedOffline != value)
                {
                    _isForcedOffline = value;

                    RefreshServersStates();
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether is OpClient in offline mode.
        /// </summary>
        public bool IsOpclientOfflineMode
        {
            get
            {
                // Only the first directive targeting the user's group is read; HandleOfflineMode
                // applies the same rule.
                var userGroupId = _mainServer.OperatorClientUserProfile.UserGroupId;

                var objectBroker = _mainServer.GetClient<IObjectBroker>();
                var userGroupBaseDataObject = objectBroker.GetObjectById<UserGroupBaseDataObject>(userGroupId);

                return ((UserGroupDirectiveObject)objectBroker[typeof(UserGroupDirectiveObject)].Filter("Target", new object[] { userGroupBaseDataObject }).GetFirst()).OpClientOfflineModeEnabled;
            }
        }

        private void OnMainServerStateChanged(object sender, ServerConnectionStateChangedEventArgs eventArgs)
        {
            ArgumentGuard.VerifyNullObject(eventArgs, "eventArgs");

            RefreshForcedOfflineMode();
            NotifyMainServerStateChanged(eventArgs);
        }

        /// <summary>
        /// Only two states change the flag. ServerNotValidAfterSstoComparison forces offline, and
        /// any at least partially online state clears it. All other states leave it as it was.
        /// </summary>
        private void RefreshForcedOfflineMode()
        {
            var serverConnectionState = _mainServer.ServerConnectionState;

            if (serverConnectionState == ServerConnectionState.ServerNotValidAfterSstoComparison)
            {
                IsForcedOffline = true;
            }
            else if (serverConnectionState.IsAtLeastPartiallyOnline())
            {
                IsForcedOffline = false;
            }
        }

        /// <summary>
        /// The main server is excluded so that it is not refreshed twice.
        /// </summary>
        private void RefreshServersStates()
        {
            foreach (var server in AllServersWithAvailableConfig)
            {
                // MainServer states are refreshed in CentralServerManager.RefreshMainServerStateAtRunningTime
                if (server != _mainServer)
                {
                    server.RefreshServerStateAtRunningTime();
                }
            }
        }

        private void OnAnyServerStateChanged(object sender, ServerConnectionStateChangedEventArgs eventArgs)
        {
            ArgumentGuard.VerifyNullObject(eventArgs, "eventArgs");

            NotifyAnyServerStateChanged(eventArgs);
        }
        
        private void NotifyMainServerStateChanged(ServerConnectionStateChangedEventArgs eventArgs)
        {
            var handler = MainServerConnectionChanged;
            if (handler != null)
            {
                handler(this, eventArgs);
            }
        }

        private void NotifyAnyServerStateChanged(ServerConnectionStateChangedEventArgs eventArgs)
        {
            var handler = AnyServerConnectionStateChanged;
            if (handler != null)
            {
                handler(this, eventArgs);
            }
        }

        /// <summary>
        /// Gets the server that has the given name.
        /// </summary>
        /// <param name="serverName">The name of a server registered at this manager.</param>
        /// <returns>Attributes which are dependent on the server.</returns>
        public ICentralServerProxy TryGetServer(string serverName)
        {
            return _proxies.FindByName(serverName);
        }

        /// <summary>
        /// Gets the server that has the given id.
        /// </summary>
        /// <param name="serverId">The id of a server registered at this manager.</param>
        /// <returns>Attributes which are dependent on the server.</returns>
        public ICentralServerProxy TryGetServer(Guid serverId)
        {
            return _proxies.FindById(serverId);
        }

        /// <summary>
        /// Gets a list with centralserverproxyinfo information
        /// </summary>
        public IList<ICentralServerProxyInfo> AllServersInfoWithAvailableConfig => AllServersWithAvailableConfig.Cast<ICentralServerProxyInfo>().ToList();

        /// <summary>
        /// Gets the server with the name that was specified in the server.txt-file in the installation folder during startup of the OpClient.
        /// </summary>
        public ICentralServerProxy MainServer => _mainServer;

        /// <summary>
        /// Gets a list of all known servers including the main server if its configuration is available.
        /// </summary>
        public IList<ICentralServerProxy> AllServersWithAvailableConfig 
        {  
            get
            {
                // Servers in ConfigurationNotAvailable or Unknown state are excluded. Dispose,
                // Cleanup, DisconnectFromAllServers and the state logger therefore do not see
                // them.
                return
                    _proxies.Values
                        .Where(p => p.ServerConnectionState != ServerConnectionState.ConfigurationNotAvailable
                                    && p.ServerConnectionState != ServerConnectionState.Unknown)
                        .ToList();
            }
        }

        /// <summary>
        /// Returns whether or not the "Inactivity Log Off"-Mechanism was initialized.
        /// </summary>
        public bool IsInactivityLogoffEnabled => _monitor != null;

        /// <summary>
        /// Gets all servers with a given set of connection states. If no states are given, all servers are returned.
        /// </summary>
        /// <returns>A filtered list of servers.</returns>
        public IList<ICentralServerProxy> GetServers(params ServerConnectionState[] serverConnectionStates)
        {
            // Null or an empty argument returns all proxies. Otherwise results follow the order of
            // the given states, and a repeated state adds the same proxies again.
            if (serverConnectionStates == null || serverConnectionStates.Length == 0)
            {
                return _proxies.Values;
            }

            var result = new List<ICentralServerProxy>();

            foreach (var state in serverConnectionStates)
            {
                var state1 = state;
                result.AddRange(
                    _proxies.Values.Where(p => p.ServerConnectionState == state1));
            }

            return result;
        }

        /// <summary>
        /// Gets all the server names of all known servers and any unauthorized servers including the main server.
        /// </summary>
        /// <returns>A list of server names.</returns>
        public IList<string> GetAllServerNamesWithAvailableConfig()
        {
            var result = new List<string>();
            foreach (var server in AllServersWithAvailableConfig)
            {
                result.Add(server.ServerName);
            }

            return result;
        }

        /// <summary>
        /// Returns the server name of the main server. 
        /// </summary>
        public string MainServerName => _mainServer == null ? null : _mainServer.ServerName;

        /// <summary>
        /// Returns the id of the main server.
        /// </summary>
        public Guid MainServerId => _mainServer.ServerId;

        /// <summary>
        /// Gets the <see cref="ICentralServerProxyInfo"/> of the MainServer.
        /// </summary>
        public ICentralServerProxyInfo MainServerInfo
        {
            get
            {
                return this.MainServer;
            }
        }

        /// <summary>
        /// Returns the serverId that belongs to the given serverName.
        /// </summary>
        /// <param name="serverName">the name of the Server that is used as key in the dictionary</param>
        /// <returns></returns>
        public Guid GetServerId(string serverName)
        {
            return _proxies.GetByName(serverName).ServerId;
        }

        public ISshPortAllocator SshPortAllocator => _sshPortAllocator;

        /// <summary>
        /// Returns the serverName that belongs to the given serverId.
        /// </summary>
        /// <param name="serverId">the id of the Server that is used as key in the dictionary</param>
        /// <returns></returns>
        public string GetServerName(Guid serverId)
        {
            return _proxies.GetById(serverId).ServerName;
        }

        /// <summary>
        /// Returns the serverNameForConnection that belongs to the given serverId.
        /// </summary>
        /// <param name="serverId">the id of the Server that is used as key in the dictionary</param>
        /// <returns></returns>
        public string GetServerNameForConnection(Guid serverId)
        {
            return _proxies.GetById(serverId).ServerNameForConnection;
        }

        /// <summary>
        /// Returns the server name that should be displayed together with the server's id.
        /// This can be unknown if the configuration is not available.
        /// </summary>
        /// <param name="serverId">Server id.</param>
        /// <returns>A server name or empty string if not known.</returns>
        public string GetServerDisplayName(Guid serverId)
        {
            return _proxies.GetById(serverId).ServerDisplayName;
        }

        /// <summary>
        /// Tries to returns the <see cref="ICentralServerProxyInfo"/> instance of the given serverId.
        /// </summary>
        /// <param name="serverId">the id of the <see cref="ICentralServerProxyInfo"/> that is used as key in the dictionary</param>
        /// <param name="centralServerProxyInfo">the <see cref="ICentralServerProxyInfo"/> of the serverId</param>
        /// <returns></returns>
        public bool TryGetServerInfo(Guid serverId, out ICentralServerProxyInfo centralServerProxyInfo)
        {
            centralServerProxyInfo = _proxies.FindById(serverId);
            return centralServerProxyInfo != null;
        }

        /// <summary>
        /// Returns connection state of at least one server is online or degraded or forced offline.
        /// </summary>
        /// <returns>True if one server is connected or degraded</returns>
        public bool IsAtLeastOneServerConnected
        {
            // Uses IsAtLeastPartiallyOnline. IsAtLeastOneServerConnectedAndInSync below instead
            // accepts only Online or Degraded.
            get { return _proxies.Values.Any(server => server.ServerConnectionState.IsAtLeastPartiallyOnline()); }
        }

        /// <summary>
        /// Returns whether the main server is online or degraded.
        /// </summary>
        /// <returns>True if the main server is connected or degraded and false otherwise.</returns>
        public bool IsMainServerConnected
        {
            get { return MainServer.ServerConnectionState.IsAtLeastPartiallyOnline(); }
        }

        /// <summary>
        /// Returns connection state of at least one server is online or degraded.
        /// </summary>
        /// <returns>True if one server is online or degraded</returns>
        public bool IsAtLeastOneServerConnectedAndInSync
        {
            get { return _proxies.Values.Any(server => server.ServerConnectionState == ServerConnectionState.Online || server.ServerConnectionState == ServerConnectionState.Degraded); }
        }

        /// <summary>
        /// Gets the current serverconnectionstate of the mainserver.
        /// </summary>
        public ServerConnectionState MainServerServerConnectionState()
        {
            return MainServer.ServerConnectionState;
        }

        /// <summary>
        /// Returns state from given server. 
        /// </summary>
        /// <returns></returns>
        public ServerConnectionState GetServerConnectionState(Guid serverId)
        {
            return _proxies.GetById(serverId).ServerConnectionState;
        }

        /// <summary>
        /// Create and returns INoTouchDeployment client.
        /// </summary>
        /// <returns>Returns the INoTouchDeployment client.</returns>
        public INoTouchDeployment GetNoTouchDeploymentClient()
        {
            if (_mainServer == null)
            {
                throw new InvalidOperationException("MainServer not set. Invalid State of CentralServerManager.");
            }

            // This is not supported for SSH connections.
            if (MainServer.IsSshConnection)
            {
                return null;
            }

            var url = string.Format(CultureInfo.InvariantCulture, @"tcp://{0}:{1}/", MainServer.ServerNameForConnection, GartevoPorts.PureRemotingCentralServerPort);
            return _remotingService.GetUnauthenticatedObject(typeof(INoTouchDeployment), url, "NoTouchDeploymentService.rem") as INoTouchDeployment;
        }

        /// <summary>
        /// Closes all proxies connection if any login fails
        /// </summary>
        /// <returns>Closes all proxies connection</returns>
        public void ExitProxies()
        {
            foreach (var proxy in _proxies.Values)
            {
                proxy.Exit();
            }
        }

        /// <summary>
        /// Connects a single site client to its multisite site.
        /// </summary>
        /// <param name="centralServerProxy">The proxy to which the SingleSiteClient belongs.</param>
        /// <param name="singleSiteClient">The SingleSiteClient that needs to be connected to the multisite.</param>
        private void LinkSingleSiteClientToMultisiteClient(ICentralServerProxy centralServerProxy, ISingleSiteClient singleSiteClient)
        {
            foreach (var multisiteClient in _multisiteClients.Values)
            {
                if (singleSiteClient.ClientType == multisiteClient.ClientType)
                {
                    multisiteClient.AddSingleSiteClient(centralServerProxy, singleSiteClient);
                }
            }
        }

        /// <summary>
        /// Performs a cleanup of the main server with all clients.
        /// </summary>
        private void CleanupMainServer()
        {
            if (_mainServer == null)
            {
                return;
            }

            // Multisite links are removed before the proxy itself is cleaned up, so no multisite
            // client keeps a reference to a proxy that has already been cleaned up.
            foreach (var multisiteClient in _multisiteClients.Values)
            {
                multisiteClient.RemoveMainServerClient();
                multisiteClient.RemoveServiceProxy(_mainServer);
            }

            // The server id removal should happen in a cleanup method so no master exceptions happens when we try to remove a server.
            if (_mainServer.ServerId != Guid.Empty)
            {
                // A main server that never obtained an id was never added to the time zone
                // service, so there is nothing to remove.
                _timeZoneService.RemoveServer(_mainServer.ServerId, _mainServer.ServerName);
            }

            // The channel created in SetNewMainServer goes with the main server.
            // GetNoTouchDeploymentClient relies on it.
            _remotingService.DeleteClientChannel();
            _proxies.Remove(_mainServer);
            _mainServer.ServerStateChanged -= OnAnyServerStateChanged;
            _mainServer.ServerStateChanged -= OnMainServerStateChanged;
            _mainServer.Cleanup();
            _mainServer = null;
        }

        /// <summary>
        /// Performs a cleanup of a given centralserverproxy with all clients.
        /// </summary>
        /// <param name="centralServerProxy">the main server or a network server</param>
        private void CleanupNetworkServer(ICentralServerProxy centralServerProxy)
        {
            // Unlike the main server, the time zone entry is removed unconditionally. The same
            // holds for proxies whose id is still Guid.Empty.
            if (centralServerProxy == null)
            {
                return;
            }

            // remove server from timezone service whether it has been added or not.
            _timeZoneService.RemoveServer(centralServerProxy.ServerId, centralServerProxy.ServerName);

            foreach (var multisiteClient in _multisiteClients.Values)
            {
                multisiteClient.RemoveServiceProxy(centralServerProxy);
            }

            _proxies.Remove(centralServerProxy);
            centralServerProxy.ServerStateChanged -= OnAnyServerStateChanged;
            centralServerProxy.Cleanup();
        }

        /// <summary>
        /// Performs a cleanup of the central server manager and its proxies with all clients.
        /// </summary>
        public void Cleanup()
        {
            // Network servers are cleaned up first and the main server last. Proxies in
            // ConfigurationNotAvailable or Unknown state are not visited by this loop.
            foreach (var server in AllServersWithAvailableConfig)
            {
                // The main server has to be cleaned up separately
                if (server == _mainServer)
                {
                    continue;
                }

                CleanupNetworkServer(server);
            }

            CleanupMainServer();
        }

        /// <summary>
        /// Gives a name-only proxy entry its server id. A second proxy reporting an id that is
        /// already registered is fatal and throws ServerDoubleEntryException, which
        /// HandleAuthenticationResultOfNetworkServer shows to the user.
        /// </summary>
        private void RegisterServer(string serverName, Guid serverId)
        {
            ICentralServerProxy serverProxy = null;
            // The lookup, remove and re-add must happen as one step. Otherwise two pool threads
            // could both miss the same id and register it twice.
            lock (_proxiesModificationSync)
            {
                var registeredServer = _proxies.FindById(serverId);

                if (registeredServer != null)
                {
                    string serverDoubleEntryMessage = string.Format(CultureInfo.CurrentCulture, Resources.ServerProxyDoubleEntry, registeredServer.ServerName, serverName);
                    Logger.Fatal(serverDoubleEntryMessage);
                    throw new ServerDoubleEntryException(serverDoubleEntryMessage);
                }

                // The proxy was added under its name with no id in ConnectNetworkServerProxy.
                // Removing it and adding it again stores the same instance under both keys.
                serverProxy = _proxies.FindByName(serverName);
                _proxies.Remove(serverProxy);
                _proxies.Add(serverProxy, serverName, serverId);
            }

            // ServerAdded is raised outside the lock, so subscribers may call back into this
            // manager without holding _proxiesModificationSync.
            var handler = ServerAdded;
            if (handler != null)
            {
                handler(this, new ServerAddedEventArgs(serverProxy));
            }
        }

        /// <summary>
        /// Gets the logon schedule from the main server. Must be only called an authenticated main server.
        /// </summary>
        /// <returns>A schedule - not null.</returns>
        public ISchedule GetLogonSchedule()
        {
            return _mainServer.GetLogonSchedule();
        }

        /// <summary>
        /// Gets the schedule manager. It is only used after the complete logon process has finished with success 
        /// see <see cref="ContinueLogonWithScheduleCheck"/>
        /// </summary>
        /// <returns>The schedule manager. Never null.</returns>
        public IScheduleMgr GetScheduleManager()
        {
            return ScheduleMgr.InitializedInstance(_mainServer.GetClient<IObjectBroker>(), _timeZoneService);
        }

        /// <summary>
        /// Returns the multisiteclient for the given clientTypeName.
        /// </summary>
        /// <param name="clientTypeName">a name of an existing client type.</param>
        /// <returns>The multisite client for the given client. Throws if clientTypeName is not a client.</returns>
        public IMultisiteClient GetMultisiteClient(string clientTypeName)
        {
            // Matches Type.FullName exactly. An unknown name throws ArgumentException, whereas the
            // Type overloads throw KeyNotFoundException from the dictionary indexer.
            foreach (var client in _multisiteClients)
            {
                if (client.Key.FullName == clientTypeName)
                {
                    return client.Value;
                }
            }

            throw new ArgumentException("clientTypeName " + clientTypeName + " not found in central server manager",
                "clientTypeName");
        }

        /// <summary>
        /// Gets the multisite client for the given client type.
        /// </summary>
        /// <param name="clientType">An existing client type given by <code>typeof(T)</code>.</param>
        /// <returns>The multisite client for the given client type.</returns>
        public IMultisiteClient GetMultisiteClient(Type clientType)
        {
            return _multisiteClients[clientType];
        }

        /// <summary>
        /// Returns the multisiteclient for the given client type.
        /// </summary>
        /// <typeparam name="T">An existing client type for which the multisite client is requested.</typeparam>
        /// <returns>The multisite client for the given client type.</returns>
        public IMultisiteClient GetMultisiteClient<T>() where T : class
        {
            return _multisiteClients[typeof(T)];
        }

        /// <summary>
        /// Gets the object of type T for the proxy given by the serverId. The object can be a client or a special client interface.
        /// </summary>
        /// <typeparam name="T">client type or special client interface type.</typeparam>
        /// <param name="serverId">The id of the proxy to be queried.</param>
        /// <returns>The client of the queried proxy. Null if it does not exist.</returns>
        public T TryGetSingleClient<T>(Guid serverId) where T : class
        {
            var proxy = _proxies.FindById(serverId);
            return proxy == null ? null : proxy.GetClient<T>();
        }

        /// <summary>
        /// Disconnects from the old main server and creates a new Main server connection with ip address or DNS name it.
        /// </summary>
        /// <param name="remoteIp">The main server ip address or DNS name of the main server.</param>
        /// <param name="getSyncElementsCancellationTokenFuncParam">Function returning token used to stop sync.</param>
        public void SetNewMainServer(string remoteIp, Func<CancellationToken> getSyncElementsCancellationTokenFuncParam)
        {
            // Stored for SyncMainServerElements, which calls it. Calling that method before this
            // one fails on the null delegate.
            _getSyncElementsCancellationTokenFunc = getSyncElementsCancellationTokenFuncParam;

            // Set IPConnection status before setting new MainServer
            ConfigurationMode.SetIpConnection(remoteIp);
            // The connection mode is switched before the old main server is torn down, so cleanup
            // already runs under the new settings.
            ConfigurationMode.Local = true;

            // The old main server is cleaned up even when remoteIp is empty. The argument check
            // below then throws with no main server set.
            if (_mainServer != null)
            {
                CleanupMainServer();
            }

            if (string.IsNullOrEmpty(remoteIp))
            {
                throw new ArgumentException("serverName can not be empty or null");
            }

            if (_mainServer != null)
            {
                throw new InvalidOperationException("Main server already set");
            }

            // The main server's display name is the address itself. It is flagged as main server
            // and not subject to forced offline, and it has no server number.
            var mainServerDescriptor = CreateServerDescriptor(remoteIp, remoteIp, true, false, null);
            // The id provider is bound to the main server's directory and is shared by every
            // network server proxy and client created afterwards.
            _serverIdProvider = new ServerIdProvider(mainServerDescriptor.ServerDirectoryPath);
            _mainServer = _centralServerProxyFactory.CreateNetworkServerProxy(this, mainServerDescriptor, _serverIdProvider);
            // Only main-server events are wired here. OnAnyServerStateChanged is added when the
            // main server is upgraded during logon.
            _mainServer.ServerStateChanged += OnMainServerStateChanged;
            // Creates the remoting client channel; CleanupMainServer deletes it again.
            _remotingService.CreateClientChannel();
        }

        /// <summary>
        /// Authenticates the given credentials at the main server. 
        /// </summary>
        /// <param name="credentials">credentials to authenticate at the main server</param>
        /// <returns>Result of authentication</returns>
        public AuthenticationResult AuthenticateCredentialsAtMainServer(ICredentialProvider credentials)
        {
            // Make sure the main server's data is still offline as it might have changed while clients were starting
            if (_mainServer.ServerConnectionState == ServerConnectionState.ServerNotReachable)
            {
                return AuthenticationResult.ServerNotAvailable;
            }

            var dataAccessClient = (DataAccessServiceClient)CentralServerProxyFactory.CreateDataAccessServiceClient(
                _mainServer,
                credentials);

            return dataAccessClient.ConnectAndAuthenticate();
        }

        /// <summary>
        /// Authenticates the given credentials at the main server.
        /// </summary>
        /// <param name="credentials">credentials to authenticate at the main server</param>
        /// <param name="firstUserGroupGuid">the guid of the userGroup that only includes the user with the given username / pwd or the ldap membership relation of the ldap user</param>
        /// <param name="fourEyesPairGroupGuid">the guid of the fourEyesPairGroup that contains the both members or Guid.Empty, if no fourEyesPairGroup has been found</param>
        /// <param name="userProfileGuid">the guid of the user profile</param>
        /// <returns>Result of authentication and firstUserGroupGuid - the UserGroupId of the user with the given username and pwd or the ldap membership relation of the ldap user</returns>
        public AuthenticationResult AuthenticateAtMainServer(UserCredentials credentials, out Guid firstUserGroupGuid,
                                                             out Guid fourEyesPairGroupGuid,
                                                             out Guid userProfileGuid)
        {
            firstUserGroupGuid = Guid.Empty;
            fourEyesPairGroupGuid = Guid.Empty;
            userProfileGuid = Guid.Empty;

            if (credentials == null)
            {
                Logger.Error("AuthenticateAtMainServer method was called with null-reference for argument credentials!");
                return AuthenticationResult.MissingUserCredentials;
            }

            // An empty user name flags the credentials as invalid before they are stored. They are
            // still set, so later calls see the same credentials.
            _mainServer.CredentialProvider.HasInvalidUserCredentials = (string.IsNullOrEmpty(credentials.UserName));

            _mainServer.SetCredentials(credentials);

            var result = AuthenticationResult.NotAuthenticated;

            // result stays NotAuthenticated for non-SSH servers. The check below lets that value
            // and an SSH Succeeded through, and returns any other tunnel result.
            if (_mainServer.IsSshConnection)
            {
                result = _mainServer.OpenSshTunnel();
            }

            if (result != AuthenticationResult.NotAuthenticated && result != AuthenticationResult.Succeeded)
            {
                Logger.InfoFormat("Main-Server {0}: SSH connection could not be established.", _mainServer.ServerName);

                return result;
            }

            // The tunnel call may succeed while the SSH client is still not connected. That case
            // gets its own result instead of a generic server error.
            if (_mainServer.IsSshConnection && !_mainServer.IsSshClientConnected)
            {
                Logger.InfoFormat("Main-Server {0}: SSH connection could not be established.", _mainServer.ServerName);

                return AuthenticationResult.SshConnectionToServerCannotBeEstablishedDueToRenderingClient;
            }

            // Creating this list first serves on renewal to learn which client types are already
            // present. Those types are removed and the clients are created again, so that no stale
            // client stays registered twice.
            var clients =
                new List<ISingleSiteClient>(
                    _centralServerProxyFactory.CreateClientsForRemoteAuthenticationViaWcf(_mainServer));

            // At renew authentication we already have connected all client once. For avoiding double
            // instantiation and wrong connection state of the clients (e.g. lost remote endpoint) the clients
            // are being removed first of all.
            if (_mainServer.Clients.Any())
            {
                // Clients are removed by type, which is why the first list can be thrown away
                // after this loop.
                foreach (var client in clients)
                {
                    _mainServer.RemoveClient(client.ClientType);
                }

                clients = new List<ISingleSiteClient>(
                    _centralServerProxyFactory.CreateClientsForRemoteAuthenticationViaWcf(_mainServer));
            }

            _mainServer.AddClients(clients);

            Version centralServerVersion;
            // Without a reachable version service the main server is taken as offline. The flag
            // also makes the server information and user preference clients created later start as
            // ServerNotReachable.
            if (!_mainServer.TryGetServerVersion(out centralServerVersion))
            {
                Logger.InfoFormat("Main-Servers {0} IVersionInformation service is not reachable.", _mainServer.ServerName);
                _isMainServerOffline = true;
                _mainServer.Clients.OfType<IVersionInformationService>().Cast<VersionInformationServiceClient>().FirstOrDefault()?.SetServerConnectionState(ServerConnectionState.ServerNotReachable);

                return AuthenticationResult.ServerNotAvailable;
            }

            Logger.InfoFormat("Main-Server {0}: Client-Version is {1}; Server-Version is {2}", 
                _mainServer.ServerName, 
                CurrentClientVersion, 
                centralServerVersion);

            // The server version is stored before authentication, so it is available even when
            // authentication fails.
            _mainServer.ServerVersion = centralServerVersion;

            var dataAccessServiceClient =
                clients.OfType<DataAccessServiceClient>().FirstOrDefault();

            // Without a data access client no authenticated WCF connection can be made, and the
            // result is reported as ServerNotAvailable.
            if (dataAccessServiceClient == null)
            {
                Logger.Fatal("The list of SingleSiteClients created by ICentralServerProxyFactory.CreateClientsForRemoteAuthenticationViaWcf does not contain a DataAccessServiceClient. Therefore, the OperatorClient cannot create an authenticated WCF-connection to the CentralServer!");
                return AuthenticationResult.ServerNotAvailable;
            }

            result = dataAccessServiceClient.ConnectAndAuthenticate();
            Logger.InfoFormat("Main-Server {0}: WCF online authentication result is {1}", MainServer.ServerName, result);

            // The out values are filled only on success with session info. On every other result
            // they stay Guid.Empty, as set at the top.
            if (result == AuthenticationResult.Succeeded && dataAccessServiceClient.AuthenticatedSessionInfo != null)
            {
                var authenticatedSessionInfo = dataAccessServiceClient.AuthenticatedSessionInfo;
                firstUserGroupGuid = authenticatedSessionInfo.FirstUserGroupId;
                var permissionGroupId = authenticatedSessionInfo.PermissionGroupId;
                // A permission group that differs from the user's first group is the four-eyes
                // pair group. If the two are equal, fourEyesPairGroupGuid stays Guid.Empty.
                if (firstUserGroupGuid != permissionGroupId)
                {
                    fourEyesPairGroupGuid = permissionGroupId;
                }

                // LDAP users get no user profile id here; userProfileGuid stays Guid.Empty for
                // them.
                if (!authenticatedSessionInfo.IsLdapUser)
                {
                    userProfileGuid = authenticatedSessionInfo.UserProfileId;
                }
            }
            else
            {
                return result;
            }

            if (!CurrentClientVersion.Equals(centralServerVersion))
            {
                return result;
            }

            var authenticationGroupEntity = dataAccessServiceClient.GetLoggedInUsersGroup();

            if (authenticationGroupEntity != null && authenticationGroupEntity.GroupType == AuthenticationGroupType.MultiSiteUserGroup)
            {
                Logger.InfoFormat("Main-Server {0}: user belongs to multi-site group '{1}' - suppressing GC connection.", MainServer.ServerName, authenticationGroupEntity.DisplayName);
                return result;
            }

            return result;
        }

        /// <summary>
        /// Synchronize the main server elements. Authentication result is returned.
        /// </summary>
        /// <param name="userCredentials">credentials of the user</param>
        /// <returns>authentication result</returns>
        public CentralServerSyncResult SyncMainServerElements(UserCredentials userCredentials)
        {
            // The progress handler is attached before the sync starts, and it detaches itself when
            // 100 % is reported.
            var cancellationToken = _getSyncElementsCancellationTokenFunc();
            // Start observing the progress
            ((IProgressIncrementer)_mainServer).IncrementProgress += OnMainServerProxyIncrementProgress;
            return _mainServer.SyncElements(userCredentials, cancellationToken);
        }

        /// <summary>
        /// Checks whether the configuration file of the main server exists.
        /// </summary>
        public bool ExistsMainServerElements()
        {
            return File.Exists(_mainServer.GetConfigFileFullPath());
        }

        /// <summary>
        /// Opens all main server connections for the given main server. Main server connection is opened async.
        /// The client is returned.
        /// </summary>
        public void CreateMainServerObjectBrokerClient()
        {
            // Create ObjectBroker as early as possible in order to avoid cleanup issues, because
            // closing ObjectBroker client depends on ObjectBroker open state.
            // ObjectBroker cleanup MUST happen inside the UI thread (at the end of the Synchr...-method).
            ObjectBrokerClient objectBroker = _centralServerProxyFactory.CreateObjectBrokerClient(
                _mainServer,
                _serverIdProvider);

            var serverId = objectBroker.ServerId;
            Logger.InfoFormat("Object Broker for Main Server {0} has been opened; serverId: {1}.",
                              _mainServer.ServerName, serverId);

            // Validate if you need to connect using the external address or the real name.
            string externalAddressOrDnsName = GetExternalAddressOrDnsName(objectBroker);
            // The main server counts as remote only when the configured external address or DNS
            // name exactly equals the name used to connect. An empty or missing setting always
            // means local.
            _mainServer.Remote = !string.IsNullOrEmpty(externalAddressOrDnsName) &&
                                 externalAddressOrDnsName.Equals(_mainServer.ServerNameForConnection);

            if (_mainServer.IsSshConnection)
            {
                Logger.InfoFormat("Connecting Main Server \"{0}\" via SSH as remote server.", _mainServer.ServerName);
            }
            else
            {
                // Port-mapping translation is installed only for a remote, non-SSH connection. SSH
                // uses its own port forwardings, added at the end of this method.
                if (_mainServer.Remote)
                {
                    var portMappingAddressTranslator =
                        new PortMappingAddressTranslator(objectBroker.ObjectBroker, _mainServer.ServerNameForConnection);
                    portMappingAddressTranslator.Install();

                    Logger.InfoFormat(
                        "PortMappingAddressTranslator for Main Server {0} has been created and installed.",
                        _mainServer.ServerName);
                }

                Logger.InfoFormat("Connecting Main Server \"{0}\" as \"{1}\" server.", _mainServer.ServerName, _mainServer.Remote ? "remote" : "local");
            }

            // The object broker must be attached before the server information client is created
            // and refreshed below.
            _mainServer.AddClients(new ObjectBrokerClient[] { objectBroker });

            var serverInformationClient = _centralServerProxyFactory.CreateServerInformationClient(_mainServer, _serverIdProvider);

            // Set before RefreshCache, so that the client works from its cache when the earlier
            // version query found the server unreachable.
            if (_isMainServerOffline)
            {
                serverInformationClient.SetServerConnectionState(ServerConnectionState.ServerNotReachable);
            }

            serverInformationClient.RefreshCache(out _);
            _mainServer.AddClients(new IServerInformationClient[] { serverInformationClient });

            if (!serverInformationClient.HasConsistentData())
            {
                // if the local data does not get a valid timezone from the serverInformationClient,
                // the OpClient will not be able to operate and has to end immediately. Thus, the io object broker
                // client is removed again, otherwise removing the server channel would lead to an exception.
                // The main purpose is to protect the MasterExceptions.
                _mainServer.RemoveClient<IObjectBroker>();
                Logger.Warn("ServerInformationClient's cache has an invalid state in order to start the OpClient: TimeZone of server is not available");
                throw new InvalidSynchronizationStateException("ServerInformationClient's cache has an invalid state in order to start the OpClient: TimeZone of server is not available");
            }

            // HasConsistentData has just confirmed that a time zone is present. This is the first
            // point where the main server's time zone is registered with the time zone service.
            var timeZoneInfoOfRemoteServer = TimeZoneInfo.FromSerializedString(serverInformationClient.GetSerializedTimeZoneInfo());
            _timeZoneService.AddServer(_mainServer.ServerId, _mainServer.ServerName, timeZoneInfoOfRemoteServer);

            // Makes the main server's object broker the main-server entry of the ObjectBroker
            // multisite client.
            GetMultisiteClient(typeof(IObjectBroker)).SetMainServerSingleSiteClient(_mainServer, objectBroker);

            // Port forwardings read their configuration through the object broker, so they can
            // only be added after it has been opened.
            if (_mainServer.IsSshConnection)
            {
                IObjectBroker objectRepositoryAccessor = objectBroker.ObjectBroker;

                _mainServer.AddSshPortForwardings(objectRepositoryAccessor);
            }
        }

        /// <summary>
        /// Returns authentication result.
        /// </summary>
        /// <returns></returns>
        public AuthenticationResult CheckLocallyMainServerCredentials(UserCredentials combinedCredentials, out UserDataObject userDo, out CoreDataUserGroup userGroup1Do, out bool isLdapUser, out FourEyesPair fourEyesPair, out CoreDataUserGroup userGroup2Do)
        {
            var dataBroker = _mainServer.GetClient<IObjectBroker>();
            var ldapAuthenticator = new UserAuthenticationLdap(dataBroker);
            IUserProfileCache userProfileCache = new NullUserProfileCache(dataBroker);

            return
                AuthenticationHelper.PerformAuthenticateWithCombinedCredentials(
                    AuthenticationMode.Clear, combinedCredentials,
                    ldapAuthenticator,
                    dataBroker, userProfileCache,
                    out userDo,
                    out userGroup1Do, out isLdapUser, out fourEyesPair, out userGroup2Do);
        }

        /// <summary>
        /// Continue logon with the schedule check. Returns true if logon is possible and schedule allows logon, otherwise false.
        /// With true as result <code>ContinueLogonAfterSuccessfulMainServerAuthentication</code> must be called afterwards.
        /// With false as result the AccessManagers need to be cleaned up.
        /// </summary>
        /// <param name="credentials">credentials</param>
        /// <param name="firstUserGroupId">UserGroup id</param>
        /// <param name="fourEyesPairGroupGuid">Guid of 4eyes pair group</param>
        /// <returns>true if logon is possible; otherwise false.</returns>
        public bool ContinueLogonWithScheduleCheck(UserCredentials credentials, Guid firstUserGroupId, Guid fourEyesPairGroupGuid)
        {
            if (credentials == null)
            {
                throw new ArgumentException("Specify authenticationData. No Login Data available");
            }

            if (_mainServer == null)
            {
                throw new InvalidOperationException("Mainserver is not set yet. It is not possible to logon.");
            }

            // Activate new credentials for active CentralServer
            _mainServer.SetCredentials(credentials);

            // Group ids must be set before the user profile client is created, because that client
            // is created by the main server proxy itself.
            SetGroupIdForMainServer(firstUserGroupId, fourEyesPairGroupGuid);

            ISingleSiteClient operatorClientUserModuleClient = _mainServer.CreateOperatorClientUserProfile();
            MainServer.AddClients(new ISingleSiteClient[] { operatorClientUserModuleClient });
            IMultisiteClient operatorClientUserModuleMultisiteClient = GetMultisiteClient<IUserProfile>();
            operatorClientUserModuleMultisiteClient.SetMainServerSingleSiteClient(_mainServer,
                                                                                  operatorClientUserModuleClient);

            // The schedule manager is built on the main server's object broker and time zones. The
            // user profile client above must already be attached for the check.
            bool scheduleAllowsLogon = _mainServer.CheckLogonScheduleForLogon(GetScheduleManager());
            // On refusal the profile client is unlinked from its multisite client and then removed
            // from the proxy, in the reverse order of adding it.
            if (!scheduleAllowsLogon)
            {
                // If logon is not possible because the schedule does not allow it the main server clients have
                // to be removed.
                operatorClientUserModuleMultisiteClient.RemoveMainServerClient();
                operatorClientUserModuleMultisiteClient.RemoveServiceProxy(_mainServer);

                MainServer.RemoveClient<IUserProfile>();
            }

            return scheduleAllowsLogon;
        }

        /// <summary>
        /// Continues the client logon after successful authentication user against main server to complete the
        /// necessary setup.
        /// </summary>
        public void ContinueLogonAfterSuccessfulMainServerAuthentication()
        {
            if (_mainServer == null)
            {
                throw new InvalidOperationException("Mainserver is not set yet. It is not possible to logon.");
            }

            ISingleSiteClient userPreferencesClient = _centralServerProxyFactory.CreateUserPreferencesClient(_mainServer);

            if (_isMainServerOffline)
            {
                userPreferencesClient.SetServerConnectionState(ServerConnectionState.ServerNotReachable);
            }

            MainServer.AddClients(new ISingleSiteClient[] { userPreferencesClient });

            GetMultisiteClient<IUserPreferenceService>().AddSingleSiteClient(_mainServer, userPreferencesClient);

            ObjectId userGroupId = _mainServer.OperatorClientUserProfile.UserGroupId;

            IObjectBroker objectBroker = _mainServer.GetClient<IObjectBroker>();
            UserGroupBaseDataObject userGroupBaseDataObject = objectBroker.GetObjectById<UserGroupBaseDataObject>(userGroupId);
            // Sets the flag in multisiteStatusProvider to show whether multisite is enabled or not on splash screen. 
            bool isMultiSite = userGroupBaseDataObject.UserGroupType == UserGroupType.MultiSiteUserGroup;
            _multisiteStatusProvider.IsMultisiteEnabled = isMultiSite;

            // An empty or whitespace machine name sends an empty logon message instead of a
            // formatted one.
            string computerName = string.Empty;
            if (!string.IsNullOrWhiteSpace(_computerName))
            {
                computerName = string.Format(Resources.LogonMessageFormatString, _computerName);
            }

            // Register main server and start, if necessary its logger thread
            // Must be before it then the main server will not appear in the network server
            // server list.
            if (isMultiSite)
            {
                // Multisite order: enabler part one creates the tree root and state clients that
                // AddNetworkServers needs. The logbook logon and main proxy start come before the
                // network servers are added. Part two runs last.
                UpgradeMainServerToEnablerPart1();
                var logbookWriter = GetMultisiteClient<ILogbookWriter>() as ILogbookWriter;
                logbookWriter.Logon(MainServerId, computerName);
                StartMainServerProxy();
                AddNetworkServers(userGroupBaseDataObject);
                UpgradeMainServerToEnablerPart2();
            }
            else
            {
                // Single-site path: the main server gets its state clients and is registered in
                // _proxies before the logbook logon and start.
                UpgradeMainServerToSingleSiteServer();
                var logbookWriter = GetMultisiteClient<ILogbookWriter>() as ILogbookWriter;
                logbookWriter.Logon(MainServerId, computerName);
                StartMainServerProxy();
            }

            // Runs for both paths. The timer is created only when debug logging is on at this
            // moment.
            StartConnectionStatusLoggerThread();
        }

        /// <summary>
        /// Handles the offline mode.
        /// </summary>
        public void HandleOfflineMode()
        {
            // Check whether OpClient is forced to offline by operator permission (e.g. user is in a 4-eyes or multisite group)
            // that requires the OpClient always to operate in online mode.
            var objectBroker = _mainServer.GetClient<IObjectBroker>();
            var userGroupId = _mainServer.OperatorClientUserProfile.UserGroupId;
            var userGroupBaseDataObject = objectBroker.GetObjectById<UserGroupBaseDataObject>(userGroupId);
            bool isOpclientOfflineMode =
                ((UserGroupDirectiveObject)
                 objectBroker[typeof(UserGroupDirectiveObject)].Filter("Target", new object[] { userGroupBaseDataObject }).
                     GetFirst()).OpClientOfflineModeEnabled;
            if (isOpclientOfflineMode)
            {
                Logger.Info("*******************************************************************");
                Logger.Info("********* Offline mode enforced by application setting ************");
                Logger.Info("*******************************************************************");
                DisconnectFromAllServers();
            }
        }

        /// <summary>
        /// Disconnects from all servers.
        /// </summary>
        public void DisconnectFromAllServers()
        {
            // The main server is set explicitly, because it may be missing from
            // AllServersWithAvailableConfig.
            MainServer.ServerConnectionState = ServerConnectionState.ForcedOffline;
            foreach (var networkServer in AllServersWithAvailableConfig)
            {
                networkServer.ServerConnectionState = ServerConnectionState.ForcedOffline;
            }
        }

        private void UpgradeMainServerToSingleSiteServer()
        {
            // This is also the point where the single-site main server enters _proxies and starts
            // raising OnAnyServerStateChanged.
            var serverStateClient = _centralServerProxyFactory.UpgradeMainServerToSingleSiteServer(_mainServer);
            _mainServer.AddClients(serverStateClient);
            // The main server is added under its name and id. Its id is known at this point
            // because its object broker has already been opened.
            _proxies.Add(_mainServer, _mainServer.ServerName, _mainServer.ServerId);
            _mainServer.ServerStateChanged += OnAnyServerStateChanged;
            foreach (var client in _mainServer.Clients)
            {
                LinkSingleSiteClientToMultisiteClient(_mainServer, client);
            }
        }

        private void UpgradeMainServerToEnablerPart1()
        {
            // The tree root client must be attached before the server state client is created,
            // because that client takes it as a parameter.
            ILogicalTreeNodeRootClient logicalTreeNodeRootClient = _centralServerProxyFactory.CreateLogicalTreeNodeRootClientForEnabler(_mainServer);
            _mainServer.AddClients(new ISingleSiteClient[] { logicalTreeNodeRootClient });

            ISingleSiteClient serverStateClient = _centralServerProxyFactory.CreateServerStateClient(_mainServer, logicalTreeNodeRootClient);
            DeviceStateControllerClient deviceStateControllerClient = _centralServerProxyFactory.CreateDeviceStateControllerClient(MainServer);
            DeviceControlServiceClient deviceControlServiceClient = _centralServerProxyFactory.CreateDeviceControlClient(MainServer);
            _mainServer.AddClients(new ISingleSiteClient[] { serverStateClient, deviceStateControllerClient, deviceControlServiceClient });
            var serverStateMultisiteClient =
                GetMultisiteClient<IDeviceStateServiceClient>();
            serverStateMultisiteClient.SetMainServerSingleSiteClient(_mainServer, serverStateClient);
        }

        private void UpgradeMainServerToEnablerPart2()
        {
            List<ISingleSiteClient> logBookSearchAndSearchEventClient = _centralServerProxyFactory.CreateLogBookSearchAndSearchEventClient(MainServer);
            MainServer.AddClients(logBookSearchAndSearchEventClient.ToArray());
        }

        private void AddNetworkServers(UserGroupBaseDataObject userGroupBaseDataObject)
        {
            // Only servers with user group access enabled are kept, ordered by logical number. The
            // index in this order becomes the tree node criteria index, so 0 is the server with
            // the lowest number.
            IList<ModelServerAccessDataObject>
                serverAccessDataObjects = userGroupBaseDataObject.ServerAccessList
                    .Where(serverAccessDataObject => serverAccessDataObject.UserGroupAccessEnabled)
                    .OrderBy(serverAccessDataObject => serverAccessDataObject.Server.LogicalNumber).ToList();
            // Set before the loop so that the splash screen knows the total while proxies are
            // being added.
            NetworkServerCount = serverAccessDataObjects.Count;

            for (var serverIndex = 0; serverIndex < NetworkServerCount; serverIndex++)
            {
                AddNetworkServerProxy(serverAccessDataObjects[serverIndex], serverIndex);
            }
        }

        /// <summary>
        /// Gets the amount of network servers, needed for updating the splashscreen status.
        /// </summary>
        public int NetworkServerCount { get; private set; }

        /// <summary>
        /// Synchronously connect all network servers.
        /// For test purposes only; should not be called by production code! Use BeginInitializeNetworkServers instead.
        /// </summary>
        public void InitializeNetworkServers()
        {
            // Runs the same per-server work one server after another on the calling thread, with
            // no cancellation.
            foreach (var networkServerProxyInformation in _networkServers.Values)
            {
                ConnectNetworkServerProxy(networkServerProxyInformation, CancellationToken.None);
            }
        }

        /// <summary>
        /// Connect all network servers asynchronously using a fixed number of threads.
        /// </summary>
        public void BeginInitializeNetworkServers()
        {
            // One token source serves the whole batch. It is cancelled when the application stops,
            // and disposed and nulled when the last server has been processed.
            var initializeNetworkServersCancellationTokenSource = new CancellationTokenSource();
            var cancellationToken = initializeNetworkServersCancellationTokenSource.Token;

            // The null-conditional call stops a Stopping event that arrives after
            // AllServersInitialized from touching the disposed source.
            ServiceProvider.GetObject<IApplication>().Stopping += (sender, args) => initializeNetworkServersCancellationTokenSource?.Cancel();
            // If AllServersInitialized is never raised, for example with no network servers or
            // after a cancelled run, the source is never disposed here.
            AllServersInitialized += (sender, args) =>
                {
                    initializeNetworkServersCancellationTokenSource.Dispose();
                    initializeNetworkServersCancellationTokenSource = null;
                };

            /* Despite, that all class methods accessed here are thread safe in their own, the whole 
             * probess is not thread safe because more than one method call have to be invoked to reach 
             * the desired result. Example, after a serverProxy object is created by a factory method, 
             * it has to be integrated into the work-flow. After INTEGRATION it can be used correctly 
             * in a multithreading environment but not before that. Integrating each server sequentially 
             * (even if the connection details are requested in parallel) guarantees a correct impclementation. */
            SimpleThreadPool.Run(
                "ConnectServer",
                GetNumberOfNetworkServerLoadingThreads(),
                ThreadPriority.BelowNormal,
                cancellationToken,
                _networkServers.Values.Select<NetworkServerProxyInformation, Action>(s =>
                    () =>
                    {
                        // A worker distinguishes three outcomes. Cancellation is logged. An
                        // exception during shutdown is logged. Any other non-critical exception is
                        // rethrown into SimpleThreadPool, and critical exceptions are not caught
                        // at all.
                        try
                        {
                            ConnectNetworkServerProxy(s, cancellationToken);
                        }
                        catch (OperationCanceledException)
                        {
                            Logger.InfoFormat("Cancelled connection to server {0}", s.ServerProxy.ServerDisplayName);
                        }
                        catch (Exception ex) when (!ex.IsCritical())
                        {
                            // Once cancellation has been requested, connection errors are expected
                            // side effects of shutdown and are not rethrown.
                            if (!cancellationToken.IsCancellationRequested)
                            {
                                throw;
                            }

                            Logger.Info("Exception due to shutdown while connecting to server " + s.ServerProxy.ServerDisplayName, ex);
                        }
                    }));
        }

        /// <summary>
        /// Is used to check if a physical network server address is allowed to connect.
        /// </summary>
        /// <param name="networkAddress">public dns address of the physical server</param>
        /// <returns>true if the server address is in our access server list, otherwise false</returns>
        public bool IsServerAllowed(string networkAddress)
        {
            // Matching uses the dictionary's default string comparer, so it is ordinal and
            // case-sensitive, and only local network addresses are recognised.
            var result = _networkServers.ContainsKey(networkAddress);
            Logger.Debug(string.Format("Server '{0}' check: {1}", networkAddress, result));
            return result;
        }

        /// <summary>
        /// Add a server proxy for a network server.
        /// </summary>
        /// <param name="serverAccessDataObject">less detailed model server data object of the server. This provides credentials</param>
        /// <param name="serverTreeNodeCriteriaIndex">the index, which is used in CompositeServerLogicalTreeNodeProvider for the tree node criteria of the new created node</param>
        private void AddNetworkServerProxy(
            ModelServerAccessDataObject serverAccessDataObject,
            int serverTreeNodeCriteriaIndex)
        {
            // The remote credentials combine the user group's name and password with the main
            // server's user name.
            var credentials = new RemoteUserGroupCredentials(serverAccessDataObject.UserGroupName,
                                                          serverAccessDataObject.UserGroupPassword,
                                                          _mainServer.Credentials.UserName);
            ServerDataObject server = serverAccessDataObject.Server;
            Logger.InfoFormat("Connecting Server \"{0}\"; local address: {1}; remote address: {2}.",
                server.DisplayName, server.NetworkAddress, server.RemoteNetworkAddress);
            // Proxies start on the local network address. ConnectNetworkServerProxy may later
            // replace one with a proxy for the remote address.
            ICentralServerProxy centralServerProxy = CreateNetworkServerProxy(false, server, credentials);
            // The main server's tree root must exist, so this requires
            // UpgradeMainServerToEnablerPart1 to have run first.
            LogicalTreeNode mainServerLogicalTreeNodeRoot = _mainServer.GetClient<ILogicalTreeNodeRootClient>().LogicalTreeNodeRoot;
            ILogicalTreeNodeRootClient nodeRootClientForNetworkServer 
                = _centralServerProxyFactory.CreateLogicalTreeNodeRootForNetworkServer(centralServerProxy, mainServerLogicalTreeNodeRoot, serverTreeNodeCriteriaIndex);
            centralServerProxy.AddClients(new ISingleSiteClient[] { nodeRootClientForNetworkServer });

            // Keyed by the local network address. Two entries with the same address make
            // Dictionary.Add throw ArgumentException, and IsServerAllowed looks addresses up by
            // this key.
            _networkServers.Add(server.NetworkAddress,
                new NetworkServerProxyInformation()
                {
                    Credentials = credentials,
                    ServerDataObject = server,
                    ServerProxy = centralServerProxy
                });
            // Each server appears on the splash screen under its ServerNumber, which here is the
            // logical number.
            _multisiteStatusProvider.SetStatus(centralServerProxy.ServerNumber, Resources.ServerProxyInitializing);
        }

        /// <summary>
        /// Connecting a network server - sub routine of AddNetworkServerProxy. This method might be called
        /// asynchronously in multiple threads.
        /// </summary>
        private void ConnectNetworkServerProxy(NetworkServerProxyInformation info, CancellationToken cancellationToken)
        {
            _multisiteStatusProvider.SetStatus(info.ServerProxy.ServerNumber, Resources.ServerProxyConnecting);

            bool isRemote = false;

            // Setup an object for unathenticated server configuration inquiries.
            var serverInformationClient =
                _centralServerProxyFactory.CreateServerInformationClient(info.ServerProxy, _serverIdProvider);

            // RefreshCache will attempt to contact the server, retrieving the server id as well as it's builtin version.
            // Any exception thrown due to invalid cache or server offline is cached internally forcing the client to
            // be in cache-only mode.
            bool cacheValid, cacheInvalidToGetTimeZoneLastRun;
            // The refresh never throws for an offline server. It reports whether the cache is
            // valid and whether the time zone could be obtained. GetServerId then returns the
            // cached or freshly fetched id, which may be Guid.Empty.
            cacheValid = serverInformationClient.RefreshCache(out cacheInvalidToGetTimeZoneLastRun);
            var localServerId = serverInformationClient.GetServerId();

            // The first cancellation point, reached after the local probe and before any remote
            // proxy is created. Nothing has been registered yet, so throwing here leaves no
            // partial state in _proxies.
            cancellationToken.ThrowIfCancellationRequested();

            // Try to reach the server using the remote address if present as well as 
            // determining which address is "correct".
            var cacheInvalidToGetTimeZoneRemoteRun = true;
            // A remote address is probed only when the server data object has one. Otherwise
            // isRemote stays false and cacheInvalidToGetTimeZoneRemoteRun stays true.
            if (!string.IsNullOrEmpty(info.ServerDataObject.RemoteNetworkAddress))
            {
                var remoteProxy = CreateNetworkServerProxy(true, info.ServerDataObject, info.Credentials);
                var remoteInformationClient =
                    _centralServerProxyFactory.CreateServerInformationClient(remoteProxy, _serverIdProvider);
                var remoteCacheValid = remoteInformationClient.RefreshCache(out cacheInvalidToGetTimeZoneRemoteRun);
                var remoteServerId = remoteInformationClient.GetServerId();

                // If both sides are valid, validate that both sides are the same and if either has remote access grant, use the remote connection.
                if (remoteCacheValid)
                {
                    // If both the local and the remote cache refreshed, remote is chosen when the
                    // two server ids differ and the local id is not Guid.Empty, or when the remote
                    // address equals the external address stored in the local configuration. If
                    // only the remote side refreshed, remote is always chosen.
                    isRemote = cacheValid ?
                        (localServerId != remoteServerId && localServerId != Guid.Empty) ||
                        info.ServerDataObject.RemoteNetworkAddress.Equals(GetExternalAddressOrDnsName(info.ServerProxy)) :
                        true;
                }
                else if (cacheValid)
                {
                    // Only the local side refreshed. Remote is chosen only if the remote address
                    // matches the configured external address.
                    isRemote = info.ServerDataObject.RemoteNetworkAddress.Equals(GetExternalAddressOrDnsName(info.ServerProxy));
                }
                else
                {
                    // Neither side refreshed. Remote is chosen if a configuration file already
                    // exists for the remote proxy, or if the remote address matches the configured
                    // external address. Otherwise the local proxy stays in use.
                    isRemote = File.Exists(remoteProxy.GetConfigFileFullPath()) ||
                        info.ServerDataObject.RemoteNetworkAddress.Equals(GetExternalAddressOrDnsName(info.ServerProxy));
                }

                // If either the remote or local connection is valid (accesslevel is OpClient), cleanup the unused proxy.
                // Keep the parent proxy, as this one is being used!
                // Cleanup side effect - the remote proxy communicates (directly/indirectly) with event names 
                // registered only with the local proxy; those event names do not have to be unregistered explicitly after
                // the remote proxy is cleaned up. Therefore nonblocking sending error messages and internal node state updates by the disposed remote proxy
                // are not possible. The consistency of the local proxy will be still ok. The instance of the local proxy still has 
                // active event connections to all the local and remote event names so that the server knows exactly whither it should send an event.
                if (isRemote)
                {
                    // The tree node root client belongs to the local proxy created in
                    // AddNetworkServerProxy. It is re-parented and moved to the remote proxy
                    // before the local proxy is cleaned up, so the tree node survives the swap.
                    var remoteLogicalTreeNodeRootClient = info.ServerProxy.GetClient<ILogicalTreeNodeRootClient>();

                    var nodeRootClientForNetworkServer = remoteLogicalTreeNodeRootClient as NodeRootClientForNetworkServer;
                    nodeRootClientForNetworkServer?.SetParentProxy(remoteProxy);

                    remoteProxy.AddClients(new ISingleSiteClient[] { remoteLogicalTreeNodeRootClient });

                    // The local proxy is cleaned up only after its tree client has been handed
                    // over. From here on the remote proxy and its information client are used in
                    // its place.
                    info.ServerProxy.Cleanup();
                    info.ServerProxy = remoteProxy;
                    serverInformationClient = remoteInformationClient;
                }
                else
                {
                    // The remote probe lost, so only the local proxy is kept.
                    remoteProxy.Cleanup();
                }
            }

            info.ServerProxy.Remote = isRemote;

            Logger.InfoFormat("Connecting Server \"{0}\" as \"{1}\" server.",
                info.ServerProxy.ServerName, isRemote ? "remote" : "local");

            info.ServerProxy.AddClients(new IServerInformationClient[] { serverInformationClient });

            info.ServerProxy.ServerStateChanged += OnAnyServerStateChanged;

            // The proxy is registered by name only. Its id is attached later in RegisterServer,
            // once the object broker has produced one. Until then FindById cannot find it.
            _proxies.Add(info.ServerProxy, info.ServerProxy.ServerName, null);

            var clients = new List<ISingleSiteClient>();
            clients.AddRange(_centralServerProxyFactory.CreateClientsForRemoteAuthenticationViaWcf(info.ServerProxy));

            info.ServerProxy.AddClients(clients);

            var result = AuthenticationResult.NotAuthenticated;

            // An SSH proxy opens its tunnel when it is created in CreateNetworkServerProxy. A
            // tunnel that did not connect is treated like an unreachable server and is reported
            // with its own result.
            var sshConnectionCouldNotBeEstablished = info.ServerProxy.IsSshConnection && !info.ServerProxy.IsSshClientConnected;

            // Forced offline and a failed SSH tunnel both skip every network call. The version
            // query inside is also skipped when both cache runs reported that no time zone could
            // be obtained. The non-short-circuit '&' needs both flags true.
            // cacheInvalidToGetTimeZoneRemoteRun starts as true, so without a remote address only
            // the local run decides.
            if (!IsForcedOffline && !sshConnectionCouldNotBeEstablished)
            {
                // The Wcf service also retrieves the serverId.
                var versionInformationClient = info.ServerProxy.GetClient<IVersionInformationService>();

                // If the cached configuration information is neither valid nor can the remote proxy be reached (cache empty), don't bother querying
                // the version information.
                Version serverVersion = (!(cacheInvalidToGetTimeZoneLastRun & cacheInvalidToGetTimeZoneRemoteRun) ? versionInformationClient.GetServerVersion() : null);

                if (serverVersion != null)
                {
                    info.ServerProxy.ServerVersion = serverVersion;
                    Logger.InfoFormat("Server {0}: Client-Version is {1}; Server-Version is {2}", info.ServerProxy.ServerName, CurrentClientVersion, serverVersion);
                }
                else
                {
                    Logger.InfoFormat("Server {0} is not reachable.", info.ServerProxy.ServerName);
                    // An unreachable server is marked here. result becomes ServerNotAvailable, so
                    // the WCF authentication below is skipped and the offline branch of the result
                    // handler runs.
                    info.ServerProxy.ServerConnectionState = ServerConnectionState.ServerNotReachable;
                    result = AuthenticationResult.ServerNotAvailable;
                }

                // This WCF call will fail for any server version notixy it is not at the expected one.
                if (result == AuthenticationResult.NotAuthenticated)
                {
                    // Authentication runs only while result is still NotAuthenticated, that is,
                    // after a version was obtained.
                    var dataAccessClient = info.ServerProxy.GetClient<DataAccessServiceClient>();
                    result = dataAccessClient.ConnectAndAuthenticate();
                    Logger.InfoFormat("Server {0}: WCF online authentication result is {1}", info.ServerProxy.ServerName, result);
                }
            }
            else
            {
                // Reached when forced offline or when the SSH tunnel is down. Both lead to offline
                // handling with the cached configuration.
                result = sshConnectionCouldNotBeEstablished
                    ? AuthenticationResult.SshConnectionToServerCannotBeEstablishedDueToRenderingClient
                    : AuthenticationResult.ServerNotAvailable;
            }

            // Every path, online or offline, ends in the result handler. That handler counts the
            // server towards AllServersInitialized.
            HandleAuthenticationResultOfNetworkServer(result, info.ServerProxy, info.Credentials, isRemote, cancellationToken);
        }

        private void HandleAuthenticationResultOfNetworkServer(AuthenticationResult remoteResult,
            ICentralServerProxy serverProxy,
            UserCredentials credentials,
            bool isRemote,
            CancellationToken cancellationToken)
        {
            // Each case leaves the proxy either fully started, or downgraded to a state client
            // with an explicit connection state. None returns without setting one of the two.
            switch (remoteResult)
            {
                // An expired password still syncs and starts like a successful logon.
                case AuthenticationResult.Succeeded:
                case AuthenticationResult.PasswordExpired:
                    ((IProgressIncrementer)serverProxy).IncrementProgress += OnNetworkServerProxyIncrementProgress;
                    // The progress handler is attached before the sync so that percentages reach
                    // the splash screen. It detaches itself at 100 %.
                    CentralServerSyncResult syncResult = serverProxy.SyncElements(credentials, cancellationToken);
                    // The server answered but the sync failed. The cached configuration is tried,
                    // exactly as for an unreachable server.
                    if (syncResult != CentralServerSyncResult.Successful)
                    {
                        Logger.WarnFormat("Server {0}: Sync failed but server is online. Now try to authenticate locally...", serverProxy.ServerName);
                        ContinueOfflineNetworkServerProxy(serverProxy, isRemote);
                        break;
                    }

                    try
                    {
                        CreateNetworkServerObjectBroker(serverProxy, isRemote);
                    }
                    catch (Exception ex)
                    {
                        var serverName = serverProxy.ServerName ?? "-unknown-";
                        Logger.ErrorFormat("exception while trying to open ObjectBroker for server {0}:\n{1}", serverName, ex);

                        // A duplicate id is also reported to the user. The dialog is posted to the
                        // GUI thread with BeginInvoke because this code runs on a pool thread.
                        if (ex is ServerDoubleEntryException)
                        {
                            GuiHost.BeginInvoke(new AnonymousMethodCall(delegate
                            {
                                IApplication application = ServiceProvider.GetObject<IApplication>();
                                MessageBox.Show(ex.Message, application.Name,
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Hand,
                                    MessageBoxDefaultButton.Button1);
                            }));
                        }

                        // Any failure to open the object broker, including a duplicate server id,
                        // leaves the server without configuration.
                        DowngradeNetworkServerWithoutConfiguration(serverProxy, ServerConnectionState.ConfigurationNotAvailable);
                        break;
                    }

                    try
                    {
                        AddOperatorClientUserProfile(serverProxy);
                    }
                    catch (WrongUserCredentialsException)
                    {
                        // user has to enter different credentials
                        serverProxy.HasInvalidUserCredentials = true;
                        DowngradeNetworkServerWithoutConfiguration(serverProxy, ServerConnectionState.UserCredentialsInvalid);
                        break;
                    }

                    AddAllClientsToNetworkServerExceptObjectBrokerAndUserProfileAndStart(serverProxy);
                    break;
                // These results keep the server usable from its cache.
                // ContinueOfflineNetworkServerProxy then authenticates locally against it.
                case AuthenticationResult.NotAuthenticated:
                case AuthenticationResult.ServerInGracePeriod:
                case AuthenticationResult.InvalidUser:
                case AuthenticationResult.NoUserSelected:
                case AuthenticationResult.UserWithoutPasswordIsNotAllowed:
                case AuthenticationResult.ServerNotAvailable:
                case AuthenticationResult.SshConnectionToServerCannotBeEstablishedDueToRenderingClient:
                    // Offline handling: continue with cached configuration
                    ContinueOfflineNetworkServerProxy(serverProxy, isRemote);
                    break;
                // A wrong or missing password marks the credentials invalid so that the user can
                // be asked again.
                case AuthenticationResult.InvalidPassword:
                case AuthenticationResult.MissingUserCredentials:
                    serverProxy.HasInvalidUserCredentials = true;
                    DowngradeNetworkServerWithoutConfiguration(serverProxy, ServerConnectionState.UserCredentialsInvalid);
                    break;
                // A version or configuration version mismatch gives the
                // ServerNotValidAfterSstoComparison state. On the main server the same state
                // switches on forced offline.
                case AuthenticationResult.NotAuthenticatedConfigVersion:
                case AuthenticationResult.NotAuthenticatedVersion:
                    DowngradeNetworkServerWithoutConfiguration(serverProxy, ServerConnectionState.ServerNotValidAfterSstoComparison);
                    break;
                default:
                    DowngradeNetworkServerWithoutConfiguration(serverProxy, ServerConnectionState.ConfigurationNotAvailable);
                    break;
            }

            // If the initialization is cancelled, propagate the cancellation.
            cancellationToken.ThrowIfCancellationRequested();

            // Fake completion of the progress.
            OnNetworkServerProxyIncrementProgress(serverProxy, new ProgressEventArgs(serverProxy.ServerName, 100));

            // The faked 100 % above detaches the progress handler and briefly shows the Connecting
            // text. This clears the status line for the server. Paths that never attached the
            // handler are unaffected, because removing a handler that was never added does
            // nothing.
            _multisiteStatusProvider.SetStatus(serverProxy.ServerNumber, null);

            // Interlocked keeps the count exact while several pool threads finish at once. Only
            // the thread whose increment reaches _networkServers.Count raises the state-change
            // trigger and AllServersInitialized, so they fire once. A cancelled run throws just
            // above and is never counted.
            var initilizedServerCountTmp = Interlocked.Add(ref _initilizedServerCount, 1);
            Logger.Info(string.Format("Network servers processed {0}/{1}", initilizedServerCountTmp, _networkServers.Count));
            // _networkServers.Count is read while the workers run. This relies on
            // AddNetworkServers having filled the dictionary before BeginInitializeNetworkServers
            // started them.
            if (initilizedServerCountTmp == _networkServers.Count)
            {
                (GetMultisiteClient<IDeviceStateServiceClient>() as IDeviceStateServiceClient).TriggerServerStateChangeEvent();
                AllServersInitialized?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gets a value indicating whether all servers were successfully initialized.
        /// </summary>
        public bool AreAllServersInitialized
        {
            // With no network servers this compares 0 with 0 and is true before any connection
            // work has happened.
            get { return _initilizedServerCount == _networkServers.Count; }
        }

        /// <summary>
        /// Create a proxy for remote or local network server.
        /// </summary>
        /// <param name="remote"></param>
        /// <param name="server"></param>
        /// <param name="credentials"></param>
        /// <returns>The created proxy.</returns>
        private ICentralServerProxy CreateNetworkServerProxy(
            bool remote,
            ServerDataObject server,
            UserCredentials credentials)
        {
            // The remote variant uses the remote address as its server name, so its cache
            // directory and configuration file differ from those of the local variant.
            string serverName = remote ? server.RemoteNetworkAddress : server.NetworkAddress;
            CentralServerProxyDescriptor serverDescriptor = CreateServerDescriptor(serverName, server.DisplayName, false,
                true, server.LogicalNumber);
            ICentralServerProxy serverProxy = _centralServerProxyFactory.CreateNetworkServerProxy(this,
                serverDescriptor, _serverIdProvider);
            serverProxy.SetCredentials(credentials);

            // The tunnel result is not checked here. ConnectNetworkServerProxy checks
            // IsSshClientConnected afterwards.
            if (serverProxy.IsSshConnection)
            {
                serverProxy.OpenSshTunnel();
            }

            return serverProxy;
        }

        private string GetExternalAddressOrDnsName(ICentralServerProxy serverProxy)
        {
            // Do not call into the class's CreateObjectBrokerClient because
            // this method is also being called prior to identifying a remote connection and IP related configuration.
            string configFileFullPath = serverProxy.GetConfigFileFullPath();
            // Returns an empty string when there is no path, the file does not exist, or the file
            // is empty. Callers compare the result with an address, so an empty string never
            // matches.
            if (string.IsNullOrEmpty(configFileFullPath))
            {
                return string.Empty;
            }

            if (!File.Exists(configFileFullPath))
            {
                return string.Empty;
            }

            var fileInfo = new FileInfo(configFileFullPath);
            if (fileInfo.Length == 0)
            {
                return string.Empty;
            }

            // In an offline scenario, connect to the local config file only and retrieve the object broker from there.
            ObjectBrokerClient objectBroker = _centralServerProxyFactory.CreateObjectBrokerClient(serverProxy, _serverIdProvider);

            // Validate if you need to connect using the external address or the real name.
            string externalAddressOrDnsName = GetExternalAddressOrDnsName(objectBroker);

            // The temporary broker was opened only to read one setting. It is closed and disposed
            // before the proxy opens its own broker.
            objectBroker.CloseStorage();
            objectBroker.Dispose();

            return externalAddressOrDnsName;
        }

        private static string GetExternalAddressOrDnsName(ObjectBrokerClient objectBroker)
        {
            string externalAddressOrDnsName = string.Empty;
            using (objectBroker.Transaction.Begin())
            {
                // Only the first port mapping settings object is read. Without one the result
                // stays empty.
                var serverSettingsDataObject = objectBroker[typeof(ServerSettingsDataObject)].GetFirst() as ServerSettingsDataObject;
                if (serverSettingsDataObject != null)
                {
                    externalAddressOrDnsName = serverSettingsDataObject.ServerExternalAddressOrDnsName;
                }
            }

            return externalAddressOrDnsName;
        }

        private void ContinueOfflineNetworkServerProxy(ICentralServerProxy serverProxy, bool isRemote)
        {
            // In this offline path any exception while opening the cached broker downgrades the
            // server to ConfigurationNotAvailable.
            try
            {
                CreateNetworkServerObjectBroker(serverProxy, isRemote);
            }
            catch (Exception)
            {
                DowngradeNetworkServerWithoutConfiguration(serverProxy, ServerConnectionState.ConfigurationNotAvailable);
                return;
            }

            try
            {
                AddOperatorClientUserProfile(serverProxy);
            }
            catch (WrongUserCredentialsException)
            {
                // user has to enter different credentials
                serverProxy.HasInvalidUserCredentials = true;
                DowngradeNetworkServerWithoutConfiguration(serverProxy, ServerConnectionState.UserCredentialsInvalid);
                return;
            }

            // Local authentication needs the object broker and the user profile client, so it
            // comes after both were added successfully.
            var offlineResult = serverProxy.ServerAuthentication.LocalAuthenticationForNetworkServer();
            Logger.InfoFormat("Server {0}: offline authentication result is {1}", serverProxy.ServerName, offlineResult);

            switch (offlineResult)
            {
                case AuthenticationResult.Succeeded:
                case AuthenticationResult.PasswordExpired:
                    AddAllClientsToNetworkServerExceptObjectBrokerAndUserProfileAndStart(serverProxy);
                    break;
                case AuthenticationResult.InvalidPassword:
                case AuthenticationResult.MissingUserCredentials:
                    serverProxy.HasInvalidUserCredentials = true;
                    DowngradeNetworkServerWithoutConfiguration(serverProxy, ServerConnectionState.UserCredentialsInvalid);
                    break;
                // Every other offline result leaves the server without configuration. Its state
                // client still reports it.
                default:
                    // In this situation, we do not know which state the server is.
                    // Show the server as a single site. Any error based on a network server will be handled as such.
                    DowngradeNetworkServerWithoutConfiguration(serverProxy, ServerConnectionState.ConfigurationNotAvailable);
                    break;
            }
        }

        private void DowngradeNetworkServerWithoutConfiguration(ICentralServerProxy serverProxy,
            ServerConnectionState serverConnectionState)
        {
            // The object broker is removed from the proxy and from its multisite client, so no
            // query reaches a configuration that could not be loaded.
            serverProxy.RemoveClient<IObjectBroker>();
            GetMultisiteClient<IObjectBroker>().RemoveServiceProxy(serverProxy);
            var nodeRootClient = serverProxy.GetClient<ILogicalTreeNodeRootClient>();
            var serverStateClient = _centralServerProxyFactory.CreateServerStateClient(serverProxy, nodeRootClient);
            serverProxy.AddClients(new ISingleSiteClient[] { serverStateClient });
            GetMultisiteClient<IDeviceStateServiceClient>().AddSingleSiteClient(serverProxy, serverStateClient);

            // The state is set on the new state client and on the proxy, so that both report the
            // same value.
            serverStateClient.SetServerConnectionState(serverConnectionState);
            serverProxy.ServerConnectionState = serverConnectionState;
        }

        private void AddAllClientsToNetworkServerExceptObjectBrokerAndUserProfileAndStart(ICentralServerProxy serverProxy)
        {
            // The object broker and user profile clients are expected to be attached already. This
            // adds the remaining clients and links each to its multisite client.
            var clients = _centralServerProxyFactory.CreateAllNetworkServerClientsExceptCoreClients(serverProxy);
            serverProxy.AddClients(clients);

            foreach (var client in clients)
            {
                LinkSingleSiteClientToMultisiteClient(serverProxy, client);
            }

            // RefreshCache must run before the time zone is read below, and the time zone must be
            // registered before Connect.
            serverProxy.StartPermissionCheck();
            serverProxy.RefreshCache();
            var remoteServerInformationClient = serverProxy.GetClient<IServerInformationClient>();
            _timeZoneService.AddServer(serverProxy.ServerId, serverProxy.ServerName,
                TimeZoneInfo.FromSerializedString(remoteServerInformationClient.GetSerializedTimeZoneInfo()));
            serverProxy.Connect();
            serverProxy.RefreshServerStateAtRunningTime();
        }

        private void AddOperatorClientUserProfile(ICentralServerProxy serverProxy)
        {
            ISingleSiteClient operatorClientUserModuleClient = serverProxy.CreateOperatorClientUserProfile();
            serverProxy.AddClients(new ISingleSiteClient[] { operatorClientUserModuleClient });

            GetMultisiteClient<IUserProfile>().AddSingleSiteClient(serverProxy, operatorClientUserModuleClient);
        }

        /// <summary>
        /// Connecting the network server object broker thereafter the other clients. AccessToObjectBroker for the main server in offline mode.
        /// This method and AddAllClientsToNetworkServerExceptObjectBroker-method must be called in reverse by using BeginInvoke, because the ObjectBroker
        /// must be opened before the absolute paths of the WCF services are read.
        /// </summary>
        public void CreateNetworkServerObjectBroker(ICentralServerProxy serverProxy, bool isRemote)
        {
            ArgumentGuard.VerifyNullObject(serverProxy, "serverProxy");

            ObjectBrokerClient objectBroker = _centralServerProxyFactory.CreateObjectBrokerClient(serverProxy, _serverIdProvider);
            Logger.InfoFormat("Object Broker for Network Server {0} has been opened; serverId: {1}.", serverProxy.ServerName, objectBroker.ServerId);

            // Same rule as for the main server: port-mapping translation only for remote
            // connections without SSH.
            if (isRemote && !serverProxy.IsSshConnection)
            {
                var portMappingAddressTranslator = new PortMappingAddressTranslator(objectBroker.ObjectBroker, serverProxy.ServerNameForConnection);
                portMappingAddressTranslator.Install();

                Logger.InfoFormat("PortMappingAddressTranslator for Network Server {0} has been created and installed.", serverProxy.ServerName);
            }

            serverProxy.AddClients(new[] { objectBroker });

            // check that ServiceInformationClient delivers the same serverId that was retrieved from the ObjectBroker
            var serverInformationClient = serverProxy.GetClient<IServerInformationClient>();
            // The id from the information client must equal the id stored in the object broker. If
            // they differ, the caches are out of step and the proxy is not registered.
            var otherServerId = serverInformationClient.GetServerId();
            if (objectBroker.ServerId != otherServerId)
            {
                var message =
                    $"Server {serverProxy.ServerName}: serverIds from object broker {objectBroker.ServerId} and from ServerInformationClient {otherServerId} are different. Local states are out-of-synchronization, and server proxy can not be opened.";
                Logger.Warn(message);
                throw new InvalidSynchronizationStateException(message);
            }

            Logger.InfoFormat("Server {0}: adding serverId {1} to CentralServerManager Dictionary...", serverProxy.ServerName, objectBroker.ServerId);
            // In order to "close" the object broker immediately
            using (objectBroker.Transaction.Begin())
            {
                // Registration happens inside a broker transaction. A duplicate-id exception
                // leaves the transaction through the using block.
                RegisterServer(serverProxy.ServerName, objectBroker.ServerId);
            }

            // Linking comes after registration, so multisite clients only see proxies whose id is
            // known.
            LinkSingleSiteClientToMultisiteClient(serverProxy, objectBroker);

            if (serverProxy.IsSshConnection)
            {
                IObjectBroker objectRepositoryAccessor = objectBroker.ObjectBroker;

                serverProxy.AddSshPortForwardings(objectRepositoryAccessor);
            }
        }

        /// <summary>
        /// Registers the SchedulerVerifier in the ObjectManagement and starts the timer.
        /// </summary>
        /// <param name="scheduleVerifierLogOffHandler">the handler that performs the logoff if the schedule is changed. It has to call <code>CleanupNetworkServer</code> in the handler.</param>
        public void StartScheduleVerifier(IScheduleVerifierLogOffHandler scheduleVerifierLogOffHandler)
        {
           _mainServer.StartScheduleVerifier(scheduleVerifierLogOffHandler);
        }

        /// <summary>
        /// Registers to the servers config token and start the timer.
        /// </summary>
        /// <param name="configChangeRestartHandler">the handler that performs the restart if the configuration was changed. It has to call <code>CleanupNetworkServer</code> in the handler.</param>
        public void StartConfigChangePoller(IConfigChangeRestartHandler configChangeRestartHandler)
        {
            // Every call adds two more handlers. Calling this twice starts the pollers twice per
            // event.
            _mainServer.StartConfigChangePoller(configChangeRestartHandler);

            // MASTER-EXCEPTION: The config change poller can only be started, if all configurations are available.
            AllServersInitialized += (sender, args) =>
            {
                foreach (var server in AllServersWithAvailableConfig)
                {
                    server.StartConfigChangePoller(configChangeRestartHandler);
                }
            };

            // A proxy that is not registered by id yet, for example one with a name-only entry, is
            // skipped.
            AnyServerConnectionStateChanged += (sender, args) =>
            {
                var proxy = TryGetServer(args.ServerId);
                if (args.IsEnteringAnyOnlineMode && (proxy != null))
                {
                    proxy.StartConfigChangePoller(configChangeRestartHandler);
                }
            };
        }

        private void StartMainServerProxy()
        {
            _mainServer.StartPermissionCheck();
            _mainServer.Connect();
            _mainServer.RefreshServerStateAtRunningTime();
            _mainServer.RefreshCache();
        }

        private void StartConnectionStatusLoggerThread()
        {
            Logger.Info("Start monitoring timer for server states");

            if (Logger.IsDebugEnabled)
            {
                var timerPeriod = TimeSpan.FromSeconds(10);
                var dueTimePeriod = TimeSpan.FromSeconds(10);
                // First report after 10 s and then every 10 s. The callback runs on a timer thread
                // and checks the debug level again.
                _serverStateLoggerTimer = new Timer(OnServerStateLoggerTimer, null, dueTimePeriod, timerPeriod);
            }
            else
            {
                _serverStateLoggerTimer = null;
            }
        }

        private void OnServerStateLoggerTimer(object sender)
        {
            if (Logger.IsDebugEnabled)
            {
                var sb = new StringBuilder("\n******* Server States *****************************************************");

                foreach (var server in AllServersWithAvailableConfig)
                {
                    sb.AppendFormat("\n** Server: {0} has connection state: {1}", server.ServerName,
                        server.ServerConnectionState);

                    var centralServerProxy = server as CentralServerProxy;
                    if (centralServerProxy != null)
                    {
                        foreach (var line in centralServerProxy.ReportMonitoredConnectionsStatus())
                        {
                            sb.AppendFormat("\n**                  {0}", line);
                        }
                    }
                }

                sb.Append("\n***************************************************************************");
                Logger.Debug(sb.ToString());
            }
        }

        private CentralServerProxyDescriptor CreateServerDescriptor(string serverName, string serverDisplayName, bool isMainServer, bool considerForcedOffline, int? serverNumber)
        {
            // The layout is
            // <CommonApplicationData>\Ixdalin\VMS\<dir>\OpClientConfiguration[\<InstanceId>]\OperatorClient.Elements.gartevo.
            // For "srv01", if the name needs no change and there is no instance id, that is
            // C:\ProgramData\Ixdalin\VMS\srv01\OpClientConfiguration\OperatorClient.Elements.gartevo.
            var serverAppProvider = _centralServerProxyFactory.ApplicationInstanceIdProvider;
            var rootTree = GartevoRootPath;
            var serverDirectory = ServerDirectoryHelper.MakeValidDirectoryName(serverName);
            var serverTree = Path.Combine(rootTree, serverDirectory);
            var currentServerDirectory = Path.Combine(serverTree, OperatorClientConfigurationFolderName);
            // A non-empty instance id gets its own subfolder, so that several application
            // instances on one machine keep separate caches.
            if (!string.IsNullOrEmpty(serverAppProvider.InstanceId))
            {
                currentServerDirectory = Path.Combine(currentServerDirectory, serverAppProvider.InstanceId);
            }

            // CreateDirectory creates any missing parent folders and does nothing if the folder
            // exists. Only the folder is created here, not the file.
            Directory.CreateDirectory(currentServerDirectory);
            var currentServerFile = Path.Combine(currentServerDirectory, OperatorClientConfigurationFileName);
            return new CentralServerProxyDescriptor(serverName, serverDisplayName, isMainServer, considerForcedOffline, serverNumber,
                rootTree, serverDirectory, serverTree, currentServerFile);
        }

        /// <summary>
        /// Being a struct, each value read from _networkServers or passed as a parameter is a copy.
        /// Assigning one of its fields changes only that copy, not the stored entry.
        /// </summary>
        private struct NetworkServerProxyInformation
        {
            public ICentralServerProxy ServerProxy;

            public ServerDataObject ServerDataObject;

            public RemoteUserGroupCredentials Credentials;
        }

        /// <summary>
        /// Calls <code>SetGroupIds</code> of the MainServer.
        /// </summary>
        public void SetGroupIdForMainServer(Guid firstUserGroupId, Guid fourEyesPairGroupGuid)
        {
            _mainServer.SetGroupIds(firstUserGroupId, fourEyesPairGroupGuid);
        }

        private void OnMainServerProxyIncrementProgress(object sender, ProgressEventArgs e)
        {
            ArgumentGuard.VerifyNullObject(sender, "sender");

            // At 100 % the handler detaches itself from the proxy. Every report is forwarded under
            // this manager as sender.
            if (e.Percentage >= 100)
            {
                ((IProgressIncrementer)sender).IncrementProgress -= OnMainServerProxyIncrementProgress;
            }

            IncrementProgress?.Invoke(this, new ProgressEventArgs(e.ServerName, e.Percentage));
        }

        /// <summary>
        /// Event used to update the splash-screen while syncing the database.
        /// </summary>
        public event EventHandler<ProgressEventArgs> IncrementProgress;

        private void OnNetworkServerProxyIncrementProgress(object sender, ProgressEventArgs e)
        {
            ArgumentGuard.VerifyNullObject(sender, "sender");

            var proxy = (ICentralServerProxy)sender;
            // 100 % sets the Connecting text. Lower values show the loading text filled with the
            // percentage: 40 fills it with 40.
            if (e.Percentage >= 100)
            {
                ((IProgressIncrementer)sender).IncrementProgress -= OnNetworkServerProxyIncrementProgress;
                _multisiteStatusProvider.SetStatus(proxy.ServerNumber, Resources.ServerProxyConnecting);
            }
            else
            {
                _multisiteStatusProvider.SetStatus(
                    proxy.ServerNumber,
                    string.Format(Resources.ServerProxyLoadingConfig, e.Percentage));
            }
        }

        public void StartInactivityMonitor(InactivityLogoff.InactivityMessageFilter inactivity, IApplication application)
        {
            IObjectBroker objectBroker = _mainServer.GetClient<IObjectBroker>();
            var userGroupBaseDataObject =
                objectBroker.GetObjectById<UserGroupBaseDataObject>(MainServer.UserGroupId);
            // A missing user group or directive list logs an error and skips the monitor instead
            // of throwing.
            if (userGroupBaseDataObject == null || userGroupBaseDataObject.DirectiveObjects == null)
            {
                Logger.ErrorFormat("Could not find UserGroupBaseDataObject for user group id {0}, or it has no directives.", MainServer.UserGroupId);
                return;
            }
            var userGroupDirective =
                   (UserGroupDirectiveObject)
                   objectBroker[typeof(UserGroupDirectiveObject)].Filter("Target", new object[] { userGroupBaseDataObject }).
                       GetFirst();

            int inactivityLogOffTimout = 0;
            if (userGroupDirective.InactivityLogOffEnabled)
            {
                // The directive's value is multiplied by 60 before it reaches InactivityMonitor:
                // 15 becomes 900.
                inactivityLogOffTimout = userGroupDirective.InactivityLogOffTime * 60;
            }

            // A disabled directive, or a value of zero or less, leaves _monitor null.
            // IsInactivityLogoffEnabled then stays false, and the trigger, suspend and restart
            // methods do nothing.
            if (inactivityLogOffTimout > 0)
            {
                _monitor = new InactivityMonitor(inactivityLogOffTimout, inactivity, application, application as IInactivityApplicationHandler, false);
            }
        }

        public void TriggerKeyboardActivity(object sender, System.EventArgs e)
        {
            if (_monitor != null)
            {
                _monitor.TriggerActivity();
            }
        }

        public void SuspendInactivityMonitor()
        {
            if (_monitor != null)
            {
                _monitor.Suspend();
            }
        }

        public void RestartInactivityMonitor()
        {
            if (_monitor != null)
            {
                _monitor.Restart();
            }
        }

        /// <summary>
        /// Checks whether changing the user password is supported for the given server.
        /// </summary>
        /// <param name="centralServerProxy">The proxy to be checked.</param>
        /// <returns>true if the change password operation is supported; otehrwise false.</returns>
        public bool IsChangePasswordOperationSupported(ICentralServerProxy centralServerProxy)
        {
            ArgumentGuard.VerifyNullObject(centralServerProxy, "centralServerProxy");

            // The password client is always created for the main server. The proxy argument only
            // tells it which server to ask about.
            var serverInformationClient =
                _centralServerProxyFactory.CreateClientForChangeUserPasswordViaWcf(_mainServer);

            return serverInformationClient != null && serverInformationClient.IsChangePasswordOperationSupported(centralServerProxy);
        }

        /// <summary>
        /// Validates and perform the change password in the main server.
        /// </summary>
        /// <param name="userName">The user name of the account for which the password is to be changed.</param>
        /// <param name="oldPassword">The old password.</param>
        /// <param name="newPassword">The new password.</param>
        /// <returns>ChangePasswordResult.Success if the password of the account was changed. 
        /// Otherwise the corresponding <see cref="ChangePasswordResult"/> result is returned. </returns>
        public ChangePasswordResult ValidateAndChangePasswordOfUser(string userName, SecureString oldPassword, SecureString newPassword)
        {
            ArgumentGuard.VerifyNullOrEmpty(userName, "userName");

            var result = ChangePasswordResult.UnknownError;

            // Without a password client the result stays UnknownError.
            var changePasswordService = _centralServerProxyFactory.CreateClientForChangeUserPasswordViaWcf(_mainServer);
            if (changePasswordService != null)
            {
                result = changePasswordService.ChangePassword(userName, oldPassword, newPassword);
            }

            Logger.InfoFormat("Main-Server {0}: WCF online change password result is {1}", MainServer.ServerName,
                result);

            // Stored credentials are replaced only after the server confirmed the change, so a
            // failed change leaves the old password in use.
            if (result == ChangePasswordResult.Success)
            {
                UserCredentials userCredential;
                var fourEyesCredentials = _mainServer.CredentialProvider.Credentials as FourEyesUserCredentials;
                if (fourEyesCredentials != null)
                {
                    // In a four-eyes session both users keep their places. Only the changed user
                    // gets the new password.
                    userCredential = userName == fourEyesCredentials.UserName2
                        ? new FourEyesUserCredentials(fourEyesCredentials.UserName, fourEyesCredentials.SecurePassword, userName, newPassword)
                        : new FourEyesUserCredentials(userName, newPassword, fourEyesCredentials.UserName2, fourEyesCredentials.SecurePassword2);
                }
                else
                {
                    userCredential = new PasswordUserCredentials(userName, newPassword);
                }

                
                _mainServer.SetCredentials(userCredential);
            }

            return result;
        }

        /// <summary>
        /// Chooses the worker count for BeginInitializeNetworkServers from the
        /// NetworkServerLoadingThreads setting. A plain integer replaces the processor count. A
        /// value such as "*1.5" multiplies it, so 8 processors give (int)12.0 = 12. Anything else
        /// keeps the processor count. The result is clamped to at least 1, so "0", "-3" or "*0.1"
        /// on 8 processors (0.8 truncates to 0) all yield 1.
        /// </summary>
        private static int GetNumberOfNetworkServerLoadingThreads()
        {
            var numberOfProcessors = Environment.ProcessorCount;
            var serverThreadsConfigValue = ConfigReader.GetString("NetworkServerLoadingThreads", string.Empty);

            int serverThreads;
            // An integer wins even when it is zero or negative; the final Math.Max turns such
            // values into a single thread.
            if (int.TryParse(serverThreadsConfigValue, out serverThreads))
            {
                numberOfProcessors = serverThreads;
            }
            else
            {
                double multiplier;
                // The text after the leading '*' is parsed with the invariant culture, so "*1.5"
                // works on any locale and "*1,5" fails to parse and leaves the processor count
                // unchanged.
                if (serverThreadsConfigValue.StartsWith("*", StringComparison.OrdinalIgnoreCase)
                    && double.TryParse(serverThreadsConfigValue.Substring(1), NumberStyles.Float, CultureInfo.InvariantCulture, out multiplier))
                {
                    // The cast truncates toward zero. With 6 processors, "*0.5" gives 3 and "*0.3"
                    // gives 1 (1.8 truncated).
                    numberOfProcessors = (int)(numberOfProcessors * multiplier);
                }
            }

            // The minimal value has to be 1
            return Math.Max(1, numberOfProcessors);
        }
    }
}

/*
 * Hands out lazily created client proxies for one chosen management server and refuses them while
 * that server is offline. The constructor picks the server: the one matching a non-empty serverId,
 * or the main server when the id is empty or the lookup fails. It then subscribes to
 * connection-state changes and seeds the online flag from that server. Each getter checks the
 * flag, throws a service fault when offline, and otherwise returns a client cached on first use
 * through DeferredClientLoader. The device-state client is the exception: without a serverId it
 * comes from the central server manager's multisite client. Cached clients are kept across offline
 * and online transitions.
 */
namespace Ixdalin.Vms.ClientSDK
{
    using System;

    using log4net;

    using Ixdalin.Vms.Frontend.OpClient.Communication;
    using Ixdalin.Vms.Frontend.OpClient.Wcf;
    using Ixdalin.Vms.Frontend.OpClient.Wcf.AllegiantControl;
    using Ixdalin.Vms.Frontend.OpClient.Wcf.DecoderManagement;
    using Ixdalin.Vms.Frontend.OpClient.Wcf.Access;

    /// <summary>
    /// Implementation of IServerServicesProvider interface.
    /// Provide ability to use web methods from different WCF service contracts.
    /// </summary>
    public class ServerServicesProvider : IServerServicesProvider
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(ServerServicesProvider));

        /// <summary>
        /// Written by the connection event handler and read by every getter; volatile makes each
        /// read see the latest write without locking.
        /// </summary>
        private volatile bool isOnline;

        /// <summary>
        /// Cached clients stay null until their getter first runs while online, and are then reused
        /// for the life of this provider.
        /// </summary>
        private DataAccessServiceClient dataAccessServiceClient;

        private DeviceControlServiceClient deviceControlServiceClient;

        private IDeviceStateControllerClient deviceStateControllerClient;

        private IDecoderManagementClient decoderManagementClient;

        private IAllegiantControlClient allegiantControlClient;

        private IServerInformationClient serverInformationClient;

        /// <summary>
        /// Text of the fault every getter throws while the chosen server is offline.
        /// </summary>
        private const string ServerOfflineMessage = "This method can not be executed when Central Server is offline.";

        private readonly ICentralServerProxy siteServerToUse;
        private readonly ICentralServerManager centralServerManager;

        /// <summary>
        /// True only when a specific server id was requested; it selects the per-site path in
        /// DeviceStateControllerClient.
        /// </summary>
        private readonly bool isLocalClientApi;

        internal ServerServicesProvider(
            ICentralServerManagerInfo centralServerManagerInfo,
            IMultisiteConnectionMonitor connectionMonitor,
            Guid serverId)
        {
            // Always the main server's id, even when another site server is chosen below.
            this.MainServerId = centralServerManagerInfo.MainServerId;
            // Guid.Empty means no particular server was asked for, so the main server is used.
            this.isLocalClientApi = (serverId != Guid.Empty);
            // The info object must also implement ICentralServerManager; otherwise this cast
            // throws InvalidCastException.
            this.centralServerManager = (ICentralServerManager)centralServerManagerInfo;
            this.siteServerToUse = this.isLocalClientApi
                ? this.centralServerManager.TryGetServer(serverId)
                : centralServerManagerInfo.MainServerInfo;

            if (this.siteServerToUse == null)
            {
                Logger.ErrorFormat("Could not find ManagementServer with id {0}. Using Main server instead.", serverId);
                this.siteServerToUse = centralServerManagerInfo.MainServerInfo;
            }

            // register for changes of Connections
            connectionMonitor.AnyServerConnectionStateChanged += this.ConnectionMonitorAnyServerConnectionStateChanged;

            // The initial state comes from the chosen server's connection; after that only events
            // for siteServerToUse change it.
            this.isOnline = this.siteServerToUse.IsAtLeastPartiallyOnline;
        }

        /// <summary>
        /// Gets the IDataAccessService interface.
        /// </summary>
        /// <value>The dataaccessservice interface.</value>
        public IDataAccessServiceClient DataAccessServiceClient
        {
            get
            {
                // The check runs before the lazy load, so no client is created while the server is
                // offline.
                if (!this.isOnline)
                {
                    throw Extenders.ToServerSdkServiceFault(ServerOfflineMessage);
                }

                // The field is passed by ref so the loader can store the new client in it on first
                // use.
                return this.DeferredClientLoader(ref this.dataAccessServiceClient);
            }
        }

        /// <summary>
        /// Gets the IDeviceControlService interface.
        /// </summary>
        /// <value>The IDeviceControlService interface.</value>
        public IDeviceControlServiceClient DeviceControlServiceClient
        {
            get
            {
                if (!this.isOnline)
                {
                    throw Extenders.ToServerSdkServiceFault(ServerOfflineMessage);
                }

                return this.DeferredClientLoader(ref this.deviceControlServiceClient);
            }
        }

        /// <summary>
        /// Gets the IAccessClient DeviceControlService interface.
        /// </summary>
        /// <value>The IAccessClient interface.</value>
        public IAccessClient AccessClient
        {
            get
            {
                if (!this.isOnline)
                {
                    throw Extenders.ToServerSdkServiceFault(ServerOfflineMessage);
                }

                return this.DeferredClientLoader(ref this.deviceControlServiceClient);
            }
        }

        /// <summary>
        /// Gets the IDecoderManagementClient.
        /// </summary>
        /// <value>The IDecoderManagementClient interface.</value>
        public IDecoderManagementClient DecoderManagementClient
        {
            get
            {
                if (!this.isOnline)
                {
                    throw Extenders.ToServerSdkServiceFault(ServerOfflineMessage);
                }

                return this.DeferredClientLoader(ref this.decoderManagementClient);
            }
        }

        /// <summary>
        /// Gets the IAllegiantControlClient.
        /// </summary>
        /// <value>The IAllegiantControlClient interface.</value>
        public IAllegiantControlClient AllegiantControlClient
        {
            get
            {
                if (!this.isOnline)
                {
                    throw Extenders.ToServerSdkServiceFault(ServerOfflineMessage);
                }

                return this.DeferredClientLoader(ref this.allegiantControlClient);
            }
        }

        /// <summary>
        /// Gets the IServerInformationClient.
        /// </summary>
        /// <value>The IServerInformationClient interface.</value>
        public IServerInformationClient ServerInformationClient
        {
            get
            {
                if (!this.isOnline)
                {
                    throw Extenders.ToServerSdkServiceFault(ServerOfflineMessage);
                }

                return this.DeferredClientLoader(ref this.serverInformationClient);
            }
        }

        /// <summary>
        /// Gets the id of the main server.
        /// </summary>
        /// <value>The id of the main server.</value>
        public Guid MainServerId { get; }

        public IDeviceStateControllerClient DeviceStateControllerClient
        {
            get
            {
                if (!this.isOnline)
                {
                    throw Extenders.ToServerSdkServiceFault(ServerOfflineMessage);
                }

                // With a specific server, the client comes from that server like the other
                // getters.
                if (this.isLocalClientApi)
                {
                    return this.DeferredClientLoader(ref this.deviceStateControllerClient);
                }

                // Without a specific server, the multisite client from the central server manager
                // is cached in the same field on first use.
                return this.deviceStateControllerClient
                       ?? (this.deviceStateControllerClient = (IDeviceStateControllerClient)this.centralServerManager.GetMultisiteClient<IDeviceStateControllerClient>());
            }
        }

        /// <summary>
        /// Returns the caller's field if set; otherwise asks siteServerToUse for a client and
        /// stores it there. If GetClient returns null, the field stays null and the next call asks
        /// again.
        /// </summary>
        private TClient DeferredClientLoader<TClient>(ref TClient clientMember)
            where TClient : class
        {
            var client = clientMember
                   ?? (clientMember = this.siteServerToUse.GetClient<TClient>());
            return client;
        }

        /// <summary>
        /// Events for other servers are ignored. If one event has both flags set, the leaving check
        /// runs second, so isOnline ends up false.
        /// </summary>
        private void ConnectionMonitorAnyServerConnectionStateChanged(object sender, ServerConnectionStateChangedEventArgs e)
        {
            if (e.ServerId.Equals(this.siteServerToUse.ServerId))
            {
                if (e.IsEnteringOnlineMode)
                {
                    this.isOnline = true;
                }

                if (e.IsLeavingOnlineMode)
                {
                    this.isOnline = false;
                }
            }
        }
    }
}

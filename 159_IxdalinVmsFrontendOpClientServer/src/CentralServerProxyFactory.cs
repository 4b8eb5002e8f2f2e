/*
 * Builds the per-server pieces of the operator client: the server proxy itself, the WCF service
 * clients and an object broker over the locally stored configuration. Every WCF client is made
 * from a named endpoint, the proxy's connection server name and its port mapping. Clients that
 * need a logon also receive the proxy's credential provider, while the version information, server
 * information and change password clients are made without one. Proxies and the server manager
 * call these methods as the logon goes on: first the version and data access clients for remote
 * authentication, then the rest of the single-site clients, and finally a poller that checks for
 * configuration changes at a fixed interval.
 */
namespace Ixdalin.Vms.Frontend.OpClient.ServerManagement
{
    using System;
    using System.Collections.Generic;
    using Ixdalin.Vms.Core;
    using Ixdalin.Vms.Frontend.OpClient.Communication;
    using Ixdalin.Vms.Frontend.OpClient.Remoting.SingleSiteClient;
    using Ixdalin.Vms.Frontend.OpClient.StateService;
    using Ixdalin.Vms.Frontend.OpClient.Wcf;
    using Ixdalin.Vms.Frontend.OpClient.Wcf.Alarms;
    using Ixdalin.Vms.Frontend.OpClient.Wcf.CentralServerServices.Alarms;
    using Ixdalin.Vms.Shared.Communication.WcfClient;
    using Ixdalin.Vms.Shared.WebServices.Contracts.AlarmService;
    using Ixdalin.Vms.Shared.WebServices.Contracts.ChangePasswordService;
    using Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess;
    using Ixdalin.Vms.Shared.WebServices.Contracts.DeviceControl;
    using Ixdalin.Vms.Shared.WebServices.Contracts.EventsAndStates;
    using Ixdalin.Vms.Shared.WebServices.Contracts.FileTransfer;
    using Ixdalin.Vms.Shared.WebServices.Contracts.ServerInformation;
    using Ixdalin.Vms.Shared.WebServices.Contracts.VersionInformation;
    using ObjectRepository;
    using ObjectRepository.Packages.Trees;
    using ObjectRepository.Storage;
    using ObjectRepository.Storage.FileStorage;
    using IServerIdProvider = Ixdalin.Vms.Frontend.OpClient.Communication.IServerIdProvider;

    /// <summary>
    /// Makes the server proxies and their clients: the WCF clients of the server's services (endpoints
    /// "&lt;Service&gt;ClientEndPoint" of the program's configuration, "localhost" replaced by the server's address)
    /// and the object broker on the client's copy of the server's configuration.
    /// </summary>
    public class CentralServerProxyFactory : ICentralServerProxyFactory
    {
        /// <summary>
        /// One minute between configuration change checks, shared by every poller this factory
        /// makes.
        /// </summary>
        private static readonly TimeSpan ConfigChangePollInterval = TimeSpan.FromMinutes(1);

        public CentralServerProxyFactory(IApplicationInstanceIdProvider applicationInstanceIdProvider)
        {
            ApplicationInstanceIdProvider = applicationInstanceIdProvider;
        }

        public IApplicationInstanceIdProvider ApplicationInstanceIdProvider { get; }

        /// <summary>
        /// Static, and it takes the proxy information together with a separate credential provider,
        /// so it needs no factory instance; the remote authentication set calls it with the proxy's
        /// own credentials.
        /// </summary>
        public static ISingleSiteClient CreateDataAccessServiceClient(ICentralServerProxyInfo serverProxy, ICredentialProvider credentials)
        {
            return new DataAccessServiceClient(serverProxy, WcfClientFactory.CreateAuthenticatedWcfClient<IDataAccessService>(
                credentials, "DataAccessClientEndPoint", serverProxy.ServerNameForConnection, serverProxy.GetVmsServicePortMapping()));
        }

        public ICentralServerProxy CreateNetworkServerProxy(ICentralServerManagerInfo parent, CentralServerProxyDescriptor descriptor, IServerIdProvider serverIdProvider)
        {
            // The factory passes itself to the proxy, so the proxy can build its own clients
            // through these methods later.
            return new CentralServerProxy(parent, this, descriptor, serverIdProvider);
        }

        public IEnumerable<ISingleSiteClient> CreateClientsForRemoteAuthenticationViaWcf(ICentralServerProxy serverProxy)
        {
            // The version information client connects without credentials and the data access
            // client with them; the array returns them in that order.
            return new[]
            {
                new VersionInformationServiceClient(serverProxy, WcfClientFactory.CreateWcfClient<IVersionInformationService>(
                    "VersionInformationClientEndPoint", serverProxy.ServerNameForConnection, serverProxy.GetVmsServicePortMapping())),
                CreateDataAccessServiceClient(serverProxy, serverProxy.CredentialProvider),
            };
        }

        public ObjectBrokerClient CreateObjectBrokerClient(ICentralServerProxy serverProxy, IServerIdProvider serverIdProvider)
        {
            // Every call opens its own file storage over the proxy's local configuration copy, and
            // that storage is handed to the returned broker client.
            var storage = new StorageManager(new FileStorage());
            try
            {
                storage.Open(serverProxy.GetConfigFileFullPath());
                return new ObjectBrokerClient(new ObjectBroker(storage), storage, Guid.Empty);
            }
            catch
            {
                // If opening the file or building the broker throws, the storage is disposed here
                // and the exception is rethrown unchanged, so no storage is left open.
                storage.Dispose();
                throw;
            }
        }

        public IServerInformationClient CreateServerInformationClient(ICentralServerProxy serverProxy, IServerIdProvider serverIdProvider)
        {
            // Made without credentials; the server id provider is passed on to the client.
            return new ServerInformationClient(serverProxy, WcfClientFactory.CreateWcfClient<IServerInformationService>(
                "ServerInformationClientEndPoint", serverProxy.ServerNameForConnection, serverProxy.GetVmsServicePortMapping()), serverIdProvider);
        }

        /// <summary>The client's user preference service client is not among the parts yet.</summary>
        public ISingleSiteClient CreateUserPreferencesClient(ICentralServerProxy serverProxy)
        {
            throw new NotSupportedException("No user preference service client is built yet.");
        }

        public IEnumerable<ISingleSiteClient> UpgradeMainServerToSingleSiteServer(ICentralServerProxy serverProxy)
        {
            // Five clients that extend a main server connection to a full single-site one. The
            // logbook writer uses the device control endpoint, and the alarm pull and alarm state
            // clients each get their own authenticated alarm channel, all of them made with the
            // proxy's credentials.
            return new ISingleSiteClient[]
            {
                CreateDeviceStateControllerClient(serverProxy),
                CreateDeviceControlClient(serverProxy),
                new LogbookWriterClient(serverProxy, WcfClientFactory.CreateAuthenticatedWcfClient<IDeviceControlService>(
                    serverProxy.CredentialProvider, "DeviceControlClientEndPoint", serverProxy.ServerNameForConnection, serverProxy.GetVmsServicePortMapping())),
                new AlarmPullClient(serverProxy, WcfClientFactory.CreateAuthenticatedWcfClient<IAlarmService>(
                    serverProxy.CredentialProvider, "AlarmClientEndPoint", serverProxy.ServerNameForConnection, serverProxy.GetVmsServicePortMapping())),
                new AlarmStateControllerClient(serverProxy, WcfClientFactory.CreateAuthenticatedWcfClient<IAlarmService>(
                    serverProxy.CredentialProvider, "AlarmClientEndPoint", serverProxy.ServerNameForConnection, serverProxy.GetVmsServicePortMapping())),
            };
        }

        /// <summary>The multisite (enabler) tree of the main server needs the structural tree parts, not built yet.</summary>
        public ILogicalTreeNodeRootClient CreateLogicalTreeNodeRootClientForEnabler(ICentralServerProxy serverProxy)
        {
            throw new NotSupportedException("No logical tree root client of the main server is built yet.");
        }

        public ILogicalTreeNodeRootClient CreateLogicalTreeNodeRootForNetworkServer(ICentralServerProxy serverProxy, LogicalTreeNode mainServerLogicalTreeNodeRoot, int serverTreeNodeCriteriaIndex)
        {
            // Only wraps its arguments; no WCF channel is made here.
            return new NodeRootClientForNetworkServer(serverProxy, mainServerLogicalTreeNodeRoot, serverTreeNodeCriteriaIndex);
        }

        public IDeviceStateServiceClient CreateServerStateClient(ICentralServerProxy serverProxy, ILogicalTreeNodeRootClient logicalTreeNodeRootClient)
        {
            // Made from the given tree root client; no endpoint or credentials are used here.
            return new ServerStateClient(serverProxy, logicalTreeNodeRootClient);
        }

        public DeviceStateControllerClient CreateDeviceStateControllerClient(ICentralServerProxy serverProxy)
        {
            // Public so that UpgradeMainServerToSingleSiteServer and other callers build this
            // client in the same way, over the events and states endpoint with the proxy's
            // credentials.
            return new DeviceStateControllerClient(serverProxy, WcfClientFactory.CreateAuthenticatedWcfClient<IEventsAndStates>(
                serverProxy.CredentialProvider, "EventsAndStatesClientEndPoint", serverProxy.ServerNameForConnection, serverProxy.GetVmsServicePortMapping()));
        }

        public DeviceControlServiceClient CreateDeviceControlClient(ICentralServerProxy serverProxy)
        {
            // Built the same way as the other authenticated clients, over the device control
            // endpoint.
            return new DeviceControlServiceClient(serverProxy, WcfClientFactory.CreateAuthenticatedWcfClient<IDeviceControlService>(
                serverProxy.CredentialProvider, "DeviceControlClientEndPoint", serverProxy.ServerNameForConnection, serverProxy.GetVmsServicePortMapping()));
        }

        /// <summary>The logbook search clients are 158's (not in the build yet).</summary>
        public List<ISingleSiteClient> CreateLogBookSearchAndSearchEventClient(ICentralServerProxy serverProxy)
        {
            throw new NotSupportedException("The logbook search clients (158) are not built yet.");
        }

        public List<ISingleSiteClient> CreateAllNetworkServerClientsExceptCoreClients(ICentralServerProxy serverProxy)
        {
            // Returns a new list on every call, holding the same five clients as
            // UpgradeMainServerToSingleSiteServer, so a caller can add to it without affecting
            // anyone else's list.
            return new List<ISingleSiteClient>(UpgradeMainServerToSingleSiteServer(serverProxy));
        }

        /// <summary>The change-password service needs no logon: the log-on may have been refused because the password must change.</summary>
        public IChangePasswordClient CreateClientForChangeUserPasswordViaWcf(ICentralServerProxy serverProxy)
        {
            return new ChangePasswordClient(serverProxy, WcfClientFactory.CreateWcfClient<IChangePasswordService>(
                "ChangePasswordClientEndPoint", serverProxy.ServerNameForConnection, serverProxy.GetVmsServicePortMapping()));
        }

        public FileTransferClientService CreateFileTransferSingleSiteClient(ICentralServerProxy serverProxy)
        {
            // Authenticated with the proxy's credential provider, like the other clients that act
            // on the server's data.
            return new FileTransferClientService(serverProxy, WcfClientFactory.CreateAuthenticatedWcfClient<IFileTransferService>(
                serverProxy.CredentialProvider, "FileTransferClientEndPoint", serverProxy.ServerNameForConnection, serverProxy.GetVmsServicePortMapping()));
        }

        public ConfigChangePoller CreateConfigChangePoller(ICentralServerProxy serverProxy, IConfigChangeRestartHandler configChangeRestartHandler, Guid referenceConfigurationId)
        {
            // Polls through the server information client the proxy already holds, comparing
            // against referenceConfigurationId once per ConfigChangePollInterval, so that client
            // has to be registered with the proxy before this call.
            return new ConfigChangePoller(serverProxy.GetClient<IServerInformationClient>(), referenceConfigurationId, ConfigChangePollInterval);
        }
    }
}

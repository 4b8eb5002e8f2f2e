/*
 * Contract for everything a central server proxy needs made: the proxy itself, the WCF clients
 * grouped by logon stage, the object broker over the local configuration copy, the tree root
 * clients and the configuration change poller. The server manager and the proxies depend on this
 * interface and not on the concrete factory, so another implementation can supply different
 * clients.
 */
namespace Ixdalin.Vms.Frontend.OpClient.ServerManagement
{
    using System;
    using System.Collections.Generic;

    using Ixdalin.Vms.Frontend.OpClient.Communication;
    using Ixdalin.Vms.Frontend.OpClient.Remoting;
    using Ixdalin.Vms.Frontend.OpClient.Remoting.SingleSiteClient;
    using Ixdalin.Vms.Frontend.OpClient.Wcf;
    using ObjectRepository.Packages.Trees;

    using IServerIdProvider = Ixdalin.Vms.Frontend.OpClient.Communication.IServerIdProvider;

    /// <summary>
    /// Creates the server proxies and the single-site clients (WCF and remoting) each of them
    /// holds; the server manager and the proxies ask it for every client at the point of the
    /// logon where the client is needed.
    /// </summary>
    public interface ICentralServerProxyFactory
    {
        /// <summary>
        /// The application instance id provider that callers can read from the factory.
        /// </summary>
        IApplicationInstanceIdProvider ApplicationInstanceIdProvider { get; }

        ICentralServerProxy CreateNetworkServerProxy(ICentralServerManagerInfo parent, CentralServerProxyDescriptor descriptor, IServerIdProvider serverIdProvider);

        /// <summary>
        /// Clients needed while the logon is being authenticated remotely, before the remaining
        /// clients are made.
        /// </summary>
        IEnumerable<ISingleSiteClient> CreateClientsForRemoteAuthenticationViaWcf(ICentralServerProxy serverProxy);

        /// <summary>
        /// Broker client over the server's configuration as stored on the client.
        /// </summary>
        ObjectBrokerClient CreateObjectBrokerClient(ICentralServerProxy serverProxy, IServerIdProvider serverIdProvider);

        IServerInformationClient CreateServerInformationClient(ICentralServerProxy serverProxy, IServerIdProvider serverIdProvider);

        ISingleSiteClient CreateUserPreferencesClient(ICentralServerProxy serverProxy);

        /// <summary>
        /// Clients added once the main server is used as a single-site server.
        /// </summary>
        IEnumerable<ISingleSiteClient> UpgradeMainServerToSingleSiteServer(ICentralServerProxy serverProxy);

        ILogicalTreeNodeRootClient CreateLogicalTreeNodeRootClientForEnabler(ICentralServerProxy serverProxy);

        /// <summary>
        /// Tree root client of one network server, placed under the main server's tree root.
        /// </summary>
        ILogicalTreeNodeRootClient CreateLogicalTreeNodeRootForNetworkServer(ICentralServerProxy serverProxy, LogicalTreeNode mainServerLogicalTreeNodeRoot, int serverTreeNodeCriteriaIndex);

        IDeviceStateServiceClient CreateServerStateClient(ICentralServerProxy serverProxy, ILogicalTreeNodeRootClient logicalTreeNodeRootClient);

        DeviceStateControllerClient CreateDeviceStateControllerClient(ICentralServerProxy serverProxy);

        DeviceControlServiceClient CreateDeviceControlClient(ICentralServerProxy serverProxy);

        List<ISingleSiteClient> CreateLogBookSearchAndSearchEventClient(ICentralServerProxy serverProxy);

        /// <summary>
        /// Returns a list that the caller may extend.
        /// </summary>
        List<ISingleSiteClient> CreateAllNetworkServerClientsExceptCoreClients(ICentralServerProxy serverProxy);

        IChangePasswordClient CreateClientForChangeUserPasswordViaWcf(ICentralServerProxy serverProxy);

        FileTransferClientService CreateFileTransferSingleSiteClient(ICentralServerProxy serverProxy);

        /// <summary>
        /// The poller compares the server's configuration against referenceConfigurationId.
        /// </summary>
        ConfigChangePoller CreateConfigChangePoller(ICentralServerProxy serverProxy, IConfigChangeRestartHandler configChangeRestartHandler, Guid referenceConfigurationId);
    }
}

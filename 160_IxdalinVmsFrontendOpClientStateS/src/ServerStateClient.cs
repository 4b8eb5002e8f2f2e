/*
 * Publishes one server's connection state as device state-change events and does nothing else: the
 * subscription, connect and disconnect members have empty bodies. A state comes in through
 * SetServerConnectionState, or through TriggerServerStateChangeEvent, which re-reads the parent's
 * current state. RaiseServerStateChange then builds the server's InstanceId from the root logical
 * tree node. It asks ServerStateHelper for event args covering that id plus the nodes cached under
 * the parent's ServerName, and raises StateChange once per arg. Related nodes only appear after
 * ServerStateHelper.FillRelatedNodesCache has run.
 */
namespace Ixdalin.Vms.Frontend.OpClient.StateService
{
    using System;
    using Ixdalin.Utilities;
    using Ixdalin.Vms.Frontend.OpClient.Communication;
    using Ixdalin.Vms.Frontend.OpClient.Wcf;
    using log4net;
    using ObjectRepository;

    public sealed class ServerStateClient : IDeviceStateServiceClient, ISingleSiteClient
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(ServerStateClient));

        private readonly ICentralServerProxyInfo parent;
        private readonly ILogicalTreeNodeRootClient logicalTreeNodeRootClient;

        public ServerStateClient(ICentralServerProxyInfo parent, ILogicalTreeNodeRootClient logicalTreeNodeRootClient)
        {
            this.parent = parent;
            this.logicalTreeNodeRootClient = logicalTreeNodeRootClient;
        }

        /// <inheritdoc />
        public event EventHandler<DeviceStateClient.StateChangedEventArgs> StateChange;

        /// <inheritdoc />
        public Type ClientType => typeof(IDeviceStateServiceClient);

        /// <summary>
        /// No subscriptions are stored, so adding, removing or resubscribing changes nothing this
        /// class later reports.
        /// </summary>
        public void AddDeviceSubscription(InstanceId deviceId)
        {
        }

        /// <inheritdoc />
        public void RemoveDeviceSubscription(InstanceId device)
        {
        }

        /// <inheritdoc />
        public void Resubscribe(InstanceId[] instanceIds)
        {
        }

        /// <inheritdoc />
        public void TriggerServerStateChangeEvent()
        {
            this.RaiseServerStateChange(this.parent.ServerConnectionState);
        }

        /// <inheritdoc />
        public void ConnectAsynchronously()
        {
        }

        /// <inheritdoc />
        public void DisconnectAsynchronously()
        {
        }

        /// <inheritdoc />
        public bool SetRelayState(InstanceId relayDeviceId, bool newStateIsOn)
        {
            // Reports success without contacting any relay.
            return true;
        }

        public void SetServerConnectionState(ServerConnectionState serverConnectionState)
        {
            this.RaiseServerStateChange(serverConnectionState);
        }

        private void RaiseServerStateChange(ServerConnectionState serverConnectionState)
        {
            // A direct cast, so a linked object that is not a DataObject throws
            // InvalidCastException before any event is raised.
            var multisiteServerLogicalTreeNode = (DataObject)this.logicalTreeNodeRootClient.LogicalTreeNodeRoot.LinkedObject;
            var serverInstanceId = new InstanceId(multisiteServerLogicalTreeNode.DataObjectId, multisiteServerLogicalTreeNode.ServerId);

            // Events go out in list order: the server's own node first, then each cached related
            // node.
            foreach (var stateChangedEventArgs in ServerStateHelper.GetServerAndServerRelatedNodesStateChangedArgs(this.parent.ServerName, serverInstanceId,
                         serverConnectionState))
            {
                this.RaiseStateChange(stateChangedEventArgs);
            }
        }

        private void RaiseStateChange(DeviceStateClient.StateChangedEventArgs e)
        {
            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("for server {2}: {0}: {1}", e.StateName, e.StateValue, this.parent.ServerName);
            }

            // With no subscribers nothing happens; the null-conditional call reads the delegate
            // once, so a handler removed after that read is still called this time.
            this.StateChange?.Invoke(this, e);
        }
    }
}

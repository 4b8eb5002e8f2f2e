namespace Ixdalin.Vms.Frontend.OpClient.ServerManagement
{
    using System;
    using System.Linq;
    using Ixdalin.Vms.Frontend.OpClient.Communication;
    using ObjectRepository.Packages.Trees;

    /// <summary>
    /// The logical tree of a network server as the main server's tree holds it: the main server's root, and the
    /// server's own node, the root's child at the server's position in the tree.
    /// </summary>
    public class NodeRootClientForNetworkServer : ILogicalTreeNodeRootClient
    {
        private readonly int serverTreeNodeCriteriaIndex;

        public NodeRootClientForNetworkServer(ICentralServerProxyInfo parentProxy, LogicalTreeNode mainServerLogicalTreeNodeRoot, int serverTreeNodeCriteriaIndex)
        {
            ParentProxy = parentProxy;
            LogicalTreeNodeRoot = mainServerLogicalTreeNodeRoot;
            this.serverTreeNodeCriteriaIndex = serverTreeNodeCriteriaIndex;
        }

        public LogicalTreeNode LogicalTreeNodeRoot { get; }

        public LogicalTreeNode LogicalTreeNodeRootForServerOnly =>
            LogicalTreeNodeRoot.Children.Cast<LogicalTreeNode>().ElementAtOrDefault(serverTreeNodeCriteriaIndex);

        public ICentralServerProxyInfo ParentProxy { get; private set; }

        public Type ClientType => typeof(ILogicalTreeNodeRootClient);

        public void SetParentProxy(ICentralServerProxyInfo parentProxy)
        {
            ParentProxy = parentProxy;
        }

        public void SetServerConnectionState(ServerConnectionState serverConnectionState)
        {
        }
    }
}

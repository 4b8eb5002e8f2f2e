namespace Ixdalin.Vms.Frontend.OpClient.Communication
{
    using ObjectRepository.Packages.Trees;

    /// <summary>
    ///     Interface which provide accessor for logical tree root nodes.
    /// </summary>
    public interface ILogicalTreeNodeRootClient : ISingleSiteClient
    {
        /// <summary>
        ///     Gets the root node of the logical tree.
        /// </summary>
        LogicalTreeNode LogicalTreeNodeRoot { get; }

        /// <summary>
        ///     Server connection and auth independent logical tree for local and embedded network.
        ///     This tree must only be used for initial display of OU Tree in UGMDemo or Project Tool.
        ///     Never EVER use this tree for security operations.
        /// </summary>
        LogicalTreeNode LogicalTreeNodeRootForServerOnly { get; }

        /// <summary>
        ///  Gets the parent proxy.
        /// </summary>
        ICentralServerProxyInfo ParentProxy { get;  }
    }
}

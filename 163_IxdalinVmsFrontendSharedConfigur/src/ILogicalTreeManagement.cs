using System.Collections.Generic;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Base;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.LogicalTree;

namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If {
    /// <summary>
    /// Provides access to the logical tree.
    /// </summary>
    public interface ILogicalTreeManagement {
        /// <summary>
        /// Gets a list of nodes of the logical tree.
        /// </summary>
        /// <param name="anyLinkedObject">Any linked object in the current public configuration.</param>
        /// <returns>A list of nodes of the logical tree.</returns>
        IEnumerable<ILogicalTreeNode> FindAllLogicalTreeNodes( IConfigApiItem anyLinkedObject );

        /// <summary>
        /// Gets the root node of the logical tree.
        /// </summary>
        /// <returns>The root node of the logcial tree.</returns>
        ILogicalTreeRootNode GetLogicalTreeRootNode( );

        /// <summary>
        /// Creates a logical tree structure node.
        /// </summary>
        /// <param name="logicalTreeParentNode">Logical tree parent node.</param>
        /// <param name="displayName">The displayed name of the node.</param>
        /// <returns>The created node.</returns>
        ILogicalTreeNode CreateLogicalTreeStructureNode( ILogicalTreeNode logicalTreeParentNode, string displayName );

        /// <summary>
        /// Creates a logical tree node linked to a device of the public configuration.
        /// </summary>
        /// <param name="logicalTreeParentNode">Logical tree parent node.</param>
        /// <param name="anyLinkedObject">The linked object.</param>
        /// <returns>The created node.</returns>
        ILogicalTreeNode CreateLogicalTreeNode( ILogicalTreeNode logicalTreeParentNode, IConfigApiItem anyLinkedObject );
    }
}

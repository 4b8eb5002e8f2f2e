/*
 * Root node of the logical tree and the data object it links to, which holds a logical number and
 * a target server id.
 */
namespace ObjectRepository.Packages.Trees
{
    [TypeSystem.DataClass(typeof(TreePackage), SecurityCheck = TypeSystem.Secured.None)]
    public class LogicalTreeNodeRoot : LogicalTreeNode
    {
        public LogicalTreeNodeRoot()
            : base(new LogicalTreeStructureNodeDataObject())
        {
            // The base constructor links a structure-node data object first; this line replaces it
            // with the root data object.
            LinkedObject = new LogicalTreeNodeRootDataObject();
        }
    }


    [TypeSystem.DataClass(typeof(TreePackage))]
    public class LogicalTreeNodeRootDataObject : DataObject
    {
        /// <summary>
        /// Internal constructor, so only code in this assembly can create root data objects.
        /// </summary>
        internal LogicalTreeNodeRootDataObject()
        {
        }

        public int LogicalNumber { get; set; }
        public System.Guid TargetServerId { get; set; }
    }
}

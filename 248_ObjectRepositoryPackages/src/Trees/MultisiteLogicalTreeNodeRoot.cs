/*
 * Root node for the multisite logical tree, linked to its own empty data object type.
 */
namespace ObjectRepository.Packages.Trees
{
    [TypeSystem.DataClass(typeof(TreePackage))]
    public class MultisiteLogicalTreeNodeRoot : LogicalTreeNode
    {
        public MultisiteLogicalTreeNodeRoot()
            : base(new LogicalTreeStructureNodeDataObject())
        {
            // Replaces the structure-node link set by the base constructor with the multisite root
            // data object.
            LinkedObject = new MultisiteLogicalTreeNodeRootDataObject();
        }
    }

    [TypeSystem.DataClass(typeof(TreePackage))]
    public class MultisiteLogicalTreeNodeRootDataObject : DataObject
    {
        public MultisiteLogicalTreeNodeRootDataObject()
        {
        }
    }
}

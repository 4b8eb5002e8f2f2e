/*
 * Data object used as the default link for logical tree nodes.
 */
namespace ObjectRepository.Packages.Trees
{
    [TypeSystem.DataClass(typeof(TreePackage))]
    public class LogicalTreeStructureNodeDataObject : Core.StructureNodeDataObject
    {
        public LogicalTreeStructureNodeDataObject()
        {
        }
    }
}

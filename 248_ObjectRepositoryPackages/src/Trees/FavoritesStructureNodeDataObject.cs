/*
 * Favorites variant of the logical tree structure node, registered with the tree package, adding
 * no members of its own.
 */
namespace ObjectRepository.Packages.Trees
{
    using ObjectRepository;
    using ObjectRepository.Packages.Trees;
    using ObjectRepository.TypeSystem;
    
    [DataClass(typeof(TreePackage))]
    public class FavoritesStructureNodeDataObject : LogicalTreeStructureNodeDataObject
    {
        public FavoritesStructureNodeDataObject()
        {
        }

    }
}

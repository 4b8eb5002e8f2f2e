/*
 * Empty data object for the favorites tree root, registered with the tree package; only this
 * assembly can create it.
 */
namespace ObjectRepository.Packages.Trees
{
    using ObjectRepository;
    using ObjectRepository.Packages.Trees;
    using ObjectRepository.TypeSystem;
    
    [DataClass(typeof(TreePackage))]
    public class FavoritesTreeRootDataObject : DataObject
    {
        internal FavoritesTreeRootDataObject()
        {
        }
    }
}

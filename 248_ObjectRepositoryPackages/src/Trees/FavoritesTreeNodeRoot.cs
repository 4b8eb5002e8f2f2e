/*
 * Favorites tree root node, registered with the tree package, that gives its base one new root
 * data object and then sets LinkedObject to another new one.
 */
namespace ObjectRepository.Packages.Trees
{
    using ObjectRepository.TypeSystem;
    using System.ComponentModel;

    [DataClass(typeof(TreePackage))]
    public class FavoritesTreeNodeRoot : FavoritesTreeNode
    {
        public FavoritesTreeNodeRoot() : base((DataObject)new FavoritesTreeRootDataObject())
        {
            this.LinkedObject = new FavoritesTreeRootDataObject();
        }
    }
}

/*
 * Marks the root of a favorites tree: IsRootNode recognises a root by this type, and each root
 * links its own new root data object.
 */
namespace ObjectRepository.Packages.Trees.Obsolete
{
    using ObjectRepository.TypeSystem;

    /// <summary>
    /// Root node for FavoritesTree.
    /// </summary>
    [DataClass(typeof(TreePackage))]
    internal class FavoritesTreeNodeRoot : FavoritesTreeNode
    {
        /// <summary>
        /// The base constructor assigns LinkedObject, whose setter also stores the new data
        /// object's id in LinkedId.
        /// </summary>
        public FavoritesTreeNodeRoot()
            : base(new FavoritesTreeRootDataObject())
        {
        }
    }
}

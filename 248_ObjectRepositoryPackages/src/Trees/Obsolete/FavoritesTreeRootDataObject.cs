namespace ObjectRepository.Packages.Trees.Obsolete
{
    using ObjectRepository.TypeSystem;

    /// <summary>
    /// Store the DataObject of <see cref="T:FavoritesTreeNodeRoot"/>.
    /// </summary>
    [DataClass(typeof(TreePackage))]
    internal class FavoritesTreeRootDataObject : DataObject
    {
        /// <summary>
        /// The constructor is internal, so only this assembly creates these objects.
        /// </summary>
        internal FavoritesTreeRootDataObject()
        {
        }
    }
}

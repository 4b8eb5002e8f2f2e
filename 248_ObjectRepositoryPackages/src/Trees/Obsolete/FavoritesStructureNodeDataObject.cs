namespace ObjectRepository.Packages.Trees.Obsolete
{
    using ObjectRepository.TypeSystem;

    /// <summary>
    /// Store the DataObject of <see cref="T:FavoritesTreeNode"/>.
    /// </summary>
    [DataClass(typeof(TreePackage))]
    internal class FavoritesStructureNodeDataObject : LogicalTreeStructureNodeDataObject
    {
    }
}

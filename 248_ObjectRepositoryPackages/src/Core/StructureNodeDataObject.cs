namespace ObjectRepository.Packages.Core
{
    using ObjectRepository.Types;
    using ObjectRepository.Packages;
    using ObjectRepository;
    using ObjectRepository.TypeSystem;

    /// <summary>
    /// Used as a structure node; the constructor below builds an object that is not meant to be
    /// persisted.
    /// </summary>
    [DataClass(typeof(CorePackage))]
    public class StructureNodeDataObject : CoreDataObject
    {
        /// <summary>
        /// Creates a new empty fully-qualified StructureNodeDataObject, uninteded to be persisted.
        /// </summary>
        public StructureNodeDataObject()
        {
        }
    }
}

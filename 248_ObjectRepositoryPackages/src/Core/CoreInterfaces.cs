/*
 * Declares small interfaces through which data objects expose an owner, an original device, a
 * resource and an integer sort criterion.
 */
namespace ObjectRepository.Packages.Core
{
    using ObjectRepository.Packages;
    using System;
    using ObjectRepository.Packages.Resources;

    /// <summary>
    /// Composite interface is part of the composite pattern implementation.
    /// </summary>
    public interface Composite
    {
        Object Owner { get; set; }
    }

    public interface IRedundantDevice
    {
        DataObject OriginalDevice { get; }
    }

    public interface IResourceOwner
    {
        ResourceDataObject Resource { get; set; }
    }

    public interface OrderBy
    {
        /// <summary>
        /// OrderByComparer sorts by this value, smallest first.
        /// </summary>
        Int32 Criteria { get; set; }
    }
}

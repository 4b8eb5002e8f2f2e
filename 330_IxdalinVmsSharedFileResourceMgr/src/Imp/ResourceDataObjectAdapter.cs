namespace Ixdalin.Vms.Shared.FileResourceMgr.Imp
{
    using System;
    using ObjectRepository.Packages.Resources;

    /// <summary>A resource object of the configuration seen as a file resource.</summary>
    public class ResourceDataObjectAdapter : IFileResource
    {
        private readonly ResourceDataObject resource;

        public ResourceDataObjectAdapter(ResourceDataObject resource)
        {
            this.resource = resource ?? throw new ArgumentNullException(nameof(resource));
        }

        public Guid Id => resource.Id;

        public Guid ServerId => resource.ServerId;
    }
}

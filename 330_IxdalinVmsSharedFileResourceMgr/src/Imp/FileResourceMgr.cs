namespace Ixdalin.Vms.Shared.FileResourceMgr.Imp
{
    using System;
    using System.IO;
    using ObjectRepository;
    using ObjectRepository.Packages.Resources;

    /// <summary>
    /// Gives the local copy of a file resource of the configuration (alarm sounds, logos, documents): the resource's
    /// data written once under the local application data folder (Ixdalin\VMS\FileResources\&lt;server id&gt;), named
    /// by its id with its file's extension. A resource the configuration lacks has no path (null).
    /// </summary>
    public class FileResourceMgr : IFileResourceMgr
    {
        private readonly IObjectBroker broker;
        private readonly object sync = new object();

        public FileResourceMgr(IObjectBroker broker)
        {
            this.broker = broker ?? throw new ArgumentNullException(nameof(broker));
        }

        public string GetLocalFilePath(IFileResource resource) => GetLocalFilePath(resource.Id, resource.ServerId);

        public string GetLocalFilePath(Guid resourceId, Guid serverId)
        {
            var resource = broker.GetObjectById(resourceId, serverId) as BaseResourceDataObject;
            if (resource?.Data == null)
            {
                return null;
            }

            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Ixdalin", "VMS", "FileResources", serverId.ToString());
            string path = Path.Combine(folder, resourceId + Path.GetExtension(resource.FileName ?? string.Empty));
            lock (sync)
            {
                if (!File.Exists(path))
                {
                    Directory.CreateDirectory(folder);
                    File.WriteAllBytes(path, resource.Data);
                }
            }

            return path;
        }
    }
}

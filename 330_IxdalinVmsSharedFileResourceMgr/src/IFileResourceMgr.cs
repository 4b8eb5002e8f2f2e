namespace Ixdalin.Vms.Shared.FileResourceMgr
{
    using System;

    /// <summary>
    /// The file resources of the configuration (images, documents, sounds) as local files the client can open.
    /// </summary>
    public interface IFileResourceMgr
    {
        string GetLocalFilePath(Guid resourceId, Guid serverId);

        string GetLocalFilePath(IFileResource resource);
    }

    /// <summary>A file resource of one server's configuration.</summary>
    public interface IFileResource
    {
        Guid Id { get; }

        Guid ServerId { get; }
    }
}

using System;

namespace Ixdalin.Vms.Shared.FileResourceMgr
{
    /// <summary>
    /// Gives the local copy of a file resource (sound, logo, document) of a server's configuration.
    /// </summary>
    public interface IFileResourceMgr
    {
        string GetLocalFilePath(Guid resourceId, Guid serverId);
    }
}

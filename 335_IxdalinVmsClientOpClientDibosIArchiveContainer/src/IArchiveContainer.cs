using System;

namespace Ixdalin.Vms.Client.OpClient.Dibos.IArchiveContainer
{
    /// <summary>
    /// A camera's DiBos archive: the archive and its info, and the camera and server it belongs to.
    /// </summary>
    public interface IArchiveContainer
    {
        interop.dbserver.IArchive IArchive { get; }

        interop.dbserver.IArchiveInfo IArchiveInfo { get; }

        Guid CameraId { get; }

        Guid ServerId { get; }
    }
}

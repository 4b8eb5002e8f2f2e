namespace Ixdalin.Vms.Client.OpClient.Dibos.IArchiveContainer
{
    /// <summary>
    /// A camera's DiBos archive: the archive and its info, and (as its ArchiveInfo) the camera and server it belongs to.
    /// </summary>
    public interface IArchiveContainer : Ixdalin.Vms.Dvs.Api.ArchiveInfo
    {
        interop.dbserver.IArchive IArchive { get; }

        interop.dbserver.IArchiveInfo IArchiveInfo { get; }
    }
}

// Type of the missing assembly Ixdalin.Vms.Shared.BvipArchiveAccess (beside IServerNamesProvider), kept here until
// that assembly gets a part of its own.
namespace Ixdalin.Vms.Shared.BvipArchiveAccess
{
    /// <summary>
    /// Opens the archive of a camera on its recorder (194's archive accesses); the VRM playback content services get it
    /// on creation. No file calls a member of it.
    /// </summary>
    public interface IArchiveFactory
    {
    }
}

namespace Ixdalin.Vms.Shared.Nvr.RavenStorage
{
    /// <summary>
    /// An archive of the NVR's native storage (an imported or exported recording), as the additional data archive
    /// search (161) takes it. No file calls a member of it.
    /// </summary>
    public interface IArchive
    {
    }
}

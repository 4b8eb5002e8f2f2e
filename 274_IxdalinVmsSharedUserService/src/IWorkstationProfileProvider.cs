using ObjectRepository.Packages.Core;

namespace Ixdalin.Vms.Shared.UserService
{
    /// <summary>
    /// Gives the configuration of the workstation this client runs on.
    /// </summary>
    public interface IWorkstationProfileProvider
    {
        WorkstationDataObject LocalWorkstation { get; }
    }
}

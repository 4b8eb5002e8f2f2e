using ObjectRepository.Packages.Nvr;

namespace Ixdalin.Vms.Frontend.ConfigClient.Common.Interfaces
{
    /// <summary>
    /// Keeps the mirror VRM of a VRM in line with it after its pools changed (113's device tree page, 045's scan).
    /// </summary>
    public interface IMirroredVrmManager
    {
        void UpdateMirroredVrm(VrmDataObject vrm);

        void UpdateAllMirroredVrms();
    }

    /// <summary>
    /// Tells whether a VRM runs a software version the configuration client supports.
    /// </summary>
    public interface IVrmVersionChecker
    {
        /// <summary>False for an unsupported version; versionUndetermined is set when the version could not be read.</summary>
        bool IsVrmVersionValid(BaseVrmDataObject vrm, out bool versionUndetermined);
    }
}

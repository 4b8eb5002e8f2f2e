using Ixdalin.Cctv.DeviceApi;

namespace Ixdalin.Vms.Shared.Infrastructure.Services
{
    /// <summary>Finds a camera by the logical number an operator types (on a keyboard).</summary>
    public interface ICameraDiscoveryService
    {
        ICamera FindCamera(int logicalNumber);

        ICamera FindCameraByMultisSiteLogicalNumber(int multisiteLogicalNumber);

        int GetLogicalNumber(ICamera camera);

        int GetMultisiteLogicalNumber(ICamera camera);
    }
}

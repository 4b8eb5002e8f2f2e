using Ixdalin.Cctv.DeviceApi.DeviceData;

namespace Ixdalin.Vms.Shared.Dome.Services
{
    /// <summary>A dome service as the clients ask it (the keyboard, the client scripts' API): does it work with a camera.</summary>
    public interface IDomeService
    {
        bool WorksWith(ICameraDeviceData camera);
    }
}

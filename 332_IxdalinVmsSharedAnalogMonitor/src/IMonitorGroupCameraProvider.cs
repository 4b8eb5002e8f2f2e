using System;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Shared.WebServices.Contracts.DecoderManagement;

namespace Ixdalin.Vms.Shared.AnalogMonitor.Services
{
    /// <summary>Gives the data a monitor group needs to show a camera.</summary>
    public interface IMonitorGroupCameraProvider
    {
        MonitorGroupCamera GetMonitorGroupCamera(ICamera camera);

        /// <summary>As GetMonitorGroupCamera, for the current user on the server: a camera the user may not see
        /// gives an empty camera (Id Guid.Empty).</summary>
        MonitorGroupCamera GetMonitorGroupCameraWithPermissionsCheck(ICamera camera, Guid serverId);

        /// <summary>Fills the camera's encoder data (address, protocol, password, input) from the encoder.</summary>
        void InitEncoderData(ICamera encoder, MonitorGroupCamera camera);
    }
}

/*
 * Exposes recording schedules and camera data, listed per encoder or found for one device camera,
 * with LoadData to fill the model.
 */
using System.Collections.Generic;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Cctv.DeviceApi.Config;
using ObjectRepository.Vms.Recording;

namespace ObjectRepository.Vms.Recording
{
    public interface IRecordingSettingsModel
    {
        void LoadData();
        IEnumerable<IRecordingScheduleData> Schedules { get; }
        IEnumerable<IVcsCameraData> Cameras(IConfigurableEncoder encoder);

        IVcsCameraData Camera(ICamera camera);
    }
}

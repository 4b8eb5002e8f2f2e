using Ixdalin.Cctv.DeviceApi;

namespace Ixdalin.Vms.Client.OpClient.RecordingService
{
    /// <summary>Finds the device that records a camera (null when none does).</summary>
    public interface IRecordingDeviceMgr
    {
        IRecordingDevice RecordingDevice(ICamera camera);
    }

    /// <summary>A device that starts and stops manual recordings of the cameras it works with.</summary>
    public interface IRecordingDevice
    {
        bool WorksWith(ICamera camera);

        bool StartRecording(ICamera camera);

        bool StopRecording(ICamera camera);

        bool IsManualRecordingOn(ICamera camera);
    }
}

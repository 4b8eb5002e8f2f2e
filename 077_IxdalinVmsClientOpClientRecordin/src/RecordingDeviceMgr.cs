/*
 * Returns the first component in the container that reports it works with the camera, in the order
 * Components enumerates them, or null when no component does.
 */
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.ComponentModel;

namespace Ixdalin.Vms.Client.OpClient.RecordingService
{
    public sealed class RecordingDeviceMgr : Container, IRecordingDeviceMgr
    {
        public IRecordingDevice RecordingDevice(ICamera camera)
        {
            foreach (IRecordingDevice recordingDevice in Components)
            {
                if (recordingDevice.WorksWith(camera))
                {
                    return recordingDevice;
                }
            }
            return null;
        }
    }
}

using Ixdalin.Cctv.DeviceApi;

namespace Ixdalin.Vms.Server.AnalogMonitorGroup
{
    /// <summary>
    /// One cell of an alarm row; a null AlarmCam shows as "BlackMonitor" in the debug dump.
    /// </summary>
    public class AmgAlarmNode
    {
        // blank from this cam object will set the camera of the monitor to be blank

        public AmgCameraData AlarmCam;
        public IDewarperState AlarmCameraPanoramicPosition;

    } // class AmgAlarmNode


}

using System;
using Ixdalin.Cctv.VideoApi.Device;

namespace Ixdalin.Cctv.VideoApi.Detection
{
    /// <summary>A network scan: Start reports each device found through Detected until Stop (045's scan engine).</summary>
    public interface IDeviceDetector
    {
        event EventHandler<DeviceDataEventArgs> Detected;

        bool IsDetecting { get; }

        void Start();

        void Stop();
    }

    public class DeviceDataEventArgs : EventArgs
    {
        public DeviceDataEventArgs(IDeviceData deviceData)
        {
            DeviceData = deviceData;
        }

        public IDeviceData DeviceData { get; private set; }
    }
}

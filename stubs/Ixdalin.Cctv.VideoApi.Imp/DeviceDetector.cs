// Stand-in for the Video API's network scan (the device detector): it reports the devices the video SDK stand-in's
// discovery (DeviceFinderClass, the devices given to StandInDevices) answers with, on a background thread.
namespace Ixdalin.Cctv.VideoApi.Imp
{
    using System;
    using System.Threading;
    using Ixdalin.Cctv.VideoApi.Detection;
    using Ixdalin.Cctv.VideoApi.Device;
    using Ixdalin.VideoSDK.Device;

    public class DeviceDetector : IDeviceDetector
    {
        private volatile bool detecting;

        public event EventHandler<DeviceDataEventArgs> Detected;

        public bool IsDetecting
        {
            get { return detecting; }
        }

        public void Start()
        {
            detecting = true;
            var finder = new DeviceFinderClass();
            finder.DeviceDetected += info =>
            {
                if (detecting)
                {
                    Detected?.Invoke(this, new DeviceDataEventArgs(ToDeviceData(info)));
                }
            };
            new Thread(() => finder.StartDetect(0)) { IsBackground = true, Name = "DeviceDetector" }.Start();
        }

        public void Stop()
        {
            detecting = false;
        }

        private static IDeviceData ToDeviceData(DeviceInfo info)
        {
            var processing = info.SubType == DeviceSubtypeEnum.ENCODER ? StreamProcessingType.Encoding
                : info.SubType == DeviceSubtypeEnum.DECODER ? StreamProcessingType.Decoding : StreamProcessingType.Default;
            return new DeviceData(info.IPAddress, (int)info.Type, info.Type.ToString(), info.ProgID, processing, info.MacAddress, info.Name,
                info.Description, info.Audio, info.URL, new[] { info.URL });
        }
    }
}

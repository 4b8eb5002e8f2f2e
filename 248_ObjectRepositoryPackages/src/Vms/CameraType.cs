/*
 * Immutable description of a camera's type, which CameraDataObject.Type builds on every read. It
 * holds compatibility flags, protocol names, device type, friendly name and reference image
 * capability, all set once by a constructor and read-only after that.
 */
using Ixdalin.Cctv.DeviceApi;

namespace ObjectRepository.Packages.Vms
{
    public class CameraType : ICameraType
    {
        public bool IsVideoApiCompatible { get; private set; }
        public bool IsVideoSdkCompatible { get; private set; }

        public string Protocol { get; private set; }
        public StreamingProtocol StreamingProtocol { get; private set; }

        public string DeviceType { get; private set; }

        public string FriendlyName { get; private set; }

        public bool IsReferenceImageCapable { get; private set; }

        /// <summary>
        /// The six-argument form sets StreamingProtocol to StreamingProtocol.Default and passes
        /// every other value through unchanged.
        /// </summary>
        public CameraType(bool isVideoApiCompatible, bool isVideoSdkCompatible, string protocol, string deviceType,
            string friendlyName, bool isReferenceImageCapable)
            : this(isVideoApiCompatible, isVideoSdkCompatible, protocol, deviceType, friendlyName, isReferenceImageCapable, StreamingProtocol.Default)
        { }

        public CameraType(bool isVideoApiCompatible, bool isVideoSdkCompatible, string protocol, string deviceType,
            string friendlyName, bool isReferenceImageCapable, StreamingProtocol streamingProtocol)
        {
            IsVideoApiCompatible = isVideoApiCompatible;
            IsVideoSdkCompatible = isVideoSdkCompatible;
            Protocol = protocol;
            StreamingProtocol = streamingProtocol;
            DeviceType = deviceType;
            FriendlyName = friendlyName;
            IsReferenceImageCapable = isReferenceImageCapable;
        }
    }
}

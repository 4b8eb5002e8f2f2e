using System;

namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// Defines the interface for <see cref="ICamera.Type"/>
    /// </summary>
    public interface ICameraType
    {
        /// <summary>
        /// Gets a value indicating whether the device type is LiveVideo compatible.
        /// </summary>
        bool IsVideoApiCompatible { get; }

        /// <summary>
        /// Gets a value indicating whether the device type is VSDK compatible.
        /// </summary>
        bool IsVideoSdkCompatible { get; }

        /// <summary>
        /// Gets the protocol.
        /// </summary>
        string Protocol { get; }

        /// <summary>
        /// Gets the streaming protocol.
        /// </summary>
        StreamingProtocol StreamingProtocol { get; }

        /// <summary>
        /// Gets the device type.
        /// </summary>
        string DeviceType { get; }

        /// <summary>
        /// Gets the friendly name of the device type.
        /// </summary>
        string FriendlyName { get; }

        /// <summary>
        /// True if the camera type supports Reference Image
        /// </summary>
        bool IsReferenceImageCapable { get; }
    }
}

using System;
using Ixdalin.Utilities;

namespace Ixdalin.Cctv.DeviceApi
{
    using System.Collections.Generic;

    /// <summary>
    /// General camera object.
    /// </summary>
    /// <example>
    /// Implementation of the interface may use mock, database or video easy sdk.
    /// <code>
    /// var cam = CameraFactory.GetCamera(camGlobalID);
    /// string account = cam.Credentials.User;
    /// string passwd  = cam.Credentials.Password;
    /// RemoteDevice dev.ConnectV2("http://" + cam.NetworkAddress, account, passwd, "X509", "/LVC");
    /// </code>
    /// </example>
    public interface ICamera : INetworkDevice, IDisplayable
    {
        /// <summary>Gets the display name of the camera</summary>
        /// <value>Display name</value>
        string DisplayName { get; }

        /// <summary>Gets the ID of the camera</summary>
        Guid ID { get; }

        /// <summary>
        /// Instance identifier
        /// </summary>
        new InstanceId InstanceId { get; }

        /// <summary>Gets Camera number</summary>
        /// <value>Logical number as integer</value>
        int Number { get; }

        /// <summary>
        /// Information about the camera type
        /// </summary>
        ICameraType Type { get; }

        /// <summary>Gets input number</summary>
        Int32 InputNumber { get; }

        /// <summary>True if Camera is domecamera</summary>
        bool IsDomeEnabled { get; }

        /// <summary>
        /// Indicates whether camera supports ROI (Region of Interest).
        /// </summary>
        bool IsRoiEnabled { get; }

        /// <summary>Gets camera's panoramic mode</summary>
        PanoramicMode PanoramicMode { get; }

        /// <summary>
        /// The DomeSettings
        /// </summary>
        IDomeSettings DomeSettings { get; }

        /// <summary>Gets or sets the mounting position</summary>
        MountingPosition MountingPosition { get; set; }

        /// <summary>
        /// The progId of the camera
        /// </summary>
        string ProgId { get; }

        /// <summary>
        /// Flag to indicate if the camera is instant playback compatible
        /// </summary>
        bool IsInstantPlaybackCompatible { get; }

        /// <summary>
        /// Get the enabled dual recording
        /// </summary>
        DualRecordingEnum EnabledDualRecording { get; }

        /// <summary>Gets the proxy attached camera.</summary>
        IProxyAttachedCamera ProxyAttachedCamera { get; }

        /// <summary>
        /// Gets the number of live streams that the encoder supports to configure.
        /// 
        /// I-frame-only streams are not counted.
        /// </summary>
        int NumberOfLiveStreams { get; }

        /// <summary>
        /// Get the protocol for this camera
        /// </summary>
        string Protocol { get; }

        /// <summary>Gets a value indicating whether the tracking protocol (i-Tracking) is supported for thermal cameras.</summary>
        bool IsITrackingSupported { get; }

        /// <summary>Gets a value indicating whether this is a thermal camera.</summary>
        bool IsThermalCamera { get; }

        /// <summary>Gets the thermal optical switchable cameras if an odvd camera is available. Inherited cameras from separated threat, if no odvd camera is available.</summary>
        IEnumerable<ICamera> ThermalOpticalSwitchableCameras { get; }

        /// <summary>Gets a value indicating whether this camera is bypassed</summary>
        bool IsBypassed { get; }

        /// <summary>
        /// True if stream can be encrypted by UDP.
        /// </summary>
        bool SupportsUDPEncryption { get; }
    }
}

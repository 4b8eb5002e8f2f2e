namespace Ixdalin.Cctv.DeviceApi.DeviceData
{
    /// <summary>
    /// Data of a camera attached to a streaming gateway.
    /// </summary>
    public interface IProxyAttachedCameraDeviceData
    {
        /// <summary>Gets the data of the proxy camera.</summary>
        ICameraDeviceData ProxyCameraData { get; }

        /// <summary>Gets a value indicating whether the attached camera is an ONVIF camera.</summary>
        bool IsOnvifCamera { get; }

        /// <summary>Gets a value indicating whether the attached camera is a BVIP camera.</summary>
        bool IsBvipCamera { get; }
    }
}

namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// A camera attached to a streaming gateway (proxy).
    /// </summary>
    public interface IProxyAttachedCamera
    {
        /// <summary>Gets a value indicating whether the attached camera is an ONVIF camera.</summary>
        bool IsOnvifCamera { get; }

        /// <summary>Gets a value indicating whether the attached camera is a BVIP camera.</summary>
        bool IsBvipCamera { get; }

        /// <summary>Gets the proxy camera.</summary>
        ICamera ProxyCamera { get; }
    }
}

namespace Ixdalin.Cctv.DeviceApi.DeviceData
{
    /// <summary>
    /// Serializeable data for <see cref="IProxyAttachedCamera"/>
    /// </summary>
    public class ProxyAttachedCameraDeviceData : IProxyAttachedCameraDeviceData
    {
        /// <summary>
        /// Gets or sets the camera data of the proxied camera.
        /// </summary>
        public ICameraDeviceData ProxyCameraData
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is the ONVIF Camera.
        /// </summary>
        public bool IsOnvifCamera
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is the Bvip Camera.
        /// </summary>
        public bool IsBvipCamera
        {
            get;
            set;
        }

        /// <summary>
        /// Creates serializeable representation of the attached camera.
        /// </summary>
        /// <param name="attachedCamera">The <see cref="IProxyAttachedCamera"/> to convert.</param>
        /// <returns>The converted data or null if no attached camera is given.</returns>
        public static ProxyAttachedCameraDeviceData FromAttachedCamera(IProxyAttachedCamera attachedCamera)
        {
            // No attached camera gives null, not an empty object.
            if (attachedCamera != null)
            {
                // The proxied camera is converted without a stream number, so its current live
                // stream equals its configured one. A null ProxyCamera gives a null
                // ProxyCameraData, and a proxied camera that has its own attached camera is
                // converted recursively.
                var returnValue = new ProxyAttachedCameraDeviceData
                {
                    IsBvipCamera = attachedCamera.IsBvipCamera,
                    IsOnvifCamera = attachedCamera.IsOnvifCamera,
                    ProxyCameraData = attachedCamera.ProxyCamera.ToCameraDeviceData()
                };
                return returnValue;
            }
            return null;
        }
    }
}

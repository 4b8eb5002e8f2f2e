namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// Class representing extensions for DeviceDataObjects
    /// </summary>
    public static class DeviceDataObjectExtensions
    {
        /// <summary>
        /// Checks if the device is a camera and a dome camera.
        /// </summary>
        /// <param name="deviceDataObject">The device to check.</param>
        /// <returns>True if the camera is a dome camera, otherwise false</returns>
        public static bool IsDomeCamera(this IDeviceDataObject deviceDataObject)
        {
            // A null device, or one that is not an ICamera, fails the as cast and yields false.
            var camera = deviceDataObject as ICamera;
            // A camera that is not also IDisplayable counts as not a dome, even when dome control
            // is enabled.
            return camera != null && deviceDataObject is IDisplayable && camera.IsDomeEnabled;
        }

        /// <summary>
        /// Checks if the device is a camera and a panoramic camera.
        /// </summary>
        /// <param name="deviceDataObject">The device to check.</param>
        /// <returns>True if the camera is a panoramic camera, otherwise false</returns>
        public static bool IsPanoramaCamera(this IDeviceDataObject deviceDataObject)
        {
            var camera = deviceDataObject as ICamera;
            // The same IDisplayable rule applies here; any mode other than NoPanoramicMode counts
            // as panoramic.
            return camera != null && deviceDataObject is IDisplayable && camera.PanoramicMode != PanoramicMode.NoPanoramicMode;
        }
    }
}

namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// An ONVIF camera.
    /// </summary>
    public interface IOnvifCamera
    {
        /// <summary>Gets a value indicating whether the camera is panoramic.</summary>
        bool IsPanoramicCamera { get; }
    }
}

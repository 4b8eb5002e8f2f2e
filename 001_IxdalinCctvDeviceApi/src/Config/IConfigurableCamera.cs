namespace Ixdalin.Cctv.DeviceApi.Config
{
    /// <summary>
    /// A camera in the configuration.
    /// </summary>
    public interface IConfigurableCamera : ICamera
    {
        /// <summary>Gets the encoder of the camera.</summary>
        IConfigurableEncoder Parent { get; }
    }
}

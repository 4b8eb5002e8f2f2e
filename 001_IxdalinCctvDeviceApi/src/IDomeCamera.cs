namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// A camera that can be moved (dome).
    /// </summary>
    public interface IDomeCamera
    {
    }
}

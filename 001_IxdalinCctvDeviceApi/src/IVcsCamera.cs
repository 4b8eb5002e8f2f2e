namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// A camera of a video encoder.
    /// </summary>
    public interface IVcsCamera
    {
    }
}

namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// Audio output of a camera.
    /// </summary>
    public interface ISpeaker
    {
    }
}

namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// A camera with recording settings.
    /// </summary>
    public interface IRecordingCamera
    {
    }
}

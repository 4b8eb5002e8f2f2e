namespace Ixdalin.Cctv.VideoApi.Shared
{
    using Ixdalin.Cctv.DeviceApi;

    /// <summary>Gives the camera as the recorder that records it knows it.</summary>
    public interface ICameraAdapter
    {
        ICamera AdaptCamera(ICamera camera, IRecorder recorder);
    }
}

namespace Ixdalin.Vms.Shared.BvipArchiveAccess
{
    using Ixdalin.Cctv.DeviceApi;
    using Ixdalin.Cctv.VideoApi.Device;

    /// <summary>The connection to the VRM that manages a camera's recording (null when a plain recorder records it).</summary>
    public interface IVrmAccessConfigurationHelper
    {
        ConnectingData GetRecordingConnectingData(ICamera camera, IRecorder recorder, BvipPlaybackMode playbackMode);
    }
}

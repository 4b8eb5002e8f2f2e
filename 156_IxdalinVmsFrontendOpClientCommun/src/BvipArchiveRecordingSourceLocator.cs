namespace Ixdalin.Vms.Shared.BvipArchiveAccess
{
    using Ixdalin.Cctv.DeviceApi;

    /// <summary>Where a BVIP camera's recording is played from: the camera that records and the recorder's address.</summary>
    public static class BvipArchiveRecordingSourceLocator
    {
        /// <summary>The camera whose recording is played: the camera itself.</summary>
        public static ICamera GetRecordingCamera(ICamera camera)
        {
            return camera;
        }

        /// <summary>The recording is fetched from the recorder, in the camera's protocol.</summary>
        public static RecordingSourceNetworkAddress GetRecordingSourceNetworkAddress(ICamera camera, IRecorder recorder, BvipPlaybackMode playbackMode)
        {
            return new RecordingSourceNetworkAddress(recorder.NetworkAddress, camera.Protocol);
        }
    }

    public class RecordingSourceNetworkAddress
    {
        public RecordingSourceNetworkAddress(string networkAddress, string protocol)
        {
            NetworkAddress = networkAddress;
            Protocol = protocol;
        }

        public string NetworkAddress { get; }

        public string Protocol { get; }
    }
}

namespace Ixdalin.Vms.Shared.BvipArchiveAccess
{
    using Ixdalin.Cctv.DeviceApi;
    using Ixdalin.Cctv.VideoApi.Device;

    /// <summary>A VRM recorder is reached with its own address, protocol, credentials and type; other recorders have no VRM.</summary>
    public class VrmAccessConfigurationHelper : IVrmAccessConfigurationHelper
    {
        public ConnectingData GetRecordingConnectingData(ICamera camera, IRecorder recorder, BvipPlaybackMode playbackMode)
        {
            if (recorder.Type.RecorderDeviceType != RecorderDeviceType.Vrm)
            {
                return null;
            }

            return new ConnectingData(recorder.NetworkAddress, recorder.Type.Protocol, recorder.Credentials, recorder.Type.DeviceType);
        }
    }
}

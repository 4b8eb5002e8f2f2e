using Ixdalin.Cctv.DeviceApi.DeviceData;

// The Video API's controlled connection as the configuration client's recording settings page (120) calls it (the
// other Video API contracts it uses are in Device/DeviceProxy.cs and Streaming/StreamAccess.cs).
namespace Ixdalin.Cctv.VideoApi.Device
{
    /// <summary>A controlled (PTZ) connection to a camera, held while its dome is being controlled.</summary>
    public interface IControlledConnectionProvider
    {
        void Connect(ICameraDeviceData camera);

        void Disconnect(ICameraDeviceData camera);
    }
}

/*
 * Presents a StreamingGatewayCameraDataObject through INetworkDevice on top of
 * VideoSDKConnectable. Each property forwards to the camera when it is read, so changes to the
 * camera show without rebuilding this object.
 */
using System.Net;
using Ixdalin.Cctv.DeviceApi;
using ObjectRepository.Packages.VideoSDK;

namespace ObjectRepository.Packages.Nvr
{
    /// <summary>
    /// Internal parent to hold hidden Ixdalin.Cctv.DeviceApi.INetworkDevice properties
    /// for base class VideoSDKConnectable.
    /// </summary>
    internal class StreamingGatewayCameraVsdkParent : VideoSDKConnectable, INetworkDevice
    {
        private readonly StreamingGatewayCameraDataObject camera;

        public StreamingGatewayCameraVsdkParent(StreamingGatewayCameraDataObject camera)
        {
            this.camera = camera;
        }

        public string NetworkAddress
        {
            get { return camera.NetworkAddress; }
        }

        public NetworkCredential Credentials
        {
            get { return camera.Credentials; }
        }

        public string ConnectionString
        {
            get { return camera.Url; }
        }

        public string Protocol
        {
            get { return camera.ProtocolInternal; }
        }

        public StreamingProtocol StreamingProtocol
        {
            get { return camera.StreamingProtocol; }
        }

        public string ProgId
        {
            get
            {
                // The Profile live-connect mode selects the ONVIF proxy, and every other mode
                // selects the VIP proxy.
                return camera.LiveConnectMode == LiveConnectModeEnum.Profile ?
                    "GCA.ONVIF.DeviceProxy" :
                    "GCA.VIP.DeviceProxy";
            }
            // Writes are ignored, since the value always follows the camera's LiveConnectMode.
            set { }
        }
    }
}

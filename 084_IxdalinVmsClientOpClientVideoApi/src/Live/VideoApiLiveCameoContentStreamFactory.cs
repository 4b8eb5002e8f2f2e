/*
 * Builds live cameo content streams for a camera input, choosing stream styles by a stream
 * selector or an ONVIF profile. Each overload makes style data through the style data factory and
 * turns it into a style through the style factory. It then hands the style, with the shared
 * connector, stream accessor and health manager, to a new VideoApiLiveCameoContentStream. That
 * stream takes a first and a second style slot, and an unused slot is null.
 */
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Cctv.VideoApi.Device;
using Ixdalin.Cctv.VideoApi.Streaming;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video;

namespace Ixdalin.Vms.Client.OpClient.VideoApi.Live
{
    internal class VideoApiLiveCameoContentStreamFactory : ILiveCameoContentStreamFactory
    {
        /// <summary>
        /// Collaborators passed unchanged into every stream this factory creates.
        /// </summary>
        private readonly IAsyncDeviceProxyConnector deviceProxyConnector;
        private readonly ILiveStreamAccessor streamAccessor;
        private readonly IDeviceProxyHealthManager healthManager;
        private readonly IStreamStyleFactory streamStyleFactory;
        private readonly IStreamStyleDataFactory streamStyleDataFactory;

        internal VideoApiLiveCameoContentStreamFactory(IAsyncDeviceProxyConnector deviceProxyConnector, ILiveStreamAccessor streamAccessor, IDeviceProxyHealthManager healthManager, IStreamStyleFactory streamStyleFactory, IStreamStyleDataFactory streamStyleDataFactory)
        {
            this.deviceProxyConnector = deviceProxyConnector;
            this.streamAccessor = streamAccessor;
            this.healthManager = healthManager;
            this.streamStyleFactory = streamStyleFactory;
            this.streamStyleDataFactory = streamStyleDataFactory;
        }

        ICameoContentStream ILiveCameoContentStreamFactory.Create (ConnectingData connectionData, int videoInputNr, StreamSelector streamSelector, int configuredLiveStreamNumber)
        {
            // Optimal selection builds styles for both encoders with the connection's streaming
            // protocol and passes both, plus the configured live stream number.
            if (streamSelector.UseOptimalStream)
            {
                IStreamStyleData firstStreamStyleData = this.streamStyleDataFactory.DoMakeLiveStreamStyleData(EncoderNumber.One, connectionData.StreamingProtocol);
                IStreamStyleData secondStreamStyleData = this.streamStyleDataFactory.DoMakeLiveStreamStyleData(EncoderNumber.Two, connectionData.StreamingProtocol);
                IStreamStyle firstStreamStyle = this.streamStyleFactory.DoMakeLiveStreamStyle(connectionData, firstStreamStyleData);
                IStreamStyle secondStreamStyle = this.streamStyleFactory.DoMakeLiveStreamStyle(connectionData, secondStreamStyleData);
                return new VideoApiLiveCameoContentStream(connectionData, videoInputNr, this.deviceProxyConnector, this.streamAccessor, this.healthManager, firstStreamStyle, secondStreamStyle, configuredLiveStreamNumber);
            }
            else
            {
                // The selector's stream number is cast straight to EncoderNumber, so its integer
                // value picks the encoder; the configured live stream number is not passed on this
                // path.
                IStreamStyleData streamStyleData = this.streamStyleDataFactory.DoMakeLiveStreamStyleData((EncoderNumber)streamSelector.StreamNumber, connectionData.StreamingProtocol);
                IStreamStyle streamStyle = this.streamStyleFactory.DoMakeLiveStreamStyle(connectionData, streamStyleData);
                // Stream 1 fills the first style slot; any other number, e.g. 2, fills the second,
                // leaving the other slot null.
                if (streamSelector.StreamNumber == 1)
                {
                    return new VideoApiLiveCameoContentStream(connectionData, videoInputNr, this.deviceProxyConnector, this.streamAccessor, this.healthManager, streamStyle, null);
                }
                else
                {
                    return new VideoApiLiveCameoContentStream(connectionData, videoInputNr, this.deviceProxyConnector, this.streamAccessor, this.healthManager, null, streamStyle);
                }
            }
        }

        ICameoContentStream ILiveCameoContentStreamFactory.Create(ConnectingData connectionData, int videoInputNr, string profile)
        {
            // The ONVIF style data here takes only the profile, not the streaming protocol, and
            // the style goes into the first slot.
            IStreamStyleData streamStyleData = this.streamStyleDataFactory.DoMakeOnvifLiveStreamStyleData(profile);
            IStreamStyle streamStyle = this.streamStyleFactory.DoMakeOnvifLiveStreamStyle(streamStyleData);

            return new VideoApiLiveCameoContentStream(connectionData, videoInputNr, this.deviceProxyConnector, this.streamAccessor, this.healthManager, streamStyle, null);
        }

        ICameoContentStream ILiveCameoContentStreamFactory.Create (ConnectingData connectionData, int videoInputNr, string profile, bool isMulticast)
        {
            // Like the profile-only overload, but the multicast flag and the connection's
            // streaming protocol also go into the style data.
            IStreamStyleData streamStyleData = this.streamStyleDataFactory.DoMakeOnvifStreamStyleData (isMulticast, profile, connectionData.StreamingProtocol);
            IStreamStyle streamStyle = this.streamStyleFactory.DoMakeOnvifLiveStreamStyle (streamStyleData);

            return new VideoApiLiveCameoContentStream (connectionData, videoInputNr, this.deviceProxyConnector, this.streamAccessor, this.healthManager, streamStyle, null);
        }
    }
}

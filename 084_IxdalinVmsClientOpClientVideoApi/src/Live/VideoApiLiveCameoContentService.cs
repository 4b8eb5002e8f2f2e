/*
 * Decides whether a cameo displayable can be shown through the video API live path, then builds
 * its stream and content. WorksWith needs a video-API-compatible camera with transcoding off, plus
 * either the registry force flag or a camera exposing ISpecificCameraUrl. CreateStream resolves
 * the camera for the workstation profile and SSH routing, builds the connection data and streaming
 * protocol, and asks the stream factory for either a named live profile or a stream selector with
 * an encoder number. CreateContent and ConnectStream then build the live content and attach the
 * stream to it.
 */
using System;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Utilities;
using DeviceData = Ixdalin.Cctv.DeviceApi.DeviceData;
using Ixdalin.Cctv.VideoApi;
using Ixdalin.Cctv.VideoApi.Device;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Displayables;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Support;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video;
using Ixdalin.Vms.Client.Shared.StreamVisualization;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Shared.UserService;
using Ixdalin.Vms.Shared.VideoApi.Support;
using log4net;
using Microsoft.Win32;
namespace Ixdalin.Vms.Client.OpClient.VideoApi.Live
{
    internal class VideoApiLiveCameoContentService : CameoContentServiceBase
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(VideoApiLiveCameoContentService));
        private readonly ConnectionDataFactory connectionDataFactory;
        private readonly ILiveCameoContentStreamFactory streamFactory;
        private readonly VideoApiCameoContentFactory contentFactory;
        private readonly IDeviceConfigurationService deviceConfigurationService;
        private readonly StreamingProtocolProvider streamingProtocolProvider;
        private readonly IRoutedAccessInfoProvider routedAccessInfoProvider;
        private readonly IWorkstationProfileProvider workstationProfileProvider;
        /// <summary>
        /// Read from HKEY_LOCAL_MACHINE. Any value above 0 allows every compatible camera, not only
        /// those implementing ISpecificCameraUrl. ForceUseAxCameoDefault is passed as the fallback
        /// value.
        /// </summary>
        private const string ComponentRegistryKey = @"Software\Ixdalin\GARTEVO\ImageDecoder";
        private const string ForceUseAxCameoName = "ForceUseAxCameo";

        private const int ForceUseAxCameoDefault = 0;
        internal VideoApiLiveCameoContentService(ConnectionDataFactory connectionDataFactory, ILiveCameoContentStreamFactory streamFactory, VideoApiCameoContentFactory contentFactory, IDeviceConfigurationService deviceConfigurationService, IWorkstationProfileProvider workstationProfileProvider, IRoutedAccessInfoProvider routedAccessInfoProvider)
        {
            this.connectionDataFactory = connectionDataFactory;
            this.streamFactory = streamFactory;
            this.contentFactory = contentFactory;
            this.deviceConfigurationService = deviceConfigurationService;
            this.workstationProfileProvider = workstationProfileProvider;
            // Built from the constructor parameters, so its position before the
            // routedAccessInfoProvider assignment has no effect.
            streamingProtocolProvider = new StreamingProtocolProvider(workstationProfileProvider, routedAccessInfoProvider);
            this.routedAccessInfoProvider = routedAccessInfoProvider;
        }

        public override bool WorksWith(ICameoDisplayable displayable)
        {
            ICamera camera = displayable.Extract<ICamera>();
            if (camera == null)
            {
                return false;
            }
            // The registry is read on every call, so a changed value applies to the next check.
            bool forceUseAxCameoRegistryValue = IxdalinRegistry.GetValue(Registry.LocalMachine, ComponentRegistryKey, ForceUseAxCameoName, ForceUseAxCameoDefault) > 0;
            return camera.Type.IsVideoApiCompatible && !displayable.TranscodedEnabled && (forceUseAxCameoRegistryValue || camera is ISpecificCameraUrl);
        }

        public override ICameoContentStream CreateStream(ICameoDisplayable displayable)
        {
            ICamera originalCamera = displayable.Extract<ICamera>();
            // Only this resolved camera is used from here on; originalCamera serves just as the
            // input. The SSH flag is looked up by the displayable's instance, and the
            // routed-access flag below by the camera's.
            ICamera corCamera = CameraHelper.GetCamera(originalCamera, workstationProfileProvider, routedAccessInfoProvider.IsConnectedViaSsh(displayable.InstanceId));
            ISpecificCameraUrl specificCameraUrl = corCamera as ISpecificCameraUrl;
            ConnectingData connectionData = connectionDataFactory.Create(DeviceData.CameraDeviceData.FromCamera(corCamera), corCamera.ProgId, specificCameraUrl);
            int inputNumber = corCamera.InputNumber;
            // A stream number set on the displayable wins; otherwise the workstation's configured
            // live encoder is used.
            StreamSelector videoStreamNumber = displayable.LiveStreamNumber ?? deviceConfigurationService.EncoderStreamConfiguration.WorkstationLiveEncoderNumber(corCamera);
            bool isRoutedAccessOrSsh = routedAccessInfoProvider.IsRoutedAccessOrSsh(corCamera.InstanceId);
            StreamingProtocol streamingProtocol = streamingProtocolProvider.GetStreamingProtocol(displayable, isRoutedAccessOrSsh);
            // The chosen protocol goes into the connection data and, for cameras that can switch
            // protocol, onto the camera too.
            connectionData.StreamingProtocol = streamingProtocol;
            if (corCamera is ISwitchableStreamingProtocol switchedCamera)
            {
                switchedCamera.DisplayedStreamingProtocol = streamingProtocol;
            }
            // The guard avoids building the connection string when debug logging is off. The
            // logged string has its credentials removed.
            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("Try camera live access with url {0}", connectionData.GetConnectionStringWithoutCredentials());
            }
            // A live profile takes precedence. In that case videoStreamNumber and
            // LiveEncoderNumber are ignored.
            if (deviceConfigurationService.EncoderStreamConfiguration.HasLiveProfile(corCamera))
            {
                string liveProfile = deviceConfigurationService.EncoderStreamConfiguration.LiveProfile(corCamera);
                return streamFactory.Create(connectionData, inputNumber, liveProfile);
            }
            return streamFactory.Create(connectionData, inputNumber, videoStreamNumber, deviceConfigurationService.EncoderStreamConfiguration.LiveEncoderNumber(corCamera));
        }

        public override ICameoContent CreateContent(ICameoDisplayable displayable)
        {
            return contentFactory.CreateLive(displayable);
        }

        /// <summary>
        /// Direct casts, so content or a stream of another type throws InvalidCastException.
        /// </summary>
        public override void ConnectStream(ICameoContent content, ICameoContentStream stream)
        {
            ((IVideoCameoContent)content).Stream = (IVideoCameoContentStream)stream;
        }
    }
}

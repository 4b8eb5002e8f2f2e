/*
 * Shows a camera's live video in a StreamVisualizationControl and ties it to PTZ control.
 * SetUpContent maps the camera into device data, builds the displayable, content and container,
 * and registers the container with the visualization data provider and the PTZ controller. It then
 * subscribes to focus, iris and panorama events and asks the device proxy connector to connect;
 * the success callback builds a stream style and starts the control's decoder on the live stream.
 * ReleaseContent undoes these steps and nulls the control. SetUpContent must run before
 * ReleaseContent.
 */
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Cctv.DeviceApi.DeviceData;
using Ixdalin.Cctv.VideoApi.Device;
using Ixdalin.Cctv.VideoApi.Streaming;
using Ixdalin.Vms.Client.OpClient.VideoComp;
using Ixdalin.Vms.Client.Shared.StreamVisualization;
using Ixdalin.Vms.Client.Shared.PtzController;
using Ixdalin.Vms.Shared.Dome.Services;
using log4net;
using System;
using System.Windows.Forms;
using ObjectRepository.Packages.RecordingSettings;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Model;
using System.Collections.Generic;

namespace Ixdalin.Vms.Config
{
    /// <summary>
    /// Main purpose to use PTZController in this modul
    /// 1. Register Connection to dome
    /// 2.Attach event handler for focus completed event
    /// 3.Notify PTZController on change of content
    /// </summary>
	public class VisualContentController
	{
	    private readonly IStreamStyleFactory streamStyleFactory;
	    private readonly IStreamStyleDataFactory streamStyleDataFactory;
	    private readonly ModernInWinPTZController inWinPtzController;
	    private readonly VisualizationDataProvider visualizationDataProvider;
	    private readonly ILiveStreamAccessor liveStreamAccessor;
	    private readonly IAsyncDeviceProxyConnector asyncDeviceProxyConnector;
	    private readonly IControlledConnectionProvider ptzControlledConnection;

	    private static readonly ILog Logger = LogManager.GetLogger(typeof(VisualContentController));

        /// <summary>
        /// Set by SetUpContent and nulled by ReleaseContent; a null value tells ConnectionSucceeded
        /// that the content has been released.
        /// </summary>
        private StreamVisualizationControl control;
        private VisualContainer visualContainer;
        /// <summary>
        /// Kept so that CreateStream, running in the connection callback, can read the streaming
        /// protocol.
        /// </summary>
        private ConnectingData connectionData;
	    private CameraData cameraData;
	    private VisualDisplayable displayable;
	    private VisualContent visualContent;
        /// <summary>
        /// Applied when the decoder reports panorama mode; both SetUpContent overloads overwrite
        /// it.
        /// </summary>
        private PanoramicCameraViewMode panoramicCameraViewMode = PanoramicCameraViewMode.DoublePanoramic360;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="streamStyleFactory"></param>
        /// <param name="streamStyleDataFactory"></param>
        /// <param name="inWinPtzController"></param>
        /// <param name="visualizationDataProvider"></param>
        /// <param name="liveStreamAccessor"></param>
        /// <param name="asyncDeviceProxyConnector"></param>
        /// <param name="ptzHandler"></param>
        /// <param name="controlledConnectionProvider"></param>
		public VisualContentController(IStreamStyleFactory streamStyleFactory, IStreamStyleDataFactory streamStyleDataFactory, ModernInWinPTZController inWinPtzController, VisualizationDataProvider visualizationDataProvider, ILiveStreamAccessor liveStreamAccessor, IAsyncDeviceProxyConnector asyncDeviceProxyConnector, IPTZHandler ptzHandler, IControlledConnectionProvider controlledConnectionProvider)
		{
			this.streamStyleFactory = streamStyleFactory;
			this.streamStyleDataFactory = streamStyleDataFactory;
			this.inWinPtzController = inWinPtzController;
            this.visualizationDataProvider = visualizationDataProvider;
            this.liveStreamAccessor = liveStreamAccessor;
            this.asyncDeviceProxyConnector = asyncDeviceProxyConnector;
			// Set only here, since the setter is private.
			this.PtzHandler = ptzHandler;
		    this.ptzControlledConnection = controlledConnectionProvider;
        }


        /// <summary>
        /// Gets dome handler
        /// </summary>
	    public IPTZHandler PtzHandler { get; private set; }

        /// <summary>
        /// Check whether the camera is supported
        /// </summary>
        /// <param name="cameraData"></param>
        /// <returns></returns>
	    public bool IsCameraSupported(CameraData cameraData)
	    {
	        // Only the network address decides support: null or empty returns false. A null
	        // cameraData throws NullReferenceException.
	        return !string.IsNullOrEmpty(cameraData.NetworkAddress);
	    }

        /// <summary>
        /// Release content
        /// </summary>
        public void ReleaseContent()
	    {
            // Needs a prior SetUpContent, because cameraData, visualContainer and visualContent
            // are used below. The camera is mapped afresh, so the provider gets a new
            // ICameraDeviceData instance with the same values as at connect time.
            ptzControlledConnection?.Disconnect(MapCameraData(cameraData));
            // Mirrors the ContentChanged call in SetUpContent with the argument positions swapped.
            inWinPtzController.ContentChanged(null, this.visualContainer.VisualContent);

            // Stops completed focus and iris actions from being reported for a camera that is no
            // longer shown.
            this.PtzHandler.FocusCompleted -= this.PtzHandlerOnFocusCompleted;
	        this.PtzHandler.IrisCompleted -= this.PtzHandlerOnIrisCompleted;
            // control may already be null after an earlier release, so the decoder is looked up
            // with a null-conditional.
            ImageDecoderWrapper decoder = control?.ImageDecoder;
            if (decoder != null)
                decoder.PanoramaModeAvailable -= OnPanoramaModeAvailable;

            // Disposal comes after all unsubscriptions. Nulling control afterwards makes a
            // connection that completes later be ignored.
            visualContainer.Dispose();
            visualContent.Dispose();
            control = null;
        }



        /// <summary>
        /// Set up content
        /// </summary>
        /// <param name="imageControl"></param>
        /// <param name="cameraData"></param>
        public void SetUpContent(StreamVisualizationControl imageControl, CameraData cameraData)
        {
            // Uses DoublePanoramic360 as the panoramic display mode.
            SetUpContent(imageControl, cameraData, PanoramicCameraViewMode.DoublePanoramic360);
        }

        /// <summary>
        /// Set up content
        /// </summary>
        /// <param name="imageControl"></param>
        /// <param name="cameraData"></param>
        /// <param name="panoramicCameraViewMode"></param>
        public void SetUpContent(StreamVisualizationControl imageControl, CameraData cameraData, PanoramicCameraViewMode panoramicCameraViewMode)
        {
            // Fields are filled first because the event handlers and the connection callback read
            // them.
            control = imageControl;
            this.cameraData = cameraData;
            this.panoramicCameraViewMode = panoramicCameraViewMode;
            // Each object wraps the previous one, so the displayable, content and container must
            // be built in this order.
            this.displayable = new VisualDisplayable(MapCameraData(this.cameraData));
            this.visualContent = new VisualContent(this.displayable, imageControl);
            this.visualContainer = new VisualContainer(this.visualContent);
            this.visualizationDataProvider.SetContainer(this.visualContainer);

            imageControl.SetupControl(displayable, this.cameraData?.CameraName);
            // The panorama handler reads panoramicCameraViewMode, which is already set above.
            imageControl.ImageDecoder.PanoramaModeAvailable += OnPanoramaModeAvailable;

            // Handlers are added on every call, so a second SetUpContent without ReleaseContent
            // would report each completed focus or iris action twice.
            this.PtzHandler.IrisCompleted += this.PtzHandlerOnIrisCompleted;
	        this.PtzHandler.FocusCompleted += this.PtzHandlerOnFocusCompleted;

            this.inWinPtzController.ContentChanged(this.visualContainer, null);

            // Stored before GetConnected because CreateStream, called on success, reads its
            // streaming protocol.
            this.connectionData = this.CreateConnectionData(this.cameraData);
			// ConnectionSucceeded builds the stream; ConnectionFailed only logs, leaving the
			// control without a decoded stream.
			ConnectionFeedback connectionFeedback = new ConnectionFeedback(this.ConnectionSucceeded, this.ConnectionFailed);
			this.asyncDeviceProxyConnector.GetConnected(this.connectionData, connectionFeedback);
            // The controlled PTZ connection opens only for dome cameras and only when a provider
            // was given.
            if (cameraData.PtzSettings.IsDome)
                ptzControlledConnection?.Connect(MapCameraData(this.cameraData));
        }

        /// <summary>
        /// Map camera to domedata
        /// </summary>
        /// <param name="cameraData"></param>
        /// <returns></returns>
        public ICameraDeviceData MapCameraData(CameraData cameraData)
        {
            // Builds a new object on every call. Example: a PTZ port of 5000 gives DomePort 5001.
            var result = new CameraDeviceData(cameraData.DataObjectId, cameraData.ServerId)
            {
                DisplayName = cameraData.CameraName,
                NetworkAddress = cameraData.NetworkAddress,
                Credentials = cameraData.Credentials,
                ConnectionString = cameraData.ConnectionString,
                DomeAddress = cameraData.PtzSettings.PtzAddress,
                DomePort = cameraData.PtzSettings.Port + 1,
                DomeProtocol = cameraData.PtzSettings.Protocol,
                DomeLeaseTimeSeconds = cameraData.PtzSettings.LeaseTime,
                InputNumber = cameraData.InputNumber,
                IsDome = cameraData.PtzSettings.IsDome,
                IsRoiEnabled = cameraData.IsRoiEnabled,
                IsPanoramic = cameraData.IsPanoramicCamera,
                Protocol = cameraData.Protocol,
                ProgId = cameraData.ProgId,
                SupportsUDPEncryption = cameraData.SupportsUDPEncryption,
                IsVideoApiCompatible = cameraData.IsVideoApiCompatible,
                IsVideoSdkCompatible = cameraData.IsVideoSdkCompatible,
                IsDibosCamera = cameraData.IsDibosCamera(),
                IsAllegiantCamera = cameraData.IsAllegiantCamera(),
                IsRecordingCamera = cameraData.IsRecordingAndNoVsgCamera,
            };

            // A camera counts as ONVIF when either the live non-VSG flag or the VSG ONVIF flag is
            // set.
            result.IsOnvifCamera = cameraData.IsOnvifLiveAndNoVsgCamera || cameraData.IsOnvifVsgCamera;
            result.DeviceType = cameraData.DeviceTypeName;
            result.StreamingProtocol = cameraData.StreamingProtocol;
            // The PTZ collections are copied into new containers, so later changes to the camera's
            // collections leave this result alone; the elements themselves are shared. A null
            // source collection makes these constructors throw ArgumentNullException.
            result.AuxCommandsDictionary = new System.Collections.Generic.Dictionary<int, string>(cameraData.PtzSettings.AuxCommandsDictionary);
            result.AuxCommandsCollection = new System.Collections.Generic.List<IAuxCommand>(cameraData.PtzSettings.AuxCommandsCollection);
            result.PredefinedPositionsDictionary =
                new System.Collections.Generic.Dictionary<int, string>(cameraData.PtzSettings
                    .PredefinedPositionsDictionary);
            // Proxy data is mapped by recursion into its proxy camera. The recursion ends at a
            // camera without AttachedProxyData, which yields null.
            result.ProxyAttachedCameraData = cameraData.AttachedProxyData != null ? new ProxyAttachedCameraDeviceData()
            {
                IsOnvifCamera = cameraData.AttachedProxyData.IsOnvifCamera,
                IsBvipCamera = cameraData.AttachedProxyData.IsBvipCamera,
                ProxyCameraData = MapCameraData(cameraData.AttachedProxyData.ProxyCameraData)
            } : null;
            return result;
        }
        /// <summary>
        /// Reports each completed focus action back to the handler for the current camera, with
        /// this controller as the second argument.
        /// </summary>
        private void PtzHandlerOnFocusCompleted(object sender, ActionCompletedEventArgs e)
		{
			this.PtzHandler.CompletePTZActionAsynchronously(this.MapCameraData(this.cameraData), this, DomeActionType.Focus);
		}

		/// <summary>
		/// Works like the focus handler, but for iris actions.
		/// </summary>
		private void PtzHandlerOnIrisCompleted(object sender, ActionCompletedEventArgs e)
		{
			this.PtzHandler.CompletePTZActionAsynchronously(this.MapCameraData(this.cameraData), this, DomeActionType.Iris);
		}

        /// <summary>
        /// Applies the mode chosen at setup. ReleaseContent removes this handler before control is
        /// nulled.
        /// </summary>
        private void OnPanoramaModeAvailable(object sender, PanoramaModeAvailableEventArg e)
        {
            this.control.SetDisplayMode(this.panoramicCameraViewMode);
        }

        /// <summary>
		/// Creates connection data
		/// </summary>
		/// <param name="cameraData"></param>
		/// <returns></returns>
		private ConnectingData CreateConnectionData(CameraData cameraData)
		{
		    // Only address, protocol, credentials, device type, ProgId and streaming protocol go
		    // into the connection request.
		    string networkAddress = cameraData.NetworkAddress;
            string protocol = cameraData.Protocol;
			StreamingProtocol streamingProtocol = cameraData.StreamingProtocol;
            return new ConnectingData(networkAddress, protocol, cameraData.Credentials, cameraData.DeviceTypeName, cameraData.ProgId, streamingProtocol);
		}

		private void ConnectionSucceeded(object sender, ConnectionSucceededEventArgs args)
		{
            // The connection completes asynchronously. If ReleaseContent has already run, the
            // proxy is not used and no stream is created.
            if (this.control == null)
            {
                return;
            }

			this.CreateStream(args.DeviceProxy);
		}

        private void CreateStream(IDeviceProxy deviceProxy)
        {
            IStreamStyleData streamStyleData;
            IStreamStyle streamStyle;
            // A camera with an ONVIF live profile uses that profile's multicast flag and token.
            // Any other camera uses an encoder number taken from its live stream setting.
            if (cameraData.OnvifLiveProfile != null)
            {
                streamStyleData = this.streamStyleDataFactory.DoMakeOnvifStreamStyleData(cameraData.OnvifLiveProfile.IsMulticast, cameraData.OnvifLiveProfile.ProfileToken, connectionData.StreamingProtocol);
                streamStyle = this.streamStyleFactory.DoMakeOnvifLiveStreamStyle(streamStyleData);
            }
            else
            {
                streamStyleData = this.streamStyleDataFactory.DoMakeLiveStreamStyleData(SelectEncoderNumber(), connectionData.StreamingProtocol);
                streamStyle = this.streamStyleFactory.DoMakeLiveStreamStyle(connectionData, streamStyleData);
            }

            IVideoStreamSkilled videoStreamSkilled;
            // If the proxy has no video stream component for the camera's input number, nothing is
            // decoded.
            if (DeviceComponentAccessService.TryGetComponent(deviceProxy, cameraData.InputNumber, out videoStreamSkilled))
            {
                //Get the original stream.
                object originalVisualStream = this.liveStreamAccessor.GetStream((ILiveStreamSkilled)videoStreamSkilled, streamStyle);
                // Starts decoding as non-panoramic, without a fixed QVGA aspect ratio, and with an
                // empty last preset position.
                control.ImageDecoder.InitAsVsdkLiveDecCtl(cameraData.CameraName, originalVisualStream,
                    isFixAspectRatioQvga: false, isPanoramic: false, lastPresetPosition: PresetDataConverterBase.EmptyCameraPosition());
            }
        }

        private EncoderNumber SelectEncoderNumber()
        {
            // UseGlobalSetting and Primary both yield SecondaryStream, and Secondary yields
            // TertiaryStream. Any other value throws NotSupportedException out of the success
            // callback.
            switch (cameraData.LiveStream.Stream)
            {
                case LiveStreamEnum.UseGlobalSetting:
                    return EncoderNumber.SecondaryStream;
                case LiveStreamEnum.Primary:
                    return EncoderNumber.SecondaryStream;
                case LiveStreamEnum.Secondary:
                    return EncoderNumber.TertiaryStream;
                default:
                    throw new NotSupportedException($"Unexpected value of Live Stream: {cameraData.LiveStream.Stream}");
            }
        }

		/// <summary>
		/// Log connection failed.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ConnectionFailed(object sender, ConnectionFailedEventArgs e)
		{
			// Only logs the connection string at info level; nothing is retried.
			Logger.InfoFormat("Connection failed for " + e.ConnectingData.ConnectionString);
		}
    }
}

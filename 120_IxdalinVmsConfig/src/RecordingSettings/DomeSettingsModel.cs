/*
 * Checks whether a dome camera's settings can be opened, then forwards stream setup, iris and
 * focus to a visual content controller. CheckPreconditions stores the caller's callbacks and
 * rejects ROI cameras whose PTZ protocol differs from the provider's ROI protocol. It then runs
 * the before-action and, for ROI cameras, reads device capabilities asynchronously to compare the
 * second codec with the expected one. Passing checks subscribe to the static DeviceProxyFactory
 * events and request proxies for the displayable camera and, when it differs, the controllable
 * camera behind an ONVIF proxy. A completed check ends in FinishPreconditionCheck, which runs the
 * after-action and reports an error message that is empty on success.
 */
using System;
using System.Windows.Forms;
using Ixdalin.Vms.Client.Shared.StreamVisualization;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Model;
using Ixdalin.Vms.Shared.Dome.Services;
using Ixdalin.VideoSDK.Device;
using Ixdalin.VideoSDK.GCALib;
using log4net;
using ObjectRepository.Packages.Vms;
using CodecData = Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Model.CodecData;
using DomeProtocolProvider = Ixdalin.Vms.Frontend.Shared.DomeProtocolProvider.DomeProtocolProvider;
using VideoSDKCameraDataObject = ObjectRepository.Packages.VideoSDK.VideoSDKCameraDataObject;

namespace Ixdalin.Vms.Config.RecordingSettings
{
  internal class DomeSettingsModel
  {

    //-------------------------------
    // private attributes
    private readonly CameraDataObject cameraDataObject;
    private readonly VideoSDKCameraDataObject vsdkCamera;
    private readonly CameraData cameraData;
    private readonly DomeProtocolProvider domeProtocolProviderRoi;
    /// <summary>
    /// Set by CheckPreconditions and invoked by FinishPreconditionCheck, because results arrive
    /// through asynchronous callbacks after CheckPreconditions has returned.
    /// </summary>
    private Action<DomeSettingsModel, string, CameraDataObject, CameraData, UserControl> checkPreconditionsCallbackAction;
    private UserControl callbackControl;
    private Action actionAfterCheck;
    /// <summary>
    /// Set once a proxy whose URL matches the displayable camera's connection string is reported
    /// available.
    /// </summary>
    private bool displayableDeviceProxyAvailableCheck;
    /// <summary>
    /// Set once a proxy matching the controllable camera's connection string is reported available;
    /// both flags must be true to finish.
    /// </summary>
    private bool controllableDeviceProxyAvailableCheck;
    private readonly ICapabilitiesReader capabilitiesReader;
    private readonly VisualContentController visualContentController;
    /// <summary>
    /// Value that the device's Codec2 capability must equal when ROI is enabled; it is also passed
    /// to CodecData.DisplayNameFor for the log and error text.
    /// </summary>
    private const int H264MainRoiCodec = 10;
    private static readonly ILog Logger = LogManager.GetLogger(typeof(DomeSettingsModel));


    //-------------------------------
    // public constructors

    /// <param name="cameraDataObject">Selected camera in our TreeView</param>
    /// <param name="vsdkCamera">Known as DeviceProxy in VideoSDK (can be a VideoSDKCamera, an OnvifCamera or an NvrCamera)</param>
    /// <param name="cameraData">Our own cheezy copy of the camera's settings</param>
    internal DomeSettingsModel(
      CameraDataObject cameraDataObject,
      VideoSDKCameraDataObject vsdkCamera,
      CameraData cameraData,
      ICapabilitiesReader capabilitiesReader,
      DomeProtocolProvider domeProtocolProvider,
      VisualContentController visualContentController)
    {
      if (vsdkCamera == null)
      {
        throw new ArgumentNullException("vsdkCamera");
      }

      if (cameraData == null)
      {
        throw new ArgumentNullException("cameraData");
      }

      // CheckRoiDomeProtocol reads PtzSettings.Protocol, so a null PtzSettings is rejected here
      // instead of failing later.
      if (cameraData.PtzSettings == null) // can be null when device is offline, etc.
      {
        throw new ArgumentNullException("cameraData", "PtzSettings must not be null");
      }

      if (capabilitiesReader == null)
      {
        throw new ArgumentNullException("capabilitiesReader");
      }

      if (domeProtocolProvider == null)
      {
        throw new ArgumentNullException("domeProtocolProvider");
      }

      // This argument is checked last, so a null vsdkCamera or cameraData is reported before a
      // null cameraDataObject.
      this.cameraDataObject = cameraDataObject ?? throw new ArgumentNullException("cameraDataObject");
      this.vsdkCamera = vsdkCamera;
      this.cameraData = cameraData;
      this.capabilitiesReader = capabilitiesReader;
      this.domeProtocolProviderRoi = domeProtocolProvider;
      this.visualContentController = visualContentController;
    }


    //-------------------------------
    // public functions

    internal void CheckPreconditions(Action<DomeSettingsModel, string, CameraDataObject, CameraData, UserControl> checkPreconditionsCallback, UserControl control, Action actBeforeCheck, Action actAfterCheck)
    {
      this.checkPreconditionsCallbackAction = checkPreconditionsCallback;
      this.callbackControl = control;
      this.actionAfterCheck = actAfterCheck;

      // The protocol check runs before actBeforeCheck, so on this failure the after-action runs
      // without the before-action having run.
      var notAvailableMessage = CheckRoiDomeProtocol(this.domeProtocolProviderRoi, cameraData);

      if (!string.IsNullOrEmpty(notAvailableMessage))
      {
        FinishPreconditionCheck(notAvailableMessage);
        return;
      }

      actBeforeCheck();

      // Only ROI cameras get the codec check; the others go straight to the proxy availability
      // check.
      if (cameraData.IsRoiEnabled)
      {
        // The capability result is handled later in FirstCheckDeviceForH264MainRoiCodecCapability.
        this.capabilitiesReader.RetrieveDeviceDataAsynchronously(new ConnectionArg(cameraData.Protocol, cameraData.NetworkAddress, string.Empty), FirstCheckDeviceForH264MainRoiCodecCapability);
      }
      else
      {
        ContinueCheckDeviceProxyAvailability();
      }
    }

    /// <summary>
    /// Only a readable encoder capability set whose Codec2 differs from H264MainRoiCodec blocks the
    /// check. A failed retrieval, null capabilities, hardware-id-only data or missing encoder
    /// capabilities are logged and let the check continue.
    /// </summary>
    private void FirstCheckDeviceForH264MainRoiCodecCapability(RetrieveResult result, GenericCapabilities capabilities)
    {
      var notAvailableMessage = string.Empty;

      if (result == RetrieveResult.Success && capabilities != null)
      {
        Logger.InfoFormat("GenericCapabilities.Codec2=='{0}' (should be: '{1}'). RetrieveResult: {2}", CodecData.DisplayNameFor((int)capabilities.Codec2, capabilities.UsesH265), CodecData.DisplayNameFor(H264MainRoiCodec, capabilities.UsesH265), result);

        if (capabilities.OnlyHardwareIdAvailable)
        {
          Logger.InfoFormat("Only Hardware Id is available, no codec check possible. Continuing.");
        }
        else if (!capabilities.HasEncoderCapabilities)
        {
          Logger.InfoFormat("Reading encoder capabilities failed, no codec check possible. Continuing.");
        }
        else if (capabilities.Codec2 != H264MainRoiCodec)
        {
          // The message names the expected codec, formatted for H.264 or H.265 according to
          // capabilities.UsesH265.
          notAvailableMessage = string.Format(Resource.RoiWrongCodecSetOnDevice, CodecData.DisplayNameFor(H264MainRoiCodec, capabilities.UsesH265));

          Logger.InfoFormat(notAvailableMessage);
        }
      }
      else
      {
        Logger.InfoFormat("Error retrieving DeviceCapabilites (RetrieveResult={0}). No codec check possible. Continuing.", result);
      }

      if (string.IsNullOrEmpty(notAvailableMessage))
      {
        ContinueCheckDeviceProxyAvailability();
      }
      else
      {
        FinishPreconditionCheck(notAvailableMessage);
      }
    }

    private void ContinueCheckDeviceProxyAvailability()
    {
      // Handlers are attached before the proxies are requested, and whichever handler concludes
      // the check detaches both.
      Ixdalin.Vms.Core.VideoSDK.DeviceProxyFactory.DeviceProxyAvailable += this.OnDeviceProxyAvailableCheck;
      Ixdalin.Vms.Core.VideoSDK.DeviceProxyFactory.DeviceProxyNotConnectible += this.OnDeviceProxyNotConnectibleCheck;
      GetDeviceProxyAsynchronously();
    }

    private void OnDeviceProxyAvailableCheck(DeviceProxy deviceProxy)
    {
      // When the displayable and controllable camera are the same object, one matching event sets
      // both flags.
      if (deviceProxy.Info.URL == this.DisplayableCamera.ParentDevice.ConnectionString)
      {
        this.displayableDeviceProxyAvailableCheck = true;
      }
      if (deviceProxy.Info.URL == this.ControllableCamera.ParentDevice.ConnectionString)
      {
        this.controllableDeviceProxyAvailableCheck = true;
      }
      // With two distinct cameras, both proxies must be reported before success is signalled;
      // until then the handlers stay attached.
      if (this.displayableDeviceProxyAvailableCheck && this.controllableDeviceProxyAvailableCheck)
      {
        Ixdalin.Vms.Core.VideoSDK.DeviceProxyFactory.DeviceProxyAvailable -= this.OnDeviceProxyAvailableCheck;
        Ixdalin.Vms.Core.VideoSDK.DeviceProxyFactory.DeviceProxyNotConnectible -= this.OnDeviceProxyNotConnectibleCheck;
        Logger.InfoFormat("Device Proxy available.");
        FinishPreconditionCheck(string.Empty);
      }
    }

    private void OnDeviceProxyNotConnectibleCheck(string ipAddress, ConnectResultEnum connectResult)
    {
      // The factory events are static and fire for any device, so events for other devices are
      // ignored.
      if (ipAddress != this.DisplayableCamera.ParentDevice.ConnectionString && ipAddress != this.ControllableCamera.ParentDevice.ConnectionString)
      {
        return;
      }
      // A failure of either camera ends the check at once, even if the other proxy was already
      // available.
      Ixdalin.Vms.Core.VideoSDK.DeviceProxyFactory.DeviceProxyAvailable -= this.OnDeviceProxyAvailableCheck;
      Ixdalin.Vms.Core.VideoSDK.DeviceProxyFactory.DeviceProxyNotConnectible -= this.OnDeviceProxyNotConnectibleCheck;
      Logger.InfoFormat("Device Proxy not connectible. ConnectResultEnum: {0}", connectResult);
      FinishPreconditionCheck(GetErrorMessageNoDeviceProxyAvailable(connectResult));
    }

    private void FinishPreconditionCheck(string errorMessage)
    {
      // The after-action runs before the result callback, on both success and failure.
      actionAfterCheck();
      checkPreconditionsCallbackAction(this, errorMessage, cameraDataObject, cameraData, callbackControl);
    }

    internal IPTZHandler CameraController => this.visualContentController.PtzHandler;

    private VideoSDKCameraDataObject DisplayableCamera => this.vsdkCamera;

    /// <summary>
    /// For an ONVIF camera whose proxy-attached camera is a VideoSDK camera, that camera receives
    /// PTZ control; otherwise the displayable camera is used.
    /// </summary>
    private VideoSDKCameraDataObject ControllableCamera
    {
      get
      {
        var onvifDevice = this.vsdkCamera as ObjectRepository.Packages.Onvif.OnvifCameraDataObject;
        return onvifDevice?.ProxyAttachedCamera?.ProxyCamera as VideoSDKCameraDataObject ?? this.vsdkCamera;
      }
    }


    //-------------------------------
    // private functions

    private void GetDeviceProxyAsynchronously()
    {
      Ixdalin.Vms.Core.VideoSDK.DeviceProxyFactory.GetDeviceProxyAsynchronously(this.DisplayableCamera.ParentDevice.ConnectionString, this.DisplayableCamera.ParentDevice.ProgId);
      // Reference comparison; a second request is made only when the controllable camera is a
      // different object.
      if (this.ControllableCamera != this.DisplayableCamera)
      {
        Ixdalin.Vms.Core.VideoSDK.DeviceProxyFactory.GetDeviceProxyAsynchronously(this.ControllableCamera.ParentDevice.ConnectionString, this.ControllableCamera.ParentDevice.ProgId);
      }
    }

    /// <summary>
    /// Returns an empty string when ROI is disabled or the PTZ protocol already equals the
    /// provider's ROI protocol; otherwise it returns a message naming the expected protocol.
    /// </summary>
    private static string CheckRoiDomeProtocol(DomeProtocolProvider domeProtocolProvider, CameraData cameraData)
    {
      if (cameraData.IsRoiEnabled)
      {
        var domeProtocol = domeProtocolProvider.RoiProtocol;

        if (!domeProtocol.Equals(cameraData.PtzSettings.Protocol))
        {
          Logger.InfoFormat("CameraData has wrong DomeProtocol for Roi: {0}. It should be: {1}", cameraData.PtzSettings.Protocol, domeProtocol);

          return string.Format(Resource.RoiWrongDomeProtocolCurrentlySet, domeProtocol);
        }
      }

      return string.Empty;
    }

    private static string GetErrorMessageNoDeviceProxyAvailable(ConnectResultEnum connectResult)
    {
      var messageConnection = string.Empty;
      // Result values not listed below also leave the detail empty, so only the main message is
      // returned.
      switch (connectResult)
      {
        case ConnectResultEnum.CONNECTION_TIMEOUT:
          {
            messageConnection = Resource.DomeSettingsDialogErrorMessageNoConnectionTimeout;
            break;
          }
        case ConnectResultEnum.INCOMPATIBLE_DEVICE:
          {
            messageConnection = Resource.DomeSettingsDialogErrorMessageNoConnectionIncompatibleDevice;
            break;
          }
        case ConnectResultEnum.INVALID_IP_OR_HOSTNAME_GIVEN:
        case ConnectResultEnum.GENERAL_FAILURE:
          {
            messageConnection = string.Empty; // X-NUM Device without IP?
            break;
          }
        case ConnectResultEnum.CREDENTIALS_INVALID:
          {
            messageConnection = Resource.DomeSettingsDialogErrorMessageNoConnectionInvalidCredentials;
            break;
          }
        case ConnectResultEnum.CONNECTION_REJECTED:
        case ConnectResultEnum.CONNECTION_USED:
        case ConnectResultEnum.PASSWORD_NOT_SET:
          {
            messageConnection = string.Empty; // should not happen. In Live Page we would prefill PW
            break;
          }
      }
      var mainMessage = Resource.DomeSettingsDialogErrorMessageNoConnection;
      // For CONNECTION_TIMEOUT the result is the main message, a space, then the timeout text; for
      // GENERAL_FAILURE it is the main message alone.
      return string.IsNullOrEmpty(messageConnection) ? mainMessage : string.Format("{0} {1}", mainMessage, messageConnection);
    }


    //-------------------------------
    // Controller interface functions

    public void OnLoad(StreamVisualizationControl imageControl)
    {
      // Hands the image control and this camera's settings to the controller so it can set up the
      // displayed content.
      visualContentController.SetUpContent(imageControl, cameraData);
    }

    /// <summary>
    /// Called when Dialog closed to clean up ongoing activities
    /// </summary>
    internal void OnUnload()
    {
      // Releases what SetUpContent set up.
      visualContentController.ReleaseContent();
    }

    public void Iris(int iris)
    {
      // MapCameraData converts the stored settings for the PTZ handler; this model is passed as
      // the last argument of the asynchronous call.
      this.CameraController.IrisAsynchronously(visualContentController.MapCameraData(cameraData), iris, this);
    }

    public void Focus(int focus)
    {
      this.CameraController.FocusAsynchronously(visualContentController.MapCameraData(cameraData), focus, this);
    }
  }
}

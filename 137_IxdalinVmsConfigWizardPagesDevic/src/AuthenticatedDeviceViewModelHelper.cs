/*
 * Fetches a device's video input names over the network and turns them into camera models on its
 * view model. SupplyCameraModelsFromDevice only fills devices that have no cameras yet, and it
 * pulls from FetchCameraModels. FetchCameraModels builds connection data from the device
 * descriptor and the view model's user name and password, and picks a protocol from the ProgId. It
 * also writes the input count and display names onto the device model. On any failure the
 * authentication state is reset and the error is logged. Only critical exceptions are rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

using Ixdalin.Cctv.VideoApi.Device;
using Ixdalin.Utilities;
using Ixdalin.Vms.Config.DeviceFactory;
using Ixdalin.Vms.Config.VcsConfigHelper;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.DeviceData;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces;

using log4net;

using ObjectRepository.Packages.Vms;
using AuthenticationState = Ixdalin.Vms.ConfigWizard.ConfigWizardApp.DeviceData.AuthenticationState;

namespace Ixdalin.Vms.ConfigWizard.Pages.DevicePasswords
{
    internal static class AuthenticatedDeviceViewModelHelper
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(AuthenticatedDeviceViewModelHelper));

        public static void SupplyCameraModelsFromDevice(AuthenticatedDeviceViewModel deviceViewModel)
        {
            // A non-empty camera list means the cameras were already fetched, so the device is not
            // queried again and the list is not duplicated.
            if (deviceViewModel.DeviceModel.Cameras.Any())
            {
                return;
            }

            try
            {
                // FetchCameraModels is an iterator, so the device query and its side effects run
                // only here, where AddRange enumerates it; its exceptions therefore surface inside
                // this try.
                deviceViewModel.DeviceModel.Cameras.AddRange(FetchCameraModels(deviceViewModel));
            }
            catch (Exception ex)
            {
                // Marks the credentials as unchecked, so the page treats the device as not
                // authenticated until it is checked again.
                deviceViewModel.Authenticated = AuthenticationState.NotYetCheckedAtCurrentPage;

                string message = "The attempt to fetch the Video Input names has failed for device " +
                                 deviceViewModel.IpAddress + ".";

                Logger.Error(message, ex);

                // Non-critical exceptions are swallowed after logging, leaving the camera list for
                // the caller to see as it stands.
                if (ExceptionHandler.IsCritical(ex))
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// The credential is built from the user name and password currently typed into the view
        /// model, not from stored settings.
        /// </summary>
        private static IEnumerable<string> GetVideoInputs(AuthenticatedDeviceViewModel connectedDeviceViewModel)
        {
            ConnectingData connectingData = GetConnectingData(connectedDeviceViewModel, new NetworkCredential(connectedDeviceViewModel.UserName, connectedDeviceViewModel.Password));

            return DeviceNameUpdater.GetVideoInputsNames(connectingData.IpAddress, connectingData.ConnectionString, connectingData.ProgId);
        }

        /// <summary>
        /// Each enumeration queries the device again and rewrites VideoInputs and DisplayNames;
        /// nothing happens until a caller enumerates the result.
        /// </summary>
        public static IEnumerable<CameraModel> FetchCameraModels(AuthenticatedDeviceViewModel connectedDeviceViewModel)
        {
            var videoInputNames = GetVideoInputs(connectedDeviceViewModel).ToList();

            // The count is stored even when it is zero; in that case no cameras are yielded and
            // DisplayNames keeps its old value.
            connectedDeviceViewModel.DeviceModel.Device.VideoInputs = videoInputNames.Count;

            if (videoInputNames.Count > 0)
            {
                // A device without capabilities is described to the factory with variant id 0.
                var deviceDescriptorForFactory = new DeviceDescriptor(
                    connectedDeviceViewModel.DeviceModel.Device.DeviceDescriptor.DeviceTypeId,
                    connectedDeviceViewModel.DeviceModel.Device.DeviceDescriptor.SupportsAudio,
                    connectedDeviceViewModel.DeviceModel.Device.Capabilities?.VariantId ?? 0);
                var defaultConfiguration = VcsDeviceFactory.Instance.GetDefaultVcsEncoderConfiguration(deviceDescriptorForFactory);
                var qualityAssignableStreams = defaultConfiguration.NumberOfStreams;

                connectedDeviceViewModel.DeviceModel.DisplayNames = new DisplayNames(videoInputNames.ToArray(), null, null, null);

                for (int videoInputIndex = 0; videoInputIndex < videoInputNames.Count; videoInputIndex++)
                {
                    // With more than one stream, the second stream's codec must be set, or
                    // InvalidOperationException is thrown. If that codec is H264_MP_SD, only one
                    // stream counts. Example: NumberOfStreams 2 with codec2 H264_MP_SD gives every
                    // camera 1. After the first input has lowered the value to 1, later inputs
                    // skip this check.
                    if (qualityAssignableStreams > 1)
                    {
                        if (string.IsNullOrEmpty(defaultConfiguration.VideoStreamCodec2))
                        {
                            throw new InvalidOperationException();
                        }

                        if (defaultConfiguration.VideoStreamCodec2.Equals(VcsVideoCodecProfileNew.H264_MP_SD.ToString()))
                        {
                            qualityAssignableStreams = 1;
                        }
                    }

                    yield return new CameraModel(videoInputIndex, videoInputNames[videoInputIndex], qualityAssignableStreams);
                }
            }
        }

        /// <summary>
        /// Combines the descriptor's IP address, device type and ProgId with the chosen protocol
        /// and the given credential.
        /// </summary>
        private static ConnectingData GetConnectingData(AuthenticatedDeviceViewModel deviceViewModel, NetworkCredential networkCredential)
        {
            IDeviceData deviceData = deviceViewModel.DeviceModel.Device.DeviceDescriptor;
            string connectionProtocol = GetConnectionProtocol(deviceData);
            var connectingData = new ConnectingData(deviceData.IpAddress, connectionProtocol, networkCredential, deviceData.DeviceType, deviceData.ProgId);

            return connectingData;
        }

        /// <summary>
        /// Divar ProgIds get "https" when the device supports HTTPS and an empty string otherwise.
        /// The ONVIF proxy ProgId, matched without regard to case, gets "http". Every other ProgId
        /// gets "rcpp".
        /// </summary>
        private static string GetConnectionProtocol(IDeviceData deviceData)
        {
            string progId = deviceData.ProgId;
            string connectingProtocol;

            if (ProgIds.IsDivarProgId(progId))
            {
                connectingProtocol = deviceData.SupportsHttps ? "https" : string.Empty;
            }
            else
            {
                if ("GCA.ONVIF.DeviceProxy".Equals(progId, StringComparison.OrdinalIgnoreCase))
                {
                    connectingProtocol = "http";
                }
                else
                {
                    connectingProtocol = "rcpp";
                }
            }

            return connectingProtocol;
        }
    }
}

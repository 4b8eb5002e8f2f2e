/*
 * Flattens an ICamera into a CameraDeviceData snapshot. Optional capabilities (live stream
 * properties, connection string, ONVIF, predefined positions, aux commands) are probed with casts,
 * and missing ones fall back to defaults. A proxy-attached camera is converted through
 * ProxyAttachedCameraDeviceData.FromAttachedCamera, which calls back into this method for the
 * proxied camera.
 */
using System;

namespace Ixdalin.Cctv.DeviceApi.DeviceData
{
    /// <summary>
    /// Converter class to generate an ICameraDeviceData from an ICamera
    /// </summary>
    public static class CameraDataConverter
    {
        /// <summary>
        /// Extension method that extends ICamera interface to be able to convert itself into a CameraData.
        /// </summary>
        /// <param name="camera">Camera object</param>
        /// <param name="currentLiveStreamNumber">The current live stream number</param>
        /// <returns>Converted ICamera object to a CameraData instance.</returns>
        public static ICameraDeviceData ToCameraDeviceData(this ICamera camera, int? currentLiveStreamNumber = null)
        {
            // A null camera gives null instead of throwing, which also covers a proxied camera
            // that is null.
            if (camera == null)
            {
                return null;
            }

            // Without ILiveStreamProperties the stream number is 1. Example: with
            // currentLiveStreamNumber null both streams become 1; with 3 the current stream is 3
            // and the configured stream stays 1.
            var configuredStreamNumber = (camera as ILiveStreamProperties)?.LiveStreamNumber ?? 1;

            var connectionStringProvider = camera as IConnectionStringProvider;
            // A camera without a provider gets an empty string, not null.
            var connectionString = connectionStringProvider != null ? connectionStringProvider.ConnectionString : string.Empty;

            var isPanoramic = camera.PanoramicMode != PanoramicMode.NoPanoramicMode;
            var onvifCamera = camera as IOnvifCamera;
            // For ONVIF cameras their own flag replaces the PanoramicMode result, even when that
            // flag is false.
            if (onvifCamera != null)
            {
                isPanoramic = onvifCamera.IsPanoramicCamera;
            }

            // A missing DomeSettings gives an empty protocol and zero port, address and lease
            // time. A missing Type gives false compatibility flags, a null DeviceType and
            // NotSpecified. A failed provider cast passes null, and CameraDeviceData then returns
            // empty collections. IsDibosCamera is set in the initializer because the constructor
            // takes no value for it.
            return new CameraDeviceData(camera.InstanceId.ObjectId, 
                                        camera.InstanceId.ServerId, 
                                        camera as IDeviceWithPredefinedPositions, 
                                        camera as IDeviceWithAuxCommands, 
                                        camera.DisplayName, 
                                        camera.NetworkAddress,
                                        camera.Credentials, 
                                        connectionString, 
                                        camera.Number, 
                                        camera.InputNumber,
                                        currentLiveStreamNumber ?? configuredStreamNumber, 
                                        configuredStreamNumber,
                                        camera.IsDomeEnabled,
                                        camera.DomeSettings?.DomeProtocol ?? string.Empty,
                                        camera.DomeSettings?.DomePort ?? 0,
                                        camera.DomeSettings?.DomeAddress ?? 0,
                                        camera.DomeSettings?.LeaseTimeSeconds ?? 0,
                                        camera.IsRoiEnabled, 
                                        isPanoramic,
                                        camera.ProgId,
                                        camera.Protocol,
                                        camera.SupportsUDPEncryption,
                                        camera.Type?.IsVideoApiCompatible ?? false,
                                        camera.Type?.IsVideoSdkCompatible ?? false, 
                                        camera is IOnvifCamera,
                                        camera is IAllegiantCamera,
                                        camera is IRecordingCamera,
                                        camera.Type?.DeviceType,
                                        camera.Type?.StreamingProtocol ?? StreamingProtocol.NotSpecified,
                                        ProxyAttachedCameraDeviceData.FromAttachedCamera(camera.ProxyAttachedCamera)) { IsDibosCamera = camera is IDibosCamera };
        }
    }
}

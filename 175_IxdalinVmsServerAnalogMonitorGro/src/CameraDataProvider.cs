/*
 * Builds per-user camera wrappers by fetching monitor-group records through the injected provider,
 * either with a permission check against a server or without one. Encoder refreshes go back to
 * that same provider together with the wrapper's record.
 */
using System;
using Ixdalin.Cctv.DeviceApi;
using ICamera = Ixdalin.Cctv.DeviceApi.ICamera;
using Ixdalin.Vms.Shared.AnalogMonitor.Services;

namespace Ixdalin.Vms.Server.AnalogMonitorGroup
{
    internal class CameraDataProvider : ICameraDataProvider
    {
        private readonly IMonitorGroupCameraProvider monitorGroupCameraProvider;

        public CameraDataProvider(IMonitorGroupCameraProvider monitorGroupCameraProvider)
        {
            this.monitorGroupCameraProvider = monitorGroupCameraProvider;
        }

        /// <summary>
        /// The server id is used only for the permission-checked lookup, and whatever record the
        /// lookup returns, null included, is wrapped.
        /// </summary>
        public AmgCameraData GetCameraDataWithPermissionsCheck(ICamera camera, Guid userId, Guid serverId)
        {
            var monitorGroupCamera = monitorGroupCameraProvider.GetMonitorGroupCameraWithPermissionsCheck(camera, serverId);
            return new AmgCameraData(monitorGroupCamera, userId);
        }

        /// <summary>
        /// The lookup runs without any permission check; the user id is only stored on the wrapper.
        /// </summary>
        public AmgCameraData GetCameraData(ICamera camera, Guid userId)
        {
            var monitorGroupCamera = monitorGroupCameraProvider.GetMonitorGroupCamera(camera);
            return new AmgCameraData(monitorGroupCamera, userId);
        }

        public void UpdateEncoder(ICamera encoder, AmgCameraData cameraData)
        {
            cameraData.UpdateEncoderData(encoder, monitorGroupCameraProvider);
        }
    }
}

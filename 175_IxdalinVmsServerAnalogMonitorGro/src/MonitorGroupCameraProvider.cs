using System;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Backend.CentralServer.WcfServices.SharedResourcesBroker.ResourceManagement;
using Ixdalin.Vms.Shared.AnalogMonitor.Services;
using Ixdalin.Vms.Shared.UserService;
using Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess;
using Ixdalin.Vms.Shared.WebServices.Contracts.DecoderManagement;

namespace Ixdalin.Vms.Server.AnalogMonitorGroup
{
    /// <summary>
    /// The server's monitor group cameras, read from the configured cameras: the camera's own address, input and
    /// credentials (those of its encoder), whether it needs a trunkline, and the calling user's permission.
    /// </summary>
    internal class MonitorGroupCameraProvider : IMonitorGroupCameraProvider
    {
        private readonly IUserPermissions userPermissions;
        private readonly IServerTrunklineService trunklineService;

        public MonitorGroupCameraProvider(IUserPermissions userPermissions, IServerTrunklineService trunklineService)
        {
            this.userPermissions = userPermissions;
            this.trunklineService = trunklineService;
        }

        public MonitorGroupCamera GetMonitorGroupCamera(ICamera camera)
        {
            if (camera == null)
            {
                return null;
            }

            var monitorGroupCamera = new MonitorGroupCamera
            {
                Id = camera.ID,
                ServerId = camera.InstanceId.ServerId,
                DisplayName = camera.DisplayName,
                LogicalCameraNumber = camera.Number,
                CameraType = (int)(camera.IsDomeEnabled ? CameraType.Dome : CameraType.Fixed),
                RequiresTrunkline = trunklineService.RequiresTrunkline(camera),
                UserRoleName = camera.Credentials?.UserName,
                UserRolePassword = camera.Credentials?.Password
            };
            InitEncoderData(camera, monitorGroupCamera);
            return monitorGroupCamera;
        }

        /// <summary>A camera the calling user may not see gives an empty camera.</summary>
        public MonitorGroupCamera GetMonitorGroupCameraWithPermissionsCheck(ICamera camera, Guid serverId)
        {
            if (camera == null || !userPermissions.IsPermitted(camera.ID))
            {
                return new MonitorGroupCamera();
            }
            return GetMonitorGroupCamera(camera);
        }

        public void InitEncoderData(ICamera encoder, MonitorGroupCamera camera)
        {
            camera.EncoderId = (encoder as ObjectRepository.Packages.Devices.CompositeDeviceDataObject)?.Parent?.DataObjectId ?? Guid.Empty;
            camera.NetworkAddress = encoder.NetworkAddress;
            camera.Protocol = encoder.Protocol;
            camera.Password = encoder.Credentials?.Password;
            camera.VideoInputNumber = (byte)encoder.InputNumber;
        }
    }
}

/*
 * Decides whether a camera can be steered as a dome of this kind and builds the control and
 * settings objects for it. CreateDomeControl looks up the camera's stored data object through the
 * broker. It then builds a camera pointer from that object's own id and from its server's address,
 * user name and password. Finally it pairs that pointer with the action processor that the mapper
 * assigns to the camera. Settings come from the permissions held by the base service.
 */
using Ixdalin.Cctv.DeviceApi.DeviceData;
using Ixdalin.Vms.Dvs.Dibos;
using Ixdalin.Vms.Shared.Dome.Services;
using Ixdalin.Vms.Shared.Dome.Support;
using Ixdalin.Vms.Shared.UserService;
using ObjectRepository;
using ObjectRepository.Packages.Dibos;
using System;

namespace Ixdalin.Vms.Shared.Dome.DiBosDome
{
    internal sealed class DiBosDomeService : AbstractDomeService
    {
        private readonly IDomeCameraActionProcessorMapper domeCameraActionProcessorMapper;
        private readonly IObjectBroker broker;

        public DiBosDomeService(IDomeCameraActionProcessorMapper domeCameraActionProcessorMapper, IUserPermissions permissions, IObjectBroker broker) :
            base(permissions)
        {
            this.domeCameraActionProcessorMapper = domeCameraActionProcessorMapper;
            this.broker = broker;
        }

        /// <summary>
        /// The checks run in order: a null camera throws, a camera that is not of this kind or is
        /// not a dome yields false, and only then do the user's permissions decide.
        /// </summary>
        public override bool WorksWith(ICameraDeviceData camera)
        {
            if (camera == null)
            {
                throw new ArgumentNullException(nameof(camera));
            }

            if (!camera.IsDibosCamera)
            {
                return false;
            }

            if (!camera.IsDome)
            {
                return false;
            }

            return this.CheckPermissions(camera);
        }

        public override IDomeControl CreateDomeControl(ICameraDeviceData camera)
        {
            DiBosCameraDataObject diBosCameraDataObject =
                this.broker.GetObjectById<DiBosCameraDataObject>(camera.ID, camera.ServerId);

            // If the broker has no object for this ID and server ID, the method returns null
            // rather than throwing.
            if (diBosCameraDataObject == null)
            {
                return null;
            }

            var diBosServerDeviceDataObject = diBosCameraDataObject.DiBosServer;
            DibosCameraPointer diBosDomeCamera = new DibosCameraPointer(
                (uint)diBosCameraDataObject.DibosId,
                ipAddress: diBosServerDeviceDataObject.NetworkAddress,
                userName: diBosServerDeviceDataObject.UserName,
                password: diBosServerDeviceDataObject.UserPassword);

            // The processor is chosen per camera, so controls for different cameras may send their
            // actions to different processors.
            return new DiBosDomeControl(
                this.domeCameraActionProcessorMapper.GetActionProcessorForCamera(camera),
                diBosDomeCamera);
        }

        public override IDomeSettings DomeSettings(ICameraDeviceData camera)
        {
            return new DiBosDomeSettings(camera, this.permissions);
        }
    }
}

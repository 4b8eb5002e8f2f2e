/*
 * Supplies dome control for DiBos cameras reached through the web-service device. A camera
 * qualifies only if it is flagged as a DiBos dome, the event manager maps its ID to a DibosVideo
 * whose web-service device is a DibosWsVideo, and the base permission check passes.
 * CreateDomeControl then returns that device's existing DomeControl.
 */
using System;

using Ixdalin.Cctv.DeviceApi.DeviceData;

using Ixdalin.Vms.Core;
using Ixdalin.Vms.Server.WebServices;

using Ixdalin.Vms.Shared.Dome.Services;
using Ixdalin.Vms.Shared.Dome.Support;

using Ixdalin.Vms.Shared.UserService;

namespace Ixdalin.Vms.Server
{
    public class DibosWsDomeService : AbstractDomeService
    {
        private readonly IEventManager eventManager;

        public DibosWsDomeService(IEventManager eventManager, IUserPermissions permissions) : base(permissions)
        {
            this.eventManager = eventManager;
        }

        public override bool WorksWith(ICameraDeviceData camera)
        {
            if (camera == null)
            {
                throw new ArgumentNullException("camera");
            }

            if (!camera.IsDibosCamera || !camera.IsDome)
            {
                return false;
            }

            // Checked before permissions so a camera with no matching web-service video is
            // rejected without a permission lookup.
            if (GetDibosVideo(camera.ID) == null)
            {
                return false;
            }

            return CheckPermissions(camera);
        }

        public override IDomeControl CreateDomeControl(ICameraDeviceData camera)
        {
            var device = GetDibosVideo(camera.ID);
            if (device == null)
            {
                return null;
            }

            return device.DomeControl;
        }

        public override IDomeSettings DomeSettings(ICameraDeviceData camera)
        {
            return new DiBosDomeSettings(camera, permissions);
        }

        private DibosWsVideo GetDibosVideo(Guid id)
        {
            // Yields null when the device is missing, is not a DibosVideo, or its web-service
            // device is not a DibosWsVideo.
            return (eventManager.GetDevice(id) as DibosVideo)?.DiBosWsDevice as DibosWsVideo;
        }
    }
}

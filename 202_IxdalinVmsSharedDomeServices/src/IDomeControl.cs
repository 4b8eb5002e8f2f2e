using Ixdalin.Cctv.DeviceApi.DeviceData;
using Ixdalin.Vms.Shared.Dome.Support;
using Ixdalin.Vms.Shared.UserService;

namespace Ixdalin.Vms.Shared.Dome.Services
{
    /// <summary>PTZ control of one dome camera (speeds are signed; 0 stops the movement).</summary>
    public interface IDomeControl
    {
        void MoveToSavedPos(int savedPosId);
        void SavePosition(int posId);
        void CallCommand(int commandId);
        void Focus(int focusSpeed);
        void Iris(int irisSpeed);
        void Zoom(int zoomSpeed);
        void Move(int panSpeed, int tiltSpeed);
        void PanTiltZoom(int panSpeed, int tiltSpeed, int zoomSpeed);
        void AuxOff(int command);
        void AuxOn(int command);
    }

    /// <summary>The dome service of one kind of camera (DiBos, VideoSDK, ...).</summary>
    public abstract class AbstractDomeService : IDomeService
    {
        protected readonly IUserPermissions permissions;

        protected AbstractDomeService(IUserPermissions permissions)
        {
            this.permissions = permissions;
        }

        /// <summary>A service works with a camera only for a user allowed to control its PTZ.</summary>
        protected bool CheckPermissions(ICameraDeviceData camera)
        {
            return permissions.PTZ(camera);
        }

        public abstract IDomeSettings DomeSettings(ICameraDeviceData camera);
        public abstract bool WorksWith(ICameraDeviceData camera);
        public abstract IDomeControl CreateDomeControl(ICameraDeviceData camera);
    }

    /// <summary>Finds the dome service that works with a camera (null: none).</summary>
    public interface IAlarmDomeServiceProvider
    {
        AbstractDomeService DomeService(ICameraDeviceData camera);
    }
}

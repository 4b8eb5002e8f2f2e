using Ixdalin.Cctv.DeviceApi.DeviceData;
using Ixdalin.Vms.Shared.UserService;

namespace Ixdalin.Vms.Shared.Dome.Support
{
    /// <summary>
    /// What the user may do with one dome camera.
    /// </summary>
    public interface IDomeSettings
    {
        bool IsSetPredefinedPositionsAllowed { get; }
    }

    /// <summary>
    /// The dome settings of a camera for a user; a kind of dome that can't store positions overrides
    /// <see cref="IsSetPredefinedPositionsAllowed"/>.
    /// </summary>
    public class DomeSettings : IDomeSettings
    {
        protected readonly ICameraDeviceData camera;
        protected readonly IUserPermissions permissions;

        public DomeSettings(ICameraDeviceData camera, IUserPermissions permissions)
        {
            this.camera = camera;
            this.permissions = permissions;
        }

        /// <summary>
        /// Storing a position is a PTZ function: allowed where the user may control the camera's PTZ.
        /// </summary>
        public virtual bool IsSetPredefinedPositionsAllowed => permissions.PTZ(camera);
    }
}

/*
 * Reuses the base dome settings for a camera and user permissions, but never allows setting
 * predefined positions.
 */
using Ixdalin.Cctv.DeviceApi.DeviceData;
using Ixdalin.Vms.Shared.Dome.Support;
using Ixdalin.Vms.Shared.UserService;

namespace Ixdalin.Vms.Server
{
    /// <summary>
    /// Provides dome settings for a camera.
    /// </summary>
    internal class DiBosDomeSettings : DomeSettings
    {
        internal DiBosDomeSettings(ICameraDeviceData camera, IUserPermissions permissions)
            : base(camera, permissions)
        {
        }

        /// <summary>
        /// Always false, whatever the camera or permissions passed to the base.
        /// </summary>
        public override bool IsSetPredefinedPositionsAllowed => false;
    }
}

/*
 * Dome settings for these cameras take everything from the base settings built from camera and
 * permissions, except that setting predefined positions is always reported as not allowed.
 */
using Ixdalin.Cctv.DeviceApi.DeviceData;
using Ixdalin.Vms.Shared.Dome.Support;
using Ixdalin.Vms.Shared.UserService;

namespace Ixdalin.Vms.Shared.Dome.DiBosDome
{
    internal class DiBosDomeSettings : DomeSettings
    {
        internal DiBosDomeSettings(ICameraDeviceData camera, IUserPermissions permissions)
            : base(camera, permissions)
        {
        }

        public override bool IsSetPredefinedPositionsAllowed => false;
    }
}

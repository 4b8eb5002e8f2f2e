/*
 * Decides whether a camera passes the reference-image permission check. A null camera fails.
 * Otherwise the user's permissions must first have the set-reference-image flag, and must then
 * grant reference-image permission for the device data built from that camera.
 */
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Verification;
using Ixdalin.Vms.Shared.UserService;

namespace Ixdalin.Vms.Client.OpClient.RefImage.Command
{
    /// <summary>
    /// Predicate for a camera for permissions
    /// </summary>
    internal class CameraPermissionsPredicate : IPredicate<ICamera>
    {
        private readonly IUserPermissions userPermissions;

        public CameraPermissionsPredicate(IUserPermissions userPermissions)
        {
            this.userPermissions = userPermissions;
        }

        public bool Evaluate(ICamera context)
        {
            if (context == null)
            {
                return false;
            }
            
            if (userPermissions.IsSetReferenceImage)
            {
                return userPermissions.HasCameraReferenceImagePermission(
                    Ixdalin.Cctv.DeviceApi.DeviceData.CameraDeviceData.FromCamera(context));
            }
            return false;
        }
    }
}

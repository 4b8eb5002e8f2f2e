/*
 * Tells whether the current user may use the audio intercom by reading the AudioIntercom
 * permission on each call; the value is also logged once at construction.
 */
using Ixdalin.Vms.Shared.UserService;
using log4net;

namespace Ixdalin.Vms.Client.OpClient.Audio.AudioIntercom
{
    class IntercomPermissionProvider
    {
        private readonly IUserPermissions userPermissions;

        public IntercomPermissionProvider(IUserPermissions userPermissions)
        {
            this.userPermissions = userPermissions;
            LogManager.GetLogger(typeof(IntercomPermissionProvider)).InfoFormat("Intercom permission is {0}", UserHasPermission());
        }

        public bool UserHasPermission()
        {
            return userPermissions.AudioIntercom;
        }
    }
}

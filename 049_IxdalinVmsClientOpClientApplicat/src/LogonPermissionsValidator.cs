/*
 * Decides whether a user may log on offline. The user's group comes from the user record on the
 * main server or, when no user is found, from the given permission group id; with neither the
 * answer is false.
 */
using Ixdalin.Vms.Frontend.OpClient.Communication;
using ObjectRepository;
using ObjectRepository.Packages.UserManagement;
using System;
using Ixdalin.Infrastructure.ArgumentGuard;
using Ixdalin.Vms.Core.UserAuthenticationCommon;

namespace Ixdalin.Vms.Client.OpClient.Application.ClientSupport
{
    public class LogonPermissionsValidator : ILogonPermissionsValidator
    {
        public bool HasOfflineLogonPermissions(IUserProvider userProvider, string logonName, ICentralServerManager centralServerManager, Guid permissionGroupId)
        {
            var objectBroker = centralServerManager.MainServer.GetClient<IObjectBroker>();

            var userGroup =
                userProvider.GetUserDataObjectForUser(centralServerManager, logonName)?.UserGroup;
            if (userGroup == null && permissionGroupId != Guid.Empty)
            {
                userGroup = objectBroker.GetObjectById<UserGroupBaseDataObject>(permissionGroupId);
            }

            if (userGroup == null)
            {
                return false;
            }

            // A group is also refused when its security settings disable the offline client or
            // when it belongs to any four-eyes group, so only groups that pass both checks may log
            // on offline.
            if (LogonPermissionsValidator.IsOfflineClientDisabledForUserGroup(userGroup as UserGroupBaseDataObject) || 
               AuthenticationHelper.IsUserGroupInAny4EyesGroup(objectBroker, userGroup))
            {
                return false;
            }

            return true;
        }

        static bool IsOfflineClientDisabledForUserGroup(UserGroupBaseDataObject userGroup)
        {
            ArgumentGuard.VerifyNullObject(userGroup, nameof(userGroup));
            return userGroup.SecuritySettings.OfflineClientDisabled;
        }
    }
}

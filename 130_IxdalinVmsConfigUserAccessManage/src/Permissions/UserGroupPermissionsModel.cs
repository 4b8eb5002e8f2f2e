using System.Collections.Generic;
using Ixdalin.Vms.Config.UserAccessManagement.DataTransferObjectLayer;
using Ixdalin.Vms.Config.UserAccessManagement.Interfaces;
using Ixdalin.Vms.Config.UserAccessManagement.UserAccessControlMainTab;

namespace Ixdalin.Vms.Config.UserAccessManagement.Permissions
{
    internal interface IUserGroupPermissionsModel : IUserAccessModel
    {
    }

    /// <summary>
    /// One user group's model of this permission area, built by UserAccessModelProvider from the DTOs its DAOs read.
    /// No page that edits it is in any file, so it holds what it was built from.
    /// </summary>
    internal class UserGroupPermissionsModel : BaseUserAccessModel, IUserGroupPermissionsModel
    {
        private readonly UserGroupDto userGroup;

        internal UserGroupPermissionsModel(UserGroupDto userGroup)
        {
            this.userGroup = userGroup;
        }

        public override string ToString()
        {
            return string.Format("User Group: '{0}' - Model: '{1}'", userGroup.DisplayName, typeof(UserGroupPermissionsModel).Name);
        }
    }
}

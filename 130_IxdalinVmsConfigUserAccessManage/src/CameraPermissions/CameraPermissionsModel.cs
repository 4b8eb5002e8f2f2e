using System.Collections.Generic;
using Ixdalin.Vms.Config.UserAccessManagement.DataTransferObjectLayer;
using Ixdalin.Vms.Config.UserAccessManagement.Interfaces;
using Ixdalin.Vms.Config.UserAccessManagement.UserAccessControlMainTab;

namespace Ixdalin.Vms.Config.UserAccessManagement.CameraPermissions
{
    internal interface ICameraPermissionsModel : IUserAccessModel
    {
    }

    internal interface ICameraPermissionsModelFilter
    {
    }

    /// <summary>
    /// One user group's model of this permission area, built by UserAccessModelProvider from the DTOs its DAOs read.
    /// No page that edits it is in any file, so it holds what it was built from.
    /// </summary>
    internal class CameraPermissionsModel : BaseUserAccessModel, ICameraPermissionsModel
    {
        private readonly UserGroupDto userGroup;

        internal CameraPermissionsModel(ICollection<LogicalTreeNodeDto> logicalTreeNodes, UserGroupDto userGroup, ICameraPermissionsModelFilter filter)
        {
            this.userGroup = userGroup;
            LogicalTreeNodes = logicalTreeNodes;
        }

        internal ICollection<LogicalTreeNodeDto> LogicalTreeNodes { get; private set; }

        public override string ToString()
        {
            return string.Format("User Group: '{0}' - Model: '{1}'", userGroup.DisplayName, typeof(CameraPermissionsModel).Name);
        }
    }
}

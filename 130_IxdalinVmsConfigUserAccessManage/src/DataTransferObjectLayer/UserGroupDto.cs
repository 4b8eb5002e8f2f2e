using ObjectRepository.Packages.UserManagement;

namespace Ixdalin.Vms.Config.UserAccessManagement.DataTransferObjectLayer
{
    /// <summary>A user group with the permission directives its models edit.</summary>
    internal class UserGroupDto : BaseDataTransferObject
    {
        internal UserGroupDto(UserGroupBaseDataObject userGroup, ConfigPermissionsDirectiveDto configPermissionsDirective)
        {
            UserGroup = userGroup;
            ConfigPermissionsDirective = configPermissionsDirective;
        }

        public UserGroupBaseDataObject UserGroup { get; private set; }

        public string DisplayName
        {
            get { return UserGroup.DisplayName; }
        }

        public ConfigPermissionsDirectiveDto ConfigPermissionsDirective { get; private set; }
    }
}

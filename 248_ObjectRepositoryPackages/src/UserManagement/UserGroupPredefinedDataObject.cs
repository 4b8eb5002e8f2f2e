using System.Security.AccessControl;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.UserManagement
{
    /// <summary>
    /// Class which describes a predefined UserGroup e.g. Administrator
    /// </summary>
    [DataClass(typeof(UserManagementPackage))]
    public class UserGroupPredefinedDataObject : UserGroupDataObject
    {
        /// <summary>
        /// Configuration capabilities for user groups.  
        /// For a predefined user group 'None' value is retrieved, by default.
        /// </summary>
        public virtual UserGroupConfigurationCapabilities ConfigurationCapabilities => UserGroupConfigurationCapabilities.None;

        /// <summary>
        /// True only if every requested flag is set. Example: capabilities Read|Write asked for
        /// Read|Delete gives false. Asking for None is always true.
        /// </summary>
        public bool HasConfigurationCapability(UserGroupConfigurationCapabilities configCapability)
        {
            return (ConfigurationCapabilities & configCapability) == configCapability;
        }

        /// <summary>
        /// Groups that are not predefined, and a null group (the as-cast gives null), return
        /// defaultReturnValue instead of being checked against flags.
        /// </summary>
        public static bool HasConfigurationCapability(UserGroupBaseDataObject userGroup, UserGroupConfigurationCapabilities configCapability, bool defaultReturnValue)
        {
            UserGroupPredefinedDataObject predefinedUserGroup = userGroup as UserGroupPredefinedDataObject;
            if (predefinedUserGroup == null) {
                return defaultReturnValue;
            }
            return predefinedUserGroup.HasConfigurationCapability(configCapability);
        }
    }
}

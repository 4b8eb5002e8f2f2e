/*
 * Wraps one user group's config permission directive for the user access UI. The constructor
 * rejects a null group or a null directive object and reads the group's ConfigPermissionsDirective
 * once; the HasPermission properties and every node provider built here use that stored directive.
 * ConfigPermissionNodeProvider builds its provider so that a change on any node raises the base
 * model's data-changed notification, with that node as sender. The allowed-group methods edit the
 * AllowedGroups list of the separate directive object, and SynchronizePermissionedUserGroups hands
 * the synchronization on to that object.
 */
using System;
using System.ComponentModel;
using Ixdalin.Vms.Config.UserAccessManagement.DataTransferObjectLayer;
using Ixdalin.Vms.Config.UserAccessManagement.Interfaces;
using Ixdalin.Vms.Config.UserAccessManagement.Permissions;
using Ixdalin.Vms.Config.UserAccessManagement.UserAccessControlMainTab;
using ObjectRepository.Packages.UserManagement;

namespace Ixdalin.Vms.Config.UserAccessManagement.ConfigPermissions
{
    internal class ConfigPermissionsModel : BaseUserAccessModel, IConfigPermissionsModel
    {
        private readonly UserGroupDto userGroup;
        private readonly ConfigPermissionsDirectiveDto configPermissionsDirective;

        private readonly ConfigPermissionsDirectiveObject configPermissionsDirectiveObject;

        internal ConfigPermissionsModel(UserGroupDto userGroup, ConfigPermissionsDirectiveObject configPermissionsDirectiveObject)
        {
            if (userGroup == null)
                throw new ArgumentNullException("userGroup");

            if (configPermissionsDirectiveObject == null)
                throw new ArgumentNullException("configPermissionsDirectiveObject");

            this.userGroup = userGroup;
            // Read once here. The HasPermission properties and the node factories below use this
            // field, not the group's property.
            this.configPermissionsDirective = this.userGroup.ConfigPermissionsDirective;

            this.configPermissionsDirectiveObject = configPermissionsDirectiveObject;
        }

        public override string ToString()
        {
            return string.Format("User Group: '{0}' - Model: '{1}'"
                                 , this.userGroup.DisplayName
                                 , typeof (ConfigPermissionsModel).Name);
        }

        #region IConfigPermissionsModel

        public ConfigPermissionDtoNodeProvider ConfigPermissionNodeProvider
        {
            get
            {
                // Each get builds a new factory and a new provider, so a caller that reads this
                // property twice gets two separate providers. Each factory shares the stored
                // directive and the change callback.
                var permissionDtoNodeFactory = new PermissionDtoNodeFactory(configPermissionsDirective, OnConfigPermissionDtoNodeChanged);

                var configPermissionDtoNodeProvider = new ConfigPermissionDtoNodeProvider(permissionDtoNodeFactory);

                return configPermissionDtoNodeProvider;
            }
        }

        public bool HasPermissionConfigureUsers
        {
            get
            {
                return this.configPermissionsDirective.ConfigureUsers;
            }
        }

        public bool HasPermissionConfigureEnterpriseUsers
        {
            get
            {
                return this.configPermissionsDirective.ConfigureEnterpriseUsers;
            }
        }

        public bool HasPermissionConfigureUserGroups
        {
            get
            {
                return this.configPermissionsDirective.ConfigureUserGroups;
            }
        }

        public void AllowPermissionedUserGroup(UserGroupBaseDataObject permissionedUserGroup)
        {
            // The Contains check keeps the list free of duplicates, so allowing a group that is
            // already present does nothing.
            if (!configPermissionsDirectiveObject.AllowedGroups.Contains(permissionedUserGroup))
            {
                configPermissionsDirectiveObject.AllowedGroups.Add(permissionedUserGroup);
            }
        }

        public void DenyPermissionedUserGroup(UserGroupBaseDataObject permissionedUserGroup)
        {
            // Denying a group that is not in the list does nothing.
            if (configPermissionsDirectiveObject.AllowedGroups.Contains(permissionedUserGroup))
            {
                configPermissionsDirectiveObject.AllowedGroups.Remove(permissionedUserGroup);
            }
        }

        public bool HasPermissionedUserGroup(UserGroupBaseDataObject permissionedUserGroup)
        {
            return configPermissionsDirectiveObject.AllowedGroups.Contains(permissionedUserGroup);
        }

        public void SynchronizePermissionedUserGroups()
        {
            configPermissionsDirectiveObject.SynchronizePermissionedUserGroups();
        }

        #endregion

        #region Private

        /// <summary>
        /// Forwards each node change to the base class with the node as sender, so listeners learn
        /// which permission changed.
        /// </summary>
        private void OnConfigPermissionDtoNodeChanged(PermissionDtoNode sender, EventArgs e)
        {
            RaiseModelDataChanged(sender);
        }

        #endregion
    }
}

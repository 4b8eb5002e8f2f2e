using System;
using System.Collections.Generic;
using System.Linq;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Packages.UserManagement;

namespace Ixdalin.Vms.Config.UserAccessManagement.DataTransferObjectLayer
{
    /// <summary>A user group with the permission directives its models edit.</summary>
    internal class UserGroupDto : BaseDataTransferObject
    {
        private readonly List<ServerAccessDto> serverAccessList = new List<ServerAccessDto>();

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

        /// <summary>The group's stored server accesses (IUserGroupDAO.RetrieveServerAccessList).</summary>
        public IEnumerable<ServerAccessDto> ServerAccessList
        {
            get { return serverAccessList; }
        }

        public event EventHandler<DTOChangedEventArgs> ServerAccessListChanged;

        internal void SetServerAccessList(IEnumerable<ServerAccessDto> serverAccesses)
        {
            serverAccessList.Clear();
            serverAccessList.AddRange(serverAccesses);
            EventHandler<DTOChangedEventArgs> handler = ServerAccessListChanged;
            if (handler != null)
            {
                handler(this, new DTOChangedEventArgs());
            }
        }

        /// <summary>The group's access to a node of the logical tree.</summary>
        public bool HasAuthorization(LogicalTreeNodeDto logicalTreeNode)
        {
            return UserGroup.HasAuthorization(logicalTreeNode.Node);
        }

        /// <summary>The group's stored permissions on the camera (its camera directive), if it has one.</summary>
        public bool TryGetCameraDirective(CameraDto camera, out CameraDirectiveDto cameraDirective)
        {
            var directive = UserGroup.CameraPermissions.Cast<CameraDataDirectiveObject>().FirstOrDefault(d => Equals(d.Target, camera.Camera));
            cameraDirective = directive != null ? new CameraDirectiveDto(directive, false) : null;
            return cameraDirective != null;
        }

        /// <summary>The permissions a camera without a directive of its own has: the group's default camera permission.</summary>
        public CameraDirectiveDto CreateTransientCameraDirective(CameraDto camera)
        {
            return new CameraDirectiveDto(UserGroup.DefaultCameraPermission, true);
        }

        /// <summary>A new access of the group to a server it has none for yet; the group's list takes it only when saved.</summary>
        public bool TryCreateTransientServerAccess(ServerDto server, out ServerAccessDto serverAccess)
        {
            serverAccess = new ServerAccessDto(server, new ServerAccessDataObject { Server = server.Server }, true);
            return true;
        }
    }
}

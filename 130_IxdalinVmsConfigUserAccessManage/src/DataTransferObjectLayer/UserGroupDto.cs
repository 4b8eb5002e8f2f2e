using System;
using System.Collections.Generic;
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

        /// <summary>A new access of the group to a server it has none for yet; the group's list takes it only when saved.</summary>
        public bool TryCreateTransientServerAccess(ServerDto server, out ServerAccessDto serverAccess)
        {
            serverAccess = new ServerAccessDto(server, new ServerAccessDataObject { Server = server.Server }, true);
            return true;
        }
    }
}

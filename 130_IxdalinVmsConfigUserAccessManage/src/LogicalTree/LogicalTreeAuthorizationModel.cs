using System.Collections.Generic;
using Ixdalin.Vms.Config.UserAccessManagement.DataTransferObjectLayer;
using Ixdalin.Vms.Config.UserAccessManagement.Interfaces;
using Ixdalin.Vms.Config.UserAccessManagement.UserAccessControlMainTab;

namespace Ixdalin.Vms.Config.UserAccessManagement.LogicalTree
{
    internal interface ILogicalTreeAuthorizationModel : IUserAccessModel
    {
        UserGroupDto UserGroup { get; }

        LogicalTreeNodeRootDto LogicalTreeNodeRoot { get; }
    }

    internal interface ILogicalTreeAuthorizationModelFilter
    {
    }

    /// <summary>
    /// One user group's model of this permission area, built by UserAccessModelProvider from the DTOs its DAOs read.
    /// No page that edits it is in any file, so it holds what it was built from.
    /// </summary>
    internal class LogicalTreeAuthorizationModel : BaseUserAccessModel, ILogicalTreeAuthorizationModel
    {
        private readonly UserGroupDto userGroup;

        internal LogicalTreeAuthorizationModel(LogicalTreeNodeRootDto root, UserGroupDto userGroup, ILogicalTreeAuthorizationModelFilter filter)
        {
            this.userGroup = userGroup;
            Root = root;
        }

        internal LogicalTreeNodeRootDto Root { get; private set; }

        public UserGroupDto UserGroup
        {
            get { return userGroup; }
        }

        public LogicalTreeNodeRootDto LogicalTreeNodeRoot
        {
            get { return Root; }
        }

        public override string ToString()
        {
            return string.Format("User Group: '{0}' - Model: '{1}'", userGroup.DisplayName, typeof(LogicalTreeAuthorizationModel).Name);
        }
    }
}

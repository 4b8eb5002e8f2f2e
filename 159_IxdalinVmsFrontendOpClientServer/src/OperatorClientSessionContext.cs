namespace Ixdalin.Vms.Frontend.OpClient.ServerManagement
{
    using System;
    using System.Collections;
    using Ixdalin.Cctv.DeviceApi;
    using Ixdalin.Vms.Frontend.OpClient.Communication;
    using Ixdalin.Vms.Core;

    /// <summary>
    /// The logged-on user's session as the operator client knows it (wired as "SessionContext"): the login name and
    /// the user's group at the main server, whose permissions the client applies; null before the
    /// log-on. The same group is the permission group of the logged-on user ("PermissionGroupProvider").
    /// </summary>
    public class OperatorClientSessionContext : ISessionContextAccessor, IPermissionGroupProvider
    {
        private readonly ICentralServerManager centralServerManager;

        public OperatorClientSessionContext(ICentralServerManager centralServerManager)
        {
            this.centralServerManager = centralServerManager;
        }

        public Hashtable GetSessionContext()
        {
            var profile = centralServerManager.MainServer?.OperatorClientUserProfile;
            return profile == null ? null : new Hashtable { ["LoginName"] = profile.UserName, ["PermissionGroupId"] = profile.UserGroupId };
        }

        public Guid GetPermissionGroupIdForLoggedOnUser()
        {
            var profile = centralServerManager.MainServer?.OperatorClientUserProfile;
            return profile == null ? Guid.Empty : (Guid)profile.UserGroupId;
        }
    }
}

namespace Ixdalin.Vms.Client.OpClient.Application.ClientSupport
{
    using System;
    using Ixdalin.Vms.Frontend.OpClient.Communication;
    /// <summary>Whether a user may log on while the main server is offline.</summary>
    public interface ILogonPermissionsValidator
    {
        bool HasOfflineLogonPermissions(IUserProvider userProvider, string logonName, ICentralServerManager centralServerManager, Guid permissionGroupId);
    }
}

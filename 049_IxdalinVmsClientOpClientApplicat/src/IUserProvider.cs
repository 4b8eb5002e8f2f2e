namespace Ixdalin.Vms.Client.OpClient.Application.ClientSupport
{
    using Ixdalin.Vms.Frontend.OpClient.Communication;
    using ObjectRepository.Packages.UserManagement;
    /// <summary>Finds a user of the main server's configuration by name.</summary>
    public interface IUserProvider
    {
        UserDataObject GetUserDataObjectForUser(ICentralServerManager centralServerManager, string userName);
    }
}

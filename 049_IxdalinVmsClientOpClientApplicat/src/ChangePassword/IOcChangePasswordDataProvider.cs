namespace Ixdalin.Vms.Client.OpClient.Application.ClientSupport.ChangePassword
{
    using Ixdalin.HostApplication.ApiHost;
    /// <summary>Asks a user for a new password.</summary>
    public interface IOcChangePasswordDataProvider
    {
        AuthenticationData AuthenticationData { get; }

        bool ChangePassword(string userName);
    }
}

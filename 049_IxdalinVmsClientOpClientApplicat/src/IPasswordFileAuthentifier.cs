namespace Ixdalin.Vms.Client.OpClient.Application.ClientSupport
{
    using Ixdalin.Vms.Core;
    using Ixdalin.Vms.Frontend.OpClient.Communication;
    /// <summary>Checks a user's password against the password file the client keeps.</summary>
    public interface IPasswordFileAuthentifier
    {
        AuthenticationResult AuthenticateToPasswordFile(IUserProvider userProvider, ICentralServerManager centralServerManager, PasswordUserCredentials credentials);
    }
}

/*
 * Sets the contract for logging the operator client's user on at the main server. One Authenticate
 * overload gathers the credentials, and any password change, through the given providers and
 * returns whether it succeeded. The other checks credentials already collected, using the fourEyes
 * flag, and SuccessfullAuthentication judges its result.
 */
namespace Ixdalin.Vms.Client.OpClient.Application.ClientSupport.Login
{
    using Ixdalin.HostApplication.ApiHost;
    using Ixdalin.Vms.Client.OpClient.Application.ClientSupport.ChangePassword;
    using Ixdalin.Vms.Core;
    /// <summary>Logs the operator client's user(s) on at the main server.</summary>
    public interface IOcAuthentifier
    {
        AuthenticationData AuthenticationData { get; }

        string MainServerName { get; }

        bool Authenticate(IOcAuthenticationDataProvider authDataProvider, IOcChangePasswordDataProvider changePasswordDataProvider);

        AuthenticationResult Authenticate(AuthenticationData collectedAuthData, bool fourEyes);

        bool SuccessfullAuthentication(AuthenticationResult authResult);
    }
}

using Ixdalin.Vms.Shared.WebServices.Contracts.AuthenticationService;
using AuthenticationResult = Ixdalin.Vms.Core.AuthenticationResult;

namespace Ixdalin.Vms.Frontend.OpClient.Wcf
{
    /// <summary>
    /// The client of the server's authentication service: checks a user's credentials at the server.
    /// </summary>
    public interface IAuthenticationServiceClient
    {
        AuthenticationResult ValidateCredentials(string userName, string password, AuthenticationMode authenticationMode);
    }
}

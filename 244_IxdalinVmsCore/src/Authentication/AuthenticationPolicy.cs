namespace Ixdalin.Vms.Core
{
    /// <summary>
    /// The central server's login policy: no rule beyond the user authentication's own checks (password, lockout,
    /// expiry, logon permission) is configured, so the result of the authentication is reported as it is.
    /// </summary>
    public class AuthenticationPolicy : IAuthenticationPolicy
    {
        public AuthenticationResult Validate(string clientAddress, AuthenticationMode authenticationMode, UserCredentials userCredentials,
            AuthApplicationType authApplicationType, AuthenticationResult authenticationResult)
        {
            return authenticationResult;
        }
    }
}

namespace Ixdalin.Vms.Core
{
    /// <summary>
    /// The login policy the central server applies to the result of an authentication before the caller sees it
    /// (021 gets it from the wiring as "AuthenticationPolicy"). It is given the caller's address, the mode, the
    /// credentials and the application type, and returns the result to report.
    /// </summary>
    public interface IAuthenticationPolicy
    {
        AuthenticationResult Validate(string clientAddress, AuthenticationMode authenticationMode, UserCredentials userCredentials,
            AuthApplicationType authApplicationType, AuthenticationResult authenticationResult);
    }
}

namespace Ixdalin.HostApplication.Api.Support
{
    /// <summary>
    /// Logs the user on with the data its provider collects; the change-password provider serves a password change
    /// the log-on asks for.
    /// </summary>
    public interface IAuthentifier
    {
        bool Authenticate(IAuthenticationDataProvider authDataProvider, IChangePasswordDataProvider changePasswordDataProvider);
    }
}

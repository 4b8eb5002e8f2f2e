namespace Ixdalin.Vms.Core
{
    /// <summary>
    /// Hands the credentials of the logged-on user to the clients that open authenticated
    /// sessions; a client marks them invalid when the server rejects them.
    /// </summary>
    public interface ICredentialProvider
    {
        UserCredentials Credentials { get; }

        bool HasInvalidUserCredentials { get; set; }

        AuthApplicationType ApplicationType { get; }
    }
}

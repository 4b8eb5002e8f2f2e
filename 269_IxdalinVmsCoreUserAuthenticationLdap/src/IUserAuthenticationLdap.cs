namespace Ixdalin.Vms.Core
{
    /// <summary>
    /// Authentication of users against the directory server configured in the repository's LDAP settings.
    /// Each call returns the LDAP result code: 0 on success.
    /// </summary>
    public interface IUserAuthenticationLdap
    {
        int AuthenticateUserLdap(string userName, string password);

        /// <param name="domain">The user's Windows domain, or null for a user who logged on with a password.</param>
        int CheckUserMembership(string userName, string ldapUserGroup, string domain);
    }
}

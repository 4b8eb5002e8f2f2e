using System.DirectoryServices.Protocols;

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

        // The LDAP settings dialog's tests (130): each runs on the settings given, not on the stored ones.
        LdapError AuthenticateUserTest(string server, int port, bool secure, AuthType authType, bool anonymous, string proxyUser, string proxyPassword,
            string userBase, string userFilter, string userName, string password);

        LdapError AuthenticateProxyUserTest(string server, int port, bool secure, AuthType authType, bool anonymous, string proxyUser, string proxyPassword);

        LdapError CheckUserMembershipTest(string server, int port, bool secure, AuthType authType, bool anonymous, string proxyUser, string proxyPassword,
            string userBase, string groupBase, string userFilter, string groupFilter, string userName, string group);

        string GetLdapErrorString(LdapError ldapError);

        void RetrieveSettings(ref string server, ref uint port, ref bool secure, ref AuthType authType, ref string userBase, ref string userFilter,
            ref string groupBase, ref string groupFilter, ref bool anonymous, ref string proxyUser, ref string proxyPassword, ref string groupSearchFilter);

        void SubmitSettings(string server, uint port, bool secure, AuthType authType, string userBase, string userFilter,
            string groupBase, string groupFilter, bool anonymous, string proxyUser, string proxyPassword, string groupSearchFilter);
    }
}

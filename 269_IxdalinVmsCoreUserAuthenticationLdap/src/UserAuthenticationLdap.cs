using System;
using System.DirectoryServices.Protocols;
using System.Linq;
using System.Net;
using ObjectRepository;
using ObjectRepository.Packages.Ldap;

namespace Ixdalin.Vms.Core.UserAuthenticationLdap
{
    /// <summary>
    /// Authenticates users against the directory server of the repository's LdapSettingsDataObject: the user's
    /// entry is found with the user filter (as the proxy user, or anonymously), then bound with the user's password;
    /// membership is a search with the group filter for the user's entry.
    /// </summary>
    public class UserAuthenticationLdap : IUserAuthenticationLdap
    {
        private readonly IObjectBroker broker;

        public UserAuthenticationLdap(IObjectBroker broker)
        {
            this.broker = broker ?? throw new ArgumentNullException(nameof(broker));
        }

        public int AuthenticateUserLdap(string userName, string password)
        {
            return Run(settings =>
            {
                string userDn = FindUserDn(settings, userName);
                if (userDn == null || string.IsNullOrEmpty(password))
                {
                    return (int)ResultCode.NoSuchObject;
                }
                using (var connection = Connect(settings, new NetworkCredential(userDn, password)))
                {
                    connection.Bind();
                }
                return (int)ResultCode.Success;
            });
        }

        public int CheckUserMembership(string userName, string ldapUserGroup, string domain)
        {
            return Run(settings =>
            {
                string userDn = FindUserDn(settings, userName);
                if (userDn == null)
                {
                    return (int)ResultCode.NoSuchObject;
                }
                string filter = Fill(settings.LdapGroupFilter, userName, userDn);
                bool member = Search(settings, settings.LdapGroupBase, filter)
                    .Any(entry => string.Equals(entry.DistinguishedName, ldapUserGroup, StringComparison.OrdinalIgnoreCase));
                return member ? (int)ResultCode.Success : (int)ResultCode.NoSuchObject;
            });
        }

        private int Run(Func<LdapSettingsDataObject, int> action)
        {
            LdapSettingsDataObject settings = broker.GetAllObjects<LdapSettingsDataObject>().FirstOrDefault();
            if (settings == null || string.IsNullOrEmpty(settings.LdapServer))
            {
                return (int)ResultCode.Unavailable;
            }
            try
            {
                return action(settings);
            }
            catch (LdapException e)
            {
                return e.ErrorCode;
            }
            catch (DirectoryOperationException e)
            {
                return (int)e.Response.ResultCode;
            }
        }

        private static string FindUserDn(LdapSettingsDataObject settings, string userName)
        {
            return Search(settings, settings.LdapUserBase, Fill(settings.LdapUserFilter, userName, null)).FirstOrDefault()?.DistinguishedName;
        }

        private static SearchResultEntry[] Search(LdapSettingsDataObject settings, string searchBase, string filter)
        {
            NetworkCredential proxy = settings.LdapAnonymousUser ? null : new NetworkCredential(settings.LdapProxyUser, settings.LdapProxyPassword);
            using (var connection = Connect(settings, proxy))
            {
                var response = (SearchResponse)connection.SendRequest(new SearchRequest(searchBase, filter, SearchScope.Subtree, "distinguishedName"));
                return response.Entries.Cast<SearchResultEntry>().ToArray();
            }
        }

        private static LdapConnection Connect(LdapSettingsDataObject settings, NetworkCredential credential)
        {
            var connection = new LdapConnection(new LdapDirectoryIdentifier(settings.LdapServer, (int)settings.LdapServerPort));
            connection.AuthType = credential == null ? AuthType.Anonymous : settings.LdapAuthenticationMechanism;
            connection.Credential = credential;
            connection.SessionOptions.SecureSocketLayer = settings.LdapSecureConnection != 0;
            return connection;
        }

        private static string Fill(string filter, string userName, string userDn)
        {
            return (filter ?? string.Empty).Replace("%username%", userName).Replace("%usernameDN%", userDn ?? string.Empty);
        }
    }
}

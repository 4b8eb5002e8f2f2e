/*
 * Checks user names, passwords and group membership against an LDAP directory through
 * System.DirectoryServices.Protocols. The repository-backed methods read the first
 * LdapSettingsDataObject through Run, while the Test methods build settings from their arguments
 * through Given. Both paths run their work inside Try, which turns LDAP exceptions into result
 * codes. Every check first finds the user's DN with FindUserDn, searching as the proxy user or
 * anonymously, then either binds as that DN or searches the group base. Each search or bind opens
 * its own connection and disposes it right away.
 */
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
                // An unknown user and an empty password both give NoSuchObject before any bind, so
                // an empty password is never sent to the server as a bind.
                if (userDn == null || string.IsNullOrEmpty(password))
                {
                    return (int)ResultCode.NoSuchObject;
                }
                using (var connection = Connect(settings, new NetworkCredential(userDn, password)))
                {
                    // A wrong password makes Bind throw, and Try turns that into its error code;
                    // reaching the return therefore means the credentials were accepted.
                    connection.Bind();
                }
                return (int)ResultCode.Success;
            });
        }

        public int CheckUserMembership(string userName, string ldapUserGroup, string domain)
        {
            // Returns Unavailable when no server is configured, else the result of Member.
            return Run(settings => Member(settings, userName, ldapUserGroup));
        }

        private static int Member(LdapSettingsDataObject settings, string userName, string ldapUserGroup)
        {
            string userDn = FindUserDn(settings, userName);
            if (userDn == null)
            {
                return (int)ResultCode.NoSuchObject;
            }
            // Both placeholders are filled; for example, the filter (member=%usernameDN%) becomes
            // (member=cn=user1,dc=example,dc=com) for that DN.
            string filter = Fill(settings.LdapGroupFilter, userName, userDn);
            // Membership holds only if a returned entry has exactly the group's DN, ignoring case,
            // so the group must be given as a full DN, not a short name.
            bool member = Search(settings, settings.LdapGroupBase, filter)
                .Any(entry => string.Equals(entry.DistinguishedName, ldapUserGroup, StringComparison.OrdinalIgnoreCase));
            return member ? (int)ResultCode.Success : (int)ResultCode.NoSuchObject;
        }

        public LdapError AuthenticateUserTest(string server, int port, bool secure, AuthType authType, bool anonymous, string proxyUser, string proxyPassword,
            string userBase, string userFilter, string userName, string password)
        {
            // Only the arguments are used, never the stored settings, so a configuration can be
            // tried before it is submitted.
            LdapSettingsDataObject settings = Given(server, port, secure, authType, anonymous, proxyUser, proxyPassword);
            settings.LdapUserBase = userBase;
            settings.LdapUserFilter = userFilter;
            // Follows the same steps as AuthenticateUserLdap, without the check for a missing
            // server, and casts the int result to LdapError.
            return (LdapError)Try(settings, s =>
            {
                string userDn = FindUserDn(s, userName);
                if (userDn == null || string.IsNullOrEmpty(password))
                {
                    return (int)ResultCode.NoSuchObject;
                }
                using (var connection = Connect(s, new NetworkCredential(userDn, password)))
                {
                    connection.Bind();
                }
                return (int)ResultCode.Success;
            });
        }

        public LdapError AuthenticateProxyUserTest(string server, int port, bool secure, AuthType authType, bool anonymous, string proxyUser, string proxyPassword)
        {
            return (LdapError)Try(Given(server, port, secure, authType, anonymous, proxyUser, proxyPassword), s =>
            {
                // Binds as the proxy user, or anonymously when anonymous is set; that is the
                // identity every user search runs with.
                using (var connection = Connect(s, s.LdapAnonymousUser ? null : new NetworkCredential(s.LdapProxyUser, s.LdapProxyPassword)))
                {
                    connection.Bind();
                }
                return (int)ResultCode.Success;
            });
        }

        public LdapError CheckUserMembershipTest(string server, int port, bool secure, AuthType authType, bool anonymous, string proxyUser, string proxyPassword,
            string userBase, string groupBase, string userFilter, string groupFilter, string userName, string group)
        {
            LdapSettingsDataObject settings = Given(server, port, secure, authType, anonymous, proxyUser, proxyPassword);
            settings.LdapUserBase = userBase;
            settings.LdapUserFilter = userFilter;
            settings.LdapGroupBase = groupBase;
            settings.LdapGroupFilter = groupFilter;
            // The group base and filter are set as well, because Member searches both users and
            // groups.
            return (LdapError)Try(settings, s => Member(s, userName, group));
        }

        public string GetLdapErrorString(LdapError ldapError)
        {
            // A defined ResultCode yields its enum name, so 0 gives Success. Any other number, as
            // LdapException codes may be, gives LDAP error followed by the number.
            return Enum.IsDefined(typeof(ResultCode), (int)ldapError) ? ((ResultCode)(int)ldapError).ToString() : "LDAP error " + (int)ldapError;
        }

        public void RetrieveSettings(ref string server, ref uint port, ref bool secure, ref AuthType authType, ref string userBase, ref string userFilter,
            ref string groupBase, ref string groupFilter, ref bool anonymous, ref string proxyUser, ref string proxyPassword, ref string groupSearchFilter)
        {
            LdapSettingsDataObject settings = broker.GetAllObjects<LdapSettingsDataObject>().FirstOrDefault();
            // Without stored settings, every ref argument keeps the value the caller passed in.
            if (settings == null)
            {
                return;
            }
            server = settings.LdapServer;
            port = settings.LdapServerPort;
            // Any non-zero stored value counts as secure.
            secure = settings.LdapSecureConnection != 0;
            authType = settings.LdapAuthenticationMechanism;
            userBase = settings.LdapUserBase;
            userFilter = settings.LdapUserFilter;
            groupBase = settings.LdapGroupBase;
            groupFilter = settings.LdapGroupFilter;
            anonymous = settings.LdapAnonymousUser;
            proxyUser = settings.LdapProxyUser;
            proxyPassword = settings.LdapProxyPassword;
            groupSearchFilter = settings.LdapGroupSearchFilter;
        }

        /// <summary>Writes the settings into the configuration (its first LdapSettingsDataObject, added when there is none).</summary>
        public void SubmitSettings(string server, uint port, bool secure, AuthType authType, string userBase, string userFilter,
            string groupBase, string groupFilter, bool anonymous, string proxyUser, string proxyPassword, string groupSearchFilter)
        {
            LdapSettingsDataObject settings = broker.GetAllObjects<LdapSettingsDataObject>().FirstOrDefault();
            if (settings == null)
            {
                settings = new LdapSettingsDataObject();
                // A new object is given its defaults and added to the broker; every field below is
                // then overwritten from the arguments.
                settings.SetDefault();
                broker.Add(settings);
            }
            settings.LdapServer = server;
            settings.LdapServerPort = port;
            settings.LdapSecureConnection = secure ? 1 : 0;
            settings.LdapAuthenticationMechanism = authType;
            settings.LdapUserBase = userBase;
            settings.LdapUserFilter = userFilter;
            settings.LdapGroupBase = groupBase;
            settings.LdapGroupFilter = groupFilter;
            settings.LdapAnonymousUser = anonymous;
            settings.LdapProxyUser = proxyUser;
            settings.LdapProxyPassword = proxyPassword;
            settings.LdapGroupSearchFilter = groupSearchFilter;
        }

        private static LdapSettingsDataObject Given(string server, int port, bool secure, AuthType authType, bool anonymous, string proxyUser, string proxyPassword)
        {
            // Only connection fields are set here; the caller sets the user and group bases and
            // filters it needs.
            return new LdapSettingsDataObject
            {
                LdapServer = server,
                LdapServerPort = (uint)port,
                LdapSecureConnection = secure ? 1 : 0,
                LdapAuthenticationMechanism = authType,
                LdapAnonymousUser = anonymous,
                LdapProxyUser = proxyUser,
                LdapProxyPassword = proxyPassword
            };
        }

        private int Run(Func<LdapSettingsDataObject, int> action)
        {
            LdapSettingsDataObject settings = broker.GetAllObjects<LdapSettingsDataObject>().FirstOrDefault();
            // With no stored settings, or no server name, the result is Unavailable and no
            // connection is attempted.
            if (settings == null || string.IsNullOrEmpty(settings.LdapServer))
            {
                return (int)ResultCode.Unavailable;
            }
            return Try(settings, action);
        }

        private static int Try(LdapSettingsDataObject settings, Func<LdapSettingsDataObject, int> action)
        {
            try
            {
                return action(settings);
            }
            catch (LdapException e)
            {
                // Connection and bind failures surface as LdapException, whose raw error code is
                // returned. A search the server rejects with a result code comes as
                // DirectoryOperationException. Other exceptions are not caught and reach the
                // caller.
                return e.ErrorCode;
            }
            catch (DirectoryOperationException e)
            {
                return (int)e.Response.ResultCode;
            }
        }

        private static string FindUserDn(LdapSettingsDataObject settings, string userName)
        {
            // Takes the first entry found, and no entry gives null, which callers turn into
            // NoSuchObject. The DN placeholder is filled with an empty string because no DN is
            // known yet.
            return Search(settings, settings.LdapUserBase, Fill(settings.LdapUserFilter, userName, null)).FirstOrDefault()?.DistinguishedName;
        }

        private static SearchResultEntry[] Search(LdapSettingsDataObject settings, string searchBase, string filter)
        {
            // Searches run as the proxy user unless anonymous access is set, never as the user
            // being checked.
            NetworkCredential proxy = settings.LdapAnonymousUser ? null : new NetworkCredential(settings.LdapProxyUser, settings.LdapProxyPassword);
            using (var connection = Connect(settings, proxy))
            {
                // Subtree scope covers everything below the base, and only distinguishedName is
                // requested since only DNs are used.
                var response = (SearchResponse)connection.SendRequest(new SearchRequest(searchBase, filter, SearchScope.Subtree, "distinguishedName"));
                // The entries are copied into an array so they stay usable after the connection is
                // disposed.
                return response.Entries.Cast<SearchResultEntry>().ToArray();
            }
        }

        private static LdapConnection Connect(LdapSettingsDataObject settings, NetworkCredential credential)
        {
            var connection = new LdapConnection(new LdapDirectoryIdentifier(settings.LdapServer, (int)settings.LdapServerPort));
            // A null credential forces anonymous authentication, whatever mechanism is configured.
            connection.AuthType = credential == null ? AuthType.Anonymous : settings.LdapAuthenticationMechanism;
            connection.Credential = credential;
            connection.SessionOptions.SecureSocketLayer = settings.LdapSecureConnection != 0;
            // The connection comes back unbound: callers either bind or send a request on it, and
            // they must dispose it.
            return connection;
        }

        private static string Fill(string filter, string userName, string userDn)
        {
            // A null filter or a null DN becomes empty. Replacing %username% first leaves
            // %usernameDN% intact, because in that token username is followed by DN, not by the
            // percent sign.
            return (filter ?? string.Empty).Replace("%username%", userName).Replace("%usernameDN%", userDn ?? string.Empty);
        }
    }
}

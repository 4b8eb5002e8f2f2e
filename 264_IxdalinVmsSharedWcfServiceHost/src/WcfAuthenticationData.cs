using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.ServiceModel;

namespace Ixdalin.Vms.Shared.WcfServiceHost
{
    /// <summary>
    /// What a user name/password validator found out about the caller: the session created for it and the
    /// user's groups and kind. <see cref="Current"/> gives the data of the caller of the running operation:
    /// the data last validated for the user name of its security context (null without one).
    /// </summary>
    public class WcfAuthenticationData
    {
        private static readonly Dictionary<string, WcfAuthenticationData> Validated = new Dictionary<string, WcfAuthenticationData>();

        public WcfAuthenticationData(string sessionId, string userName, Guid userGroupId, Guid permissionGroupId, Guid userProfileId, bool isLdapUser = false, bool isAdminUser = false, bool isProxyUser = false, bool isScriptingUser = false)
        {
            SessionId = sessionId;
            UserName = userName;
            UserGroupId = userGroupId;
            PermissionGroupId = permissionGroupId;
            UserProfileId = userProfileId;
            IsLdapUser = isLdapUser;
            IsAdminUser = isAdminUser;
            IsProxyUser = isProxyUser;
            IsScriptingUser = isScriptingUser;
        }

        public string SessionId { get; }

        public string UserName { get; }

        public Guid UserGroupId { get; }

        public Guid PermissionGroupId { get; }

        public Guid UserProfileId { get; }

        public bool IsLdapUser { get; }

        public bool IsAdminUser { get; }

        /// <summary>The caller logs on for another user (a proxy); the operator client's SDK host sets false.</summary>
        public bool IsProxyUser { get; }

        /// <summary>The caller is a scripting user; the operator client's SDK host sets false.</summary>
        public bool IsScriptingUser { get; }

        public static WcfAuthenticationData Current
        {
            get
            {
                // The caller's primary identity, read where WCF derives it from: the message's security context's
                // authorization context ("Identities"); Mono leaves ServiceSecurityContext.Current and PrimaryIdentity
                // unset, and its OperationContext.ServiceSecurityContext does not return on a channel without security.
                object identities = null;
                OperationContext.Current?.IncomingMessageProperties?.Security?.ServiceSecurityContext?.AuthorizationContext?.Properties.TryGetValue("Identities", out identities);
                string name = (identities as IList<IIdentity>)?.FirstOrDefault()?.Name;
                if (string.IsNullOrEmpty(name))
                {
                    return null;
                }

                lock (Validated)
                {
                    Validated.TryGetValue(name, out WcfAuthenticationData data);
                    return data;
                }
            }
        }

        /// <summary>
        /// Keeps the data a validator found for a (formatted) user name, for the operations of that caller.
        /// </summary>
        internal static void Register(string validatedUserName, WcfAuthenticationData data)
        {
            lock (Validated)
            {
                Validated[validatedUserName] = data;
            }
        }
    }
}

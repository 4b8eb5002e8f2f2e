/*
 * Authenticates against the local user authentication service and creates a session for the
 * caller. A fresh session id is placed on the thread while the service authenticates. On success
 * the session context is read for the user's flags and profile, and the session is deposited with
 * the escrow agent for a fixed period. The thread context is removed on every exit.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Principal;
using Ixdalin.Utilities;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Server;
using Ixdalin.Vms.Shared.Communication.WcfClient;
using Ixdalin.Vms.Shared.WcfServiceHost;
using Ixdalin.Vms.Shared.WebServices.Contracts.AuthenticationService;
using Ixdalin.Vms.Shared.WebServices.Contracts.Shared;
using log4net;
using AuthenticationResult = Ixdalin.Vms.Shared.WebServices.Contracts.AuthenticationService.AuthenticationResult;
using AuthenticationMode = Ixdalin.Vms.Shared.WebServices.Contracts.AuthenticationService.AuthenticationMode;
using AuthApplicationType = Ixdalin.Vms.Shared.WebServices.Contracts.AuthenticationService.AuthApplicationType;

namespace Ixdalin.Vms.Backend.Shared.WebServiceFramework
{
    [ComVisible(false)]
    public class UserPasswordValidatorIncludingSession : UserPasswordValidator
    {
        #region Fields

        /// <summary>
        /// How long a deposited session stays in escrow; the constructor fixes it at 60 seconds.
        /// </summary>
        private readonly TimeSpan sessionEscrowPeriod;

        #endregion Fields

        #region Constructors

        public UserPasswordValidatorIncludingSession()
        {
            sessionEscrowPeriod = TimeSpan.FromSeconds(60);
        }

        #endregion Constructors

        #region Methods

        protected override AuthenticationResult Authenticate(
            AuthenticationMode authenticationMode,
            UserCredentials userCredentials,
            AuthApplicationType authApplicationType,
            out string sessionId,
            out Guid firstUserGroupId,
            out Guid permissionGroupId,
            out Guid userProfileId,
            out bool isLdapUser,
            out bool isAdminUser)
        {
            // The cast throws InvalidCastException before the try block if the resolved service
            // does not derive from UserAuthenticationServiceBase.
            var userAuthenticationService = (UserAuthenticationServiceBase)UserAuthenticationService;
            try
            {
                firstUserGroupId = Guid.Empty;
                userProfileId = Guid.Empty;
                isLdapUser = false;
                isAdminUser = false;
                // The id is the prefix followed by a new GUID in its default hyphenated form, so
                // each logon gets a distinct session id.
                sessionId = GetWcfSessionStringPrefix() + Guid.NewGuid();
                // Authenticate and GetSessionContext below both run while this id is the thread's
                // security context.
                userAuthenticationService.LocalThreadSecurity.SetCurrentThreadSecurityContext(sessionId);
                var firstPermissionGroupId = Guid.Empty;
                var authResult = UserAuthenticationService.Authenticate(
                    authenticationMode.ConvertToRemoting(),
                    userCredentials,
                    authApplicationType.ConvertToRemoting(),
                    ref firstUserGroupId,
                    ref firstPermissionGroupId);
                // If no permission group comes back, the user group id is used: an empty
                // permission group with user group G gives G.
                permissionGroupId = firstPermissionGroupId != Guid.Empty
                                        ? firstPermissionGroupId
                                        : firstUserGroupId;

                if (authResult == Core.AuthenticationResult.Success)
                {
                    var sessionContext = UserAuthenticationService.GetSessionContext();
                    // Only the presence of the LdapGroup key counts, not its value.
                    isLdapUser = sessionContext.Contains("LdapGroup");
                    var id = sessionContext["UserProfileIdAsGuid"];
                    // A missing entry gives Guid.Empty; the cast requires the stored value to be a
                    // Guid.
                    userProfileId = (Guid)(id ?? Guid.Empty);

                    string isAdminGroupRaw = sessionContext["IsAdminGroup"] as string;
                    // An empty or missing value keeps the false set above; "True" parses to true,
                    // and an unparsable value such as "yes" ends as false.
                    if (!string.IsNullOrEmpty(isAdminGroupRaw) && !bool.TryParse(isAdminGroupRaw, out isAdminUser))
                    {
                        isAdminUser = false;
                    }

                    var sessionEscrowAgent = SessionEscrowAgent.GetInstance();
                    // Without an agent no deposit is made, but the session id is still returned.
                    if (sessionEscrowAgent != null)
                    {
                        var description = string.Empty;
                        if (userCredentials != null)
                        {
                            // Example description: "Password logon from <type>-Client;
                            // PasswordUserCredentials.LoginName: <name>".
                            description = $"{authenticationMode} logon from {authApplicationType}-Client; {userCredentials.GetType().Name}.LoginName: {userCredentials.UserName}";
                        }
                        // The agent gets RemoveSession as the callback for when the escrow period
                        // runs out.
                        var escrowData = new EscrowData
                        {
                            SessionId = sessionId,
                            SessionDescription = description,
                            EscrowPeriod = sessionEscrowPeriod,
                            OnEscrowPeriodExpired = userAuthenticationService.RemoveSession
                        };

                        sessionEscrowAgent.DepositSessionInEscrow(sessionId, escrowData);
                    }
                }

                return authResult.ConvertToWcf();
            }
            finally
            {
                // Runs even when Authenticate throws, so the thread never keeps this session
                // context.
                userAuthenticationService.LocalThreadSecurity.RemoveCurrentThreadSecurityContext();
            }
        }

        /// <summary>
        /// Subclasses can override this to use another session id prefix.
        /// </summary>
        protected virtual string GetWcfSessionStringPrefix()
        {
            return UserAuthenticationConstants.WcfSessionStringPrefix;
        }

        #endregion Methods
    }
}

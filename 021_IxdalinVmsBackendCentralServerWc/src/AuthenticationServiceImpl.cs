/*
 * Implements the authentication web service that a WCF session uses to validate credentials and to
 * read back the identity it was opened with. Each session gets its own instance. Its constructor
 * reads the current WCF authentication data, loads the user group through the host's static object
 * broker, and caches the group, session info and remote site list for the getters.
 * ValidateCredentials maps contract credentials to core credentials and asks the host's user
 * authentication service to check them. It passes that result through the authentication policy
 * and maps the outcome back to contract enums, turning any exception into AuthenticationFailed.
 */
using Ixdalin.IoCServiceProvider;
using Ixdalin.Utilities;
using Ixdalin.Vms.Backend.Shared.WebServiceFramework;
using Ixdalin.Vms.Shared.WcfServiceHost;
using Ixdalin.Vms.Shared.WebServices.Contracts;
using Ixdalin.Vms.Shared.WebServices.Contracts.AuthenticationService;
using Ixdalin.Vms.Shared.WebServices.Contracts.Shared;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.UserManagement;
using System;
using System.Collections.Generic;
using System.Net;
using System.ServiceModel;
using Contracts = Ixdalin.Vms.Shared.WebServices.Contracts;
using VersionInformation = Ixdalin.Vms.Shared.WebServices.Contracts.VersionInformation;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.AuthenticationService
{
    /// <summary>
    /// PerSession with Single concurrency gives each client session one instance whose calls run
    /// one at a time, so the readonly fields filled in the constructor describe that session only.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, ConcurrencyMode = ConcurrencyMode.Single, AddressFilterMode = AddressFilterMode.Any)]
    public class AuthenticationServiceImpl : ServiceBaseImpl, IAuthenticationService, IVersion
    {
        private readonly AuthenticationGroup authenticationGroup;
        private readonly AuthenticatedSessionInfo authenticatedSessionInfo;
        private readonly SiteAccess[] remoteSites;
        private readonly Core.IAuthenticationPolicy authenticationPolicy;

        /// <summary>
        /// Parameterless constructor for the WCF host. It defers to the private constructor with a
        /// provider that reads WcfAuthenticationData.Current, so the data belongs to the call that
        /// opens the session.
        /// </summary>
        public AuthenticationServiceImpl() : this(() => WcfAuthenticationData.Current)
        { }

        /// <summary>
        /// The provider is invoked twice: once to pass the session id to the base constructor
        /// together with the host's channel registry and a true flag, and once in the body for the
        /// remaining fields.
        /// </summary>
        private AuthenticationServiceImpl(Func<WcfAuthenticationData> authenticationDataProvider) : 
            base(AuthenticationServiceHost.SessionChannelRegistry, authenticationDataProvider().SessionId, true)
        {
            // The policy is resolved from the IoC provider under the name AuthenticationPolicy and
            // later checks every credential validation made in this session.
            authenticationPolicy = ServiceProvider.GetObject<Core.IAuthenticationPolicy>("AuthenticationPolicy");

            var authenticationData = authenticationDataProvider();
            // The group of the already authenticated session user is looked up by id. It feeds
            // both the AuthenticationGroup returned by GetAuthenticatedSessionGroup and the remote
            // site list.
            CoreDataUserGroup authGroup = AuthenticationServiceHost.ObjectBroker.GetObjectById<CoreDataUserGroup>(authenticationData.UserGroupId);
            authenticationGroup = CreateAuthenticationGroup(authGroup);
            // Snapshot of the authenticated user taken at session start; later ValidateCredentials
            // calls do not change it.
            authenticatedSessionInfo = new AuthenticatedSessionInfo
            {
                SessionId = authenticationData.SessionId,
                FirstUserName = authenticationData.UserName,
                FirstUserGroupId = authenticationData.UserGroupId,
                PermissionGroupId = authenticationData.PermissionGroupId,
                UserProfileId = authenticationData.UserProfileId,
                IsAdminUser = authenticationData.IsAdminUser,
                IsLdapUser = authenticationData.IsLdapUser
            };
            remoteSites = CreateRemoteSites(authGroup);
        }

        public virtual Version GetVersion()
        {
            return VersionInformation.ServiceVersions.AuthenticationCurrentVersion;
        }

        /// <summary>
        /// Does not throw for authentication errors: any exception from AuthenticateInternal,
        /// including its argument checks on bad credentials, is logged at debug level and reported
        /// as AuthenticationFailed. Group is built from whatever user group the out variable holds
        /// afterwards, and is null when that is null.
        /// </summary>
        public ValidationResult ValidateCredentials(AuthenticationMode authenticationMode, Credentials credentials, AuthApplicationType authApplicationType)
        {
            AuthenticationResult authenticationResult;
            CoreDataUserGroup firstUserGroup = null;

            try
            {
                string loginUserNameToSet;
                authenticationResult = AuthenticateInternal(authenticationMode, credentials, authApplicationType, out firstUserGroup, out loginUserNameToSet);
            }
            catch (Exception ex)
            {
                if (Logger.IsDebugEnabled)
                {
                    Logger.Debug($"TryAuthentication failed: {credentials}", ex);
                }
                authenticationResult = AuthenticationResult.AuthenticationFailed;
            }

            return new ValidationResult
            {
                Result = authenticationResult,
                Group = CreateAuthenticationGroup(firstUserGroup)
            };
        }

        public AuthenticationGroup GetAuthenticatedSessionGroup()
        {
            return authenticationGroup;
        }

        public AuthenticatedSessionInfo GetAuthenticatedSessionInfo()
        {
            return authenticatedSessionInfo;
        }

        public SiteAccess[] GetEmsSites()
        {
            // Returns the sites cached at session start, with an empty array in place of a null
            // field.
            return remoteSites ?? new SiteAccess[0];
        }

        /// <summary>
        /// Virtual so a subclass can change how credentials are checked. It validates the arguments
        /// and converts the contract credentials into the matching core credentials. It then
        /// authenticates through the host's UserAuthenticationService and lets the policy confirm
        /// or replace the result. loginUserNameToSet is the plain user name, except for remote user
        /// group credentials, where it becomes the logon user name.
        /// </summary>
        protected virtual AuthenticationResult AuthenticateInternal(
            AuthenticationMode authenticationMode,
            Credentials credentials,
            AuthApplicationType authApplicationType,
            out CoreDataUserGroup firstUserGroup,
            out string loginUserNameToSet)
        {
            // Both out values are assigned up front, as C# requires before the method can return
            // normally.
            firstUserGroup = null;
            loginUserNameToSet = "";

            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("Authenticate {0} {1} {2}", authenticationMode, credentials, authApplicationType);
            }

            //verify credentials parameter
            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials), "User credentials cannot be null");
            }
            if (string.IsNullOrEmpty(credentials.Name))
            {
                throw new ArgumentNullException(nameof(credentials), "User name cannot be null or empty");
            }

            //verify authenticationMode parameter
            if (authenticationMode == AuthenticationMode.RemoteUserGroupCredentials && credentials as RemoteUserGroupCredentials == null)
            {
                throw new ArgumentException("Invalid authentication mode");
            }


            loginUserNameToSet = credentials.Name;

            Core.UserCredentials internalCredentials;
            // The type tests run in this order and the first match wins; a type that matches none
            // of them is rejected. Four-eyes credentials need a second user name, and remote user
            // group credentials need a logon user name.
            if (credentials is FourEyesUserCredentials fourEyesCredentials)
            {
                if (string.IsNullOrEmpty(fourEyesCredentials.Name2))
                {
                    throw new ArgumentNullException(nameof(credentials), "Name of the second user cannot be null or empty");
                }
                internalCredentials = new Core.FourEyesUserCredentials(fourEyesCredentials.Name, fourEyesCredentials.Password, fourEyesCredentials.Name2,
                    fourEyesCredentials.Password2);
            }
            else if (credentials is UserCredentials userCredentials)
            {
                internalCredentials = new Core.PasswordUserCredentials(userCredentials.Name, userCredentials.Password);
            }
            else if (credentials is RemoteUserGroupCredentials remoteUserGroupCredentials)
            {
                if (string.IsNullOrEmpty(remoteUserGroupCredentials.LogOnUserName))
                {
                    throw new ArgumentNullException(nameof(credentials), "Login user name cannot be null or empty");
                }
                loginUserNameToSet = remoteUserGroupCredentials.LogOnUserName;
                // NetworkCredential serves only to turn the plain password string into a
                // SecureString for the core credentials; only its SecurePassword is read.
                var securePassword = new NetworkCredential(string.Empty, remoteUserGroupCredentials.Password);
                internalCredentials = new Core.RemoteUserGroupCredentials(remoteUserGroupCredentials.Name, securePassword.SecurePassword,
                    remoteUserGroupCredentials.RemoteUserGroupPassword, remoteUserGroupCredentials.LogOnUserName);
            }
            else
            {
                throw new ArgumentNullException(nameof(credentials), "Unknown credentials type");
            }

            // The core service writes the user group it resolved into firstUserGroup, which
            // reaches the caller through the out parameter.
            var authenticationResult = AuthenticationServiceHost.UserAuthenticationService.TryAuthenticateInternal(
                Convert(authenticationMode),
                internalCredentials,
                Convert(authApplicationType),
                out firstUserGroup
            );

            // The policy gets the raw core result, so it still sees warnings and specific failure
            // reasons before Convert collapses them into contract values.
            return Convert(ValidateAuthenticationPolicy(authenticationResult, Convert(authenticationMode), internalCredentials, Convert(authApplicationType)));
        }

        private Core.AuthenticationResult ValidateAuthenticationPolicy(Core.AuthenticationResult authenticationResult, Core.AuthenticationMode authenticationMode, Core.UserCredentials userCredentials,
            Core.AuthApplicationType authApplicationType)
        {
            // The policy receives the caller's address from the current WCF operation context
            // along with the converted mode, credentials and application type. Its return value
            // replaces the original result.
            return authenticationPolicy.Validate(
                OperationContext.Current.GetClientAddressAsString(),
                authenticationMode,
                userCredentials,
                authApplicationType,
                authenticationResult
            );
        }

        /// <summary>
        /// Returns null for a null group, so ValidateCredentials can report an attempt without a
        /// group. IsAdminGroup depends on the runtime type of the data object, not on
        /// UserGroupType.
        /// </summary>
        private static AuthenticationGroup CreateAuthenticationGroup(CoreDataUserGroup authGroup)
        {
            if (authGroup == null)
            {
                return null;
            }

            return new AuthenticationGroup
            {
                Id = authGroup.Id,
                Name = authGroup.DisplayName,
                GroupType = Convert(authGroup.UserGroupType),
                IsAdminGroup = (authGroup is UserGroupAdminDataObject),
            };
        }

        /// <summary>
        /// Only a MapUserGroup yields sites. Each entry of its ServerAccessList with
        /// UserGroupAccessEnabled set becomes one SiteAccess holding the server's id and addresses
        /// and the remote group name and password. For example, three entries with one disabled
        /// give two sites, and any other group type gives an empty array. The group must not be
        /// null, since its type is read first.
        /// </summary>
        private static SiteAccess[] CreateRemoteSites(CoreDataUserGroup authGroup)
        {
            var accessList = new List<SiteAccess>();
            if (authGroup.UserGroupType == UserGroupType.MapUserGroup)
            {
                // A map group is expected to be a UserGroupBaseDataObject; any other runtime type
                // makes this cast throw.
                foreach (ServerAccessDataObject access in ((UserGroupBaseDataObject)authGroup).ServerAccessList)
                {
                    if (access.UserGroupAccessEnabled)
                    {
                        accessList.Add(new SiteAccess
                        {
                            SiteInfoId = access.Server.DataObjectId,
                            LocalNetworkAddress = access.Server.NetworkAddress,
                            RemoteNetworkAddress = access.Server.RemoteNetworkAddress,
                            RemoteUserGroupName = access.UserGroupName,
                            RemoteUserGroupPassword = access.UserGroupPassword
                        });
                    }
                }
            }

            return accessList.ToArray();
        }

        /// <summary>
        /// Maps contract application types one to one onto core ones. A value without a case is
        /// logged as an error and throws ArgumentOutOfRangeException, which ValidateCredentials
        /// turns into AuthenticationFailed.
        /// </summary>
        private static Core.AuthApplicationType Convert(Contracts.AuthenticationService.AuthApplicationType authApplicationType)
        {
            switch (authApplicationType)
            {
                case Contracts.AuthenticationService.AuthApplicationType.Operator:
                    return Core.AuthApplicationType.Operator;
                case Contracts.AuthenticationService.AuthApplicationType.OperatorGartevo:
                    return Core.AuthApplicationType.OperatorGartevo;
                case Contracts.AuthenticationService.AuthApplicationType.Configuration:
                    return Core.AuthApplicationType.Configuration;
                case Contracts.AuthenticationService.AuthApplicationType.Persistency:
                    return Core.AuthApplicationType.Persistency;
                case Contracts.AuthenticationService.AuthApplicationType.AlarmSource:
                    return Core.AuthApplicationType.AlarmSource;
                case Contracts.AuthenticationService.AuthApplicationType.VideoSource:
                    return Core.AuthApplicationType.VideoSource;
                case Contracts.AuthenticationService.AuthApplicationType.Dvr:
                    return Core.AuthApplicationType.Dvr;
                case Contracts.AuthenticationService.AuthApplicationType.Fso:
                    return Core.AuthApplicationType.Fso;
                case Contracts.AuthenticationService.AuthApplicationType.MapSource:
                    return Core.AuthApplicationType.MapSource;
                case Contracts.AuthenticationService.AuthApplicationType.Export:
                    return Core.AuthApplicationType.Export;
                default:
                    var unknownItemMsg = "Unknown authentication application type: " + authApplicationType;
                    Logger.Error(unknownItemMsg);
                    throw new ArgumentOutOfRangeException(unknownItemMsg);
            }
        }

        private static Core.AuthenticationMode Convert(Contracts.AuthenticationService.AuthenticationMode authenticationMode)
        {
            switch (authenticationMode)
            {
                case Contracts.AuthenticationService.AuthenticationMode.ExplicitPassword:
                    return Core.AuthenticationMode.ExplicitPassword;
                // PasswordInRepository is mapped to ExplicitPassword, so the core service treats
                // both modes the same way.
                case Contracts.AuthenticationService.AuthenticationMode.PasswordInRepository:
                    return Core.AuthenticationMode.ExplicitPassword;
                case Contracts.AuthenticationService.AuthenticationMode.RemoteUserGroupCredentials:
                    return Core.AuthenticationMode.RemoteUserGroupCredentials;
                default:
                    var unknownItemMsg = "Unknown authentication mode type: " + authenticationMode;
                    Logger.Error(unknownItemMsg);
                    throw new ArgumentOutOfRangeException(unknownItemMsg);
            }
        }

        /// <summary>
        /// Only admin and map user groups keep a specific type; every other group type is reported
        /// as NotSpecified rather than rejected.
        /// </summary>
        private static AuthenticationGroupType Convert(UserGroupType groupType)
        {
            switch (groupType)
            {
                case UserGroupType.AdminUserGroup:
                    return AuthenticationGroupType.AdminUserGroup;
                case UserGroupType.MapUserGroup:
                    return AuthenticationGroupType.MapUserGroup;
                default:
                    return AuthenticationGroupType.NotSpecified;
            }
        }

        /// <summary>
        /// Collapses core results into contract results. Every warning counts as Succeeded, so the
        /// client only learns that the login worked. InternalServerError is reported like any
        /// rejection, as AuthenticationFailed, and the remaining failures keep their specific
        /// reason.
        /// </summary>
        private static AuthenticationResult Convert(Core.AuthenticationResult authenticationResult)
        {
            switch (authenticationResult)
            {
                case Core.AuthenticationResult.Success:
                case Core.AuthenticationResult.FourEyeUserLoginWarning:
                case Core.AuthenticationResult.ExportWarning:
                case Core.AuthenticationResult.ExpirationDaysWarning:
                case Core.AuthenticationResult.PasswordAgeWarning:
                case Core.AuthenticationResult.PasswordDeactivationWarning:
                case Core.AuthenticationResult.PasswordChangeWarning:
                case Core.AuthenticationResult.InvalidationWarning:
                    return AuthenticationResult.Succeeded;
                case Core.AuthenticationResult.NewPasswordConfirmationMismatch:
                    return AuthenticationResult.NewPasswordConfirmationMismatch;
                case Core.AuthenticationResult.NewPasswordWasUsedBefore:
                    return AuthenticationResult.NewPasswordWasUsedBefore;
                case Core.AuthenticationResult.PasswordEmpty:
                    return AuthenticationResult.PasswordEmpty;
                case Core.AuthenticationResult.PasswordChangeCanceled:
                    return AuthenticationResult.PasswordChangeCanceled;
                case Core.AuthenticationResult.PasswordTooShort:
                    return AuthenticationResult.PasswordTooShort;
                case Core.AuthenticationResult.AuthenticationFailed:
                case Core.AuthenticationResult.InternalServerError:
                    return AuthenticationResult.AuthenticationFailed;
                case Core.AuthenticationResult.ExpirationDaysExpired:
                    return AuthenticationResult.ExpirationDaysExpired;
                case Core.AuthenticationResult.InvalidatedByAdmin:
                    return AuthenticationResult.InvalidatedByAdmin;
                case Core.AuthenticationResult.InvalidatedByIncorrectLoginAttempts:
                    return AuthenticationResult.InvalidatedByIncorrectLoginAttempts;
                default:
                    var unknownItemMsg = "Unknown authentication result: " + authenticationResult;
                    Logger.Error(unknownItemMsg);
                    throw new ArgumentOutOfRangeException(unknownItemMsg);
            }
        }

        /// <summary>
        /// One static logger shared by all session instances and by the static Convert helpers.
        /// </summary>
        protected static readonly log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(AuthenticationServiceImpl));
    }
}

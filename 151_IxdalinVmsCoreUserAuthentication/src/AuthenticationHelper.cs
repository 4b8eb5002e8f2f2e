/*
 * Authenticates users against the object repository and, as a fallback, against LDAP, and reports
 * the outcome as an AuthenticationResult. PerformAuthenticateWithCombinedCredentials splits
 * four-eyes credentials into two password credentials and passes them to PerformAuthenticate.
 * PerformAuthenticate authenticates the first user through PerformSingleAuthenticate, which tries
 * local authentication first and tries LDAP only when no local group was found. It then rechecks
 * the password rules for local users and decides the four-eyes outcome, authenticating the second
 * user and looking up their FourEyesPair in either order. Local checks read profiles through
 * IUserProfileCache and update its wrong-password counter and deactivation state through
 * CheckLockoutThreshold. Further helpers recheck whether an existing authentication is still
 * valid, check a group's logon permission per application type, and build log messages.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using Ixdalin.Infrastructure.ArgumentGuard;
using Ixdalin.Vms.Shared.Cryptography;
using log4net;
using ObjectRepository;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.UserManagement;

namespace Ixdalin.Vms.Core.UserAuthenticationCommon
{
    public static class AuthenticationHelper
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(AuthenticationHelper));

        /// <summary>The user management package's hash engine (PBKDF2 with SHA-256), as its users' hash strings are made.</summary>
        internal static readonly IHashEngine HashEngine = HashEngineFactory.Create(new HashParametersInput("PBKDF2", HashAlgorithmName.SHA256));

        /// <summary>
        /// Returns true with the first LDAP-mapped user group, in ascending LdapUserGroupIndex
        /// order, whose LDAP group contains the user. Password credentials are verified with
        /// AuthenticateUserLdap first. Windows credentials skip the password check and supply their
        /// domain to the membership check. Any other credential type fails. When no group has an
        /// LdapUserGroup, the method returns false before LDAP is contacted.
        /// </summary>
        public static bool TryLdapAuthenticate(UserCredentials credentials, IObjectBroker broker, IUserAuthenticationLdap ldap, out UserGroupDataObject foundUserGroup)
        {
            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }
            if (broker == null)
            {
                throw new ArgumentNullException("broker");
            }
            if (ldap == null)
            {
                throw new ArgumentNullException("ldap");
            }
            foundUserGroup = null;
            string userDomain = null;
            // The null-conditional in the where clause drops null entries from the broker, so the
            // orderby can dereference each remaining group. Groups with a null or empty
            // LdapUserGroup never take part in LDAP authentication.
            var ldapUserGroups = (from userGroup in broker.GetAllObjects<UserGroupDataObject>()
                        where !string.IsNullOrEmpty(userGroup?.LdapUserGroup)
                        orderby userGroup.LdapUserGroupIndex
                        select userGroup).ToList();
            if (ldapUserGroups.Count == 0)
            {
                Logger.DebugFormat("LDAP authentication for user '{0}' skipped. No groups found.", credentials.UserName);
                return false;
            }
            if (credentials is PasswordUserCredentials passwordUserCredentials)
            {
                // A return code of 0 means success; every other value is treated as a failure
                // without distinguishing the reason.
                if (ldap.AuthenticateUserLdap(passwordUserCredentials.UserName, passwordUserCredentials.Password) != 0)
                {
                    Logger.DebugFormat("LDAP authentication for user '{0}' failed", credentials.UserName);
                    return false;
                }
            }
            else
            {
                if (!(credentials is WindowsUserCredentials windowsUserCredentials))
                {
                    Logger.DebugFormat("LDAP authentication for user '{0}' not supported", credentials.UserName);
                    return false;
                }
                // userDomain stays null for password credentials, so their membership check below
                // receives a null domain.
                userDomain = windowsUserCredentials.Domain;
            }
            // Example: a user in the groups with index 1 and 3 gets the group with index 1, and
            // the group with index 3 is never queried. OrderBy is stable, so groups with equal
            // indexes keep the order the broker returned.
            foreach (UserGroupDataObject item in ldapUserGroups.OrderBy((UserGroupDataObject group) => group.LdapUserGroupIndex))
            {
                Logger.DebugFormat("Trying to authenticate user {0}\\{1} on LDAP group {2}", userDomain, credentials.UserName, item.DisplayName);
                if (ldap.CheckUserMembership(credentials.UserName, item.LdapUserGroup, userDomain) == 0)
                {
                    foundUserGroup = item;
                    Logger.DebugFormat("LDAP authentication for user '{0}' succeeded", credentials.UserName);
                    return true;
                }
            }
            Logger.DebugFormat("LDAP authentication for user '{0}' failed", credentials.UserName);
            return false;
        }

        /// <summary>
        /// OnlyForRemote mode checks remote user group credentials. Every other mode handles only
        /// PasswordUserCredentials, and other credential types leave the result at Failed. The out
        /// values can be set even when this returns false, and PerformSingleAuthenticate relies on
        /// foundUserGroup to tell a known local user from an unknown one.
        /// </summary>
        public static bool TryLocalAuthenticate(AuthenticationMode authenticationMode, UserCredentials credentials, IObjectBroker broker, IUserProfileCache userProfileCache, out UserDataObject foundUser, out CoreDataUserGroup foundUserGroup, out AuthenticationResult authenticationResult)
        {
            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }
            if (broker == null)
            {
                throw new ArgumentNullException("broker");
            }
            if (userProfileCache == null)
            {
                throw new ArgumentNullException("userProfileCache");
            }
            foundUser = null;
            foundUserGroup = null;
            authenticationResult = AuthenticationResult.Failed;
            if (authenticationMode == AuthenticationMode.OnlyForRemote)
            {
                // foundUser stays null on this path, because a remote user group has no user
                // object.
                LocalAuthenticateRemoteUserGroup(credentials, broker, userProfileCache, out foundUserGroup, out authenticationResult);
            }
            else if (credentials is PasswordUserCredentials credentials2)
            {
                LocalAuthenticate(authenticationMode, credentials2, broker, userProfileCache, out foundUser, out foundUserGroup, out authenticationResult);
            }
            Logger.DebugFormat("Authentication for user '{0}' {1}", credentials.UserName, (authenticationResult == AuthenticationResult.Success) ? "succeeded" : "failed");
            return authenticationResult == AuthenticationResult.Success;
        }

        /// <summary>
        /// Treats the credentials' UserName as the DisplayName of a remote user group. The checks
        /// run in this order: group type, account enabled, password, then lockout. An unknown name
        /// yields WrongPassword, the same result as a wrong password. Credentials that are not
        /// RemoteUserGroupCredentials leave the result at Failed.
        /// </summary>
        private static void LocalAuthenticateRemoteUserGroup(UserCredentials credentials, IObjectBroker broker, IUserProfileCache userProfileCache, out CoreDataUserGroup foundUserGroup, out AuthenticationResult authenticationResult)
        {
            foundUserGroup = null;
            authenticationResult = AuthenticationResult.Failed;
            if (credentials == null || broker == null)
            {
                return;
            }
            if (credentials is RemoteUserGroupCredentials credentials2)
            {
                UserGroupBaseDataObject remouteUserGroupBaseDataObject = GetRemouteUserGroupBaseDataObject(broker, credentials.UserName);
                if (remouteUserGroupBaseDataObject != null)
                {
                    foundUserGroup = remouteUserGroupBaseDataObject;
                    if (!CheckUserGroupType(AuthenticationMode.OnlyForRemote, remouteUserGroupBaseDataObject.UserGroupType))
                    {
                        authenticationResult = AuthenticationResult.NotSupportedUserType;
                        return;
                    }
                    // A disabled account returns here, before any password comparison, so the
                    // wrong-password counter is not touched.
                    if (!userProfileCache.GetUserProfile(remouteUserGroupBaseDataObject.UserProfile.Id).AccountEnabled)
                    {
                        authenticationResult = AuthenticationResult.AccountDisabled;
                        return;
                    }
                    // The MD5 hash sent with the credentials is compared first. Only when that
                    // fails and a plain password is present is the plain password compared against
                    // the same stored MD5 value.
                    bool passwordMatches = PasswordUtility.ComparePasswordMd5(credentials2.RemoteUserGroupPasswordHash, remouteUserGroupBaseDataObject.RemoteUserGroupPassword);
                    if (!passwordMatches && !string.IsNullOrEmpty(credentials2.Password))
                    {
                        passwordMatches = PasswordMatches(credentials2.Password, remouteUserGroupBaseDataObject.RemoteUserGroupPassword);
                    }
                    // Lockout is only reported for a wrong password, because CheckLockoutThreshold
                    // returns true whenever the password matches. For the attempt that reaches the
                    // threshold, AccountLockout takes precedence over WrongPassword.
                    if (!CheckLockoutThreshold(userProfileCache, remouteUserGroupBaseDataObject.SecuritySettings, passwordMatches, remouteUserGroupBaseDataObject.UserProfile.Id))
                    {
                        authenticationResult = AuthenticationResult.AccountLockout;
                    }
                    else if (!passwordMatches)
                    {
                        authenticationResult = AuthenticationResult.WrongPassword;
                    }
                    else
                    {
                        authenticationResult = AuthenticationResult.Success;
                    }
                }
                else
                {
                    authenticationResult = AuthenticationResult.WrongPassword;
                }
            }
        }

        /// <summary>
        /// Finds the user by LoginName and sets foundUser and foundUserGroup before any check, so
        /// callers see them even when authentication fails. A missing profile gives Failed and a
        /// disabled account gives AccountDisabled. Otherwise the password is compared and the
        /// lockout bookkeeping runs. Only when the result is still Success are the group type, the
        /// must-change flag and the password age checked, in that order. A correct password
        /// therefore resets the wrong-password counter even for a user whose group type the mode
        /// rejects.
        /// </summary>
        private static void LocalAuthenticate(AuthenticationMode authenticationMode, PasswordUserCredentials credentials, IObjectBroker broker, IUserProfileCache userProfileCache, out UserDataObject foundUser, out CoreDataUserGroup foundUserGroup, out AuthenticationResult authenticationResult)
        {
            foundUser = null;
            foundUserGroup = null;
            authenticationResult = AuthenticationResult.Failed;
            if (credentials == null || broker == null)
            {
                return;
            }
            if (broker[typeof(UserDataObject)].Filter("LoginName", credentials.UserName).GetFirst() is UserDataObject userDataObject)
            {
                foundUser = userDataObject;
                foundUserGroup = userDataObject.UserGroup;
                IUserProfileCacheEntry userProfile = userProfileCache.GetUserProfile(userDataObject.UserProfile.Id);
                if (userProfile == null)
                {
                    Logger.WarnFormat("UserProfile not found for {0} (id: {1})", userDataObject.LoginName, DataObject.GetObjectId(userDataObject.UserProfile));
                    authenticationResult = AuthenticationResult.Failed;
                    return;
                }
                if (!userProfile.AccountEnabled)
                {
                    authenticationResult = AuthenticationResult.AccountDisabled;
                    return;
                }
                // These values come from the entry fetched above, before CheckLockoutThreshold
                // fetches the profile again and updates it through the cache.
                bool userMustChangePasswordAtNextLogon = userProfile.UserMustChangePasswordAtNextLogon;
                DateTime dateTimeUtcOfLastPasswordChange = userProfile.DateTimeUtcOfLastPasswordChange;
                bool passwordMatches = PasswordMatches(credentials.Password, userProfile);
                authenticationResult = (passwordMatches ? AuthenticationResult.Success : AuthenticationResult.WrongPassword);
                UserGroupBaseDataObject userGroupBaseDataObject = userDataObject.UserGroup as UserGroupBaseDataObject;
                SecuritySettingsDataObject securitySettings = userGroupBaseDataObject.SecuritySettings;
                if (!CheckLockoutThreshold(userProfileCache, securitySettings, passwordMatches, userProfile.ProfileId))
                {
                    authenticationResult = AuthenticationResult.AccountLockout;
                }
                // Each of the following checks returns on its first failure. A user who must
                // change the password and also has an expired password therefore gets
                // UserMustChangePassword.
                if (authenticationResult == AuthenticationResult.Success)
                {
                    if (!CheckUserGroupType(authenticationMode, userDataObject.UserGroup.UserGroupType))
                    {
                        authenticationResult = AuthenticationResult.NotSupportedUserType;
                        return;
                    }
                    if (userMustChangePasswordAtNextLogon)
                    {
                        authenticationResult = AuthenticationResult.UserMustChangePassword;
                        return;
                    }
                    // A password that has expired still counts as a correct one for the lockout
                    // counter, which was already reset above.
                    if (IsPasswordExpired(dateTimeUtcOfLastPasswordChange, securitySettings))
                    {
                        Logger.InfoFormat("Authentication for user '{0}' from group '{1}' failed because his password is older than the maximum password age = {2} days.", credentials.UserName, userGroupBaseDataObject.DisplayName, securitySettings.MaximumPasswordAgeInDays);
                        authenticationResult = AuthenticationResult.PasswordExpired;
                    }
                }
            }
            else
            {
                // An unknown login name yields the same result as a wrong password, and foundUser
                // and foundUserGroup stay null.
                authenticationResult = AuthenticationResult.WrongPassword;
            }
        }

        /// <summary>
        /// Returns false only when the threshold is enabled, the password is wrong and the
        /// incremented counter reaches AccountLockoutThreshold; in that case the user is
        /// deactivated and the counter is not written. Example with a threshold of 3: a stored
        /// counter of 2 plus a wrong password gives 3, so the user is deactivated and false is
        /// returned. A stored counter of 1 stores 2 and returns true. A correct password stores 0.
        /// The Try methods' return values are ignored.
        /// </summary>
        private static bool CheckLockoutThreshold(IUserProfileCache userProfileCache, SecuritySettingsDataObject securitySettings, bool passwordMatches, Guid userProfileId)
        {
            IUserProfileCacheEntry userProfile = userProfileCache.GetUserProfile(userProfileId);
            if (securitySettings.AccountLockoutThresholdEnabled)
            {
                if (passwordMatches)
                {
                    userProfileCache.TrySetWrongPasswordCounter(userProfile, 0);
                }
                else
                {
                    // The sum is computed as an int and cast back to short. In an unchecked
                    // context, a stored 32767 becomes -32768.
                    short wrongPasswordCounter = (short)(userProfile.WrongPasswordCounter + 1);
                    if (wrongPasswordCounter >= securitySettings.AccountLockoutThreshold)
                    {
                        userProfileCache.TryDeactivateUser(userProfile);
                        return false;
                    }
                    userProfileCache.TrySetWrongPasswordCounter(userProfile, wrongPasswordCounter);
                }
            }
            return true;
        }

        /// <summary>
        /// Uses a strict comparison of the elapsed UTC time with MaximumPasswordAgeInDays. Example
        /// with a 90-day limit: a change made exactly 90 days ago is still valid, and one made 90
        /// days and one second ago has expired. Null settings, or settings with the check disabled,
        /// never report expiry.
        /// </summary>
        private static bool IsPasswordExpired(DateTime dateTimeUtcOfLastPasswordChange, SecuritySettingsDataObject securitySettings)
        {
            if (securitySettings != null && securitySettings.MaximumPasswordAgeCheckEnabled)
            {
                return DateTime.UtcNow - dateTimeUtcOfLastPasswordChange > TimeSpan.FromDays(securitySettings.MaximumPasswordAgeInDays);
            }
            return false;
        }

        /// <summary>
        /// Maps each mode to the group types it accepts. AsAnyGroup accepts GARTEVOUserBank and
        /// UserGroup but not RemoteUserGroup. OnlyAdmin accepts only UserGroup, OnlyConfigClient
        /// only GARTEVOUserBank, and OnlyForRemote only RemoteUserGroup. An unknown mode is logged
        /// and rejected.
        /// </summary>
        private static bool CheckUserGroupType(AuthenticationMode authenticationMode, UserGroupType userGroupType)
        {
            switch (authenticationMode)
            {
                case AuthenticationMode.AsAnyGroup:
                    if (userGroupType == UserGroupType.GARTEVOUserBank || userGroupType == UserGroupType.UserGroup)
                    {
                        return true;
                    }
                    break;
                case AuthenticationMode.OnlyAdmin:
                    if (userGroupType == UserGroupType.UserGroup)
                    {
                        return true;
                    }
                    break;
                case AuthenticationMode.OnlyConfigClient:
                    if (userGroupType == UserGroupType.GARTEVOUserBank)
                    {
                        return true;
                    }
                    break;
                case AuthenticationMode.OnlyForRemote:
                    if (userGroupType == UserGroupType.RemoteUserGroup)
                    {
                        return true;
                    }
                    break;
                default:
                    Logger.Debug("Invalid authentication mode " + authenticationMode);
                    return false;
            }
            Logger.DebugFormat("Invalid user group type: {0} {1}", authenticationMode, userGroupType);
            return false;
        }

        /// <summary>
        /// Compares a plain password with stored MD5 bytes through
        /// PasswordUtility.ComparePasswordMd5.
        /// </summary>
        private static bool PasswordMatches(string password, byte[] passwordMd5)
        {
            return PasswordUtility.ComparePasswordMd5(password, passwordMd5);
        }

        /// <summary>
        /// Compares the password with the profile's MD5 hash; a profile that holds a hash string and no MD5 hash (the
        /// packages' users) is compared with that hash string through the package's hash engine.
        /// </summary>
        public static bool PasswordMatches(string password, IUserProfileCacheEntry userProfile)
        {
            // When a profile holds both an MD5 hash and a hash string, the MD5 hash is used. A
            // null password never matches a hash string, and any comparison result other than
            // Different counts as a match.
            if (userProfile.PasswordMD5 == null && userProfile.PasswordHashString != null)
            {
                return password != null && HashEngine.Compare(password, userProfile.PasswordHashString) != PasswordComparisonResult.Different;
            }

            // ToArray copies the profile's byte sequence into the array that the MD5 comparison
            // takes.
            return PasswordMatches(password, userProfile.PasswordMD5.ToArray());
        }

        /// <summary>
        /// Password credentials are tried locally first. LDAP is tried only when an LDAP service is
        /// given and no local group was found, which happens for an unknown login or for
        /// non-password credentials such as Windows credentials. A local user who was found but
        /// failed, for example with a wrong password or a lockout, keeps the local result and never
        /// reaches LDAP. LDAP success sets isLdapUser and returns the LDAP group with user null,
        /// and LDAP failure is reported as WrongPassword.
        /// </summary>
        public static AuthenticationResult PerformSingleAuthenticate(AuthenticationMode authenticationMode, UserCredentials credentials, IObjectBroker broker, IUserProfileCache userProfileCache, IUserAuthenticationLdap userAuthenticationLdap, out UserDataObject user, out CoreDataUserGroup userGroup, out bool isLdapUser)
        {
            user = null;
            userGroup = null;
            isLdapUser = false;
            AuthenticationResult authenticationResult = AuthenticationResult.Failed;
            // The out argument overwrites authenticationResult even when TryLocalAuthenticate
            // returns false, so the local failure reason is returned when LDAP is skipped.
            if (credentials is PasswordUserCredentials credentials2 && TryLocalAuthenticate(authenticationMode, credentials2, broker, userProfileCache, out user, out userGroup, out authenticationResult))
            {
                return authenticationResult;
            }
            if (userGroup == null && userAuthenticationLdap != null)
            {
                if (TryLdapAuthenticate(credentials, broker, userAuthenticationLdap, out var foundUserGroup))
                {
                    userGroup = foundUserGroup;
                    isLdapUser = true;
                    authenticationResult = AuthenticationResult.Success;
                }
                else
                {
                    authenticationResult = AuthenticationResult.WrongPassword;
                }
            }
            return authenticationResult;
        }

        /// <summary>
        /// Null credentials1, broker or cache return Failed without throwing. After the first user
        /// succeeds, local users are rechecked for the must-change flag and password age; LDAP
        /// users have a null user and skip these checks. Without fourEyes, a group in no
        /// FourEyesPair gives Success. A UserGroupDataObject in a pair gives Permit4EyeGroupsOnly
        /// when Force4Eyes is set and Permit otherwise, and any other group type keeps Success.
        /// With fourEyes and a UserGroupDataObject, the second user must authenticate and the two
        /// groups must form a pair.
        /// </summary>
        public static AuthenticationResult PerformAuthenticate(AuthenticationMode authenticationMode, UserCredentials credentials1, UserCredentials credentials2, bool fourEyes, IUserAuthenticationLdap ldap, IObjectBroker broker, IUserProfileCache userProfileCache, out UserDataObject user, out CoreDataUserGroup userGroup1, out bool ldapUser, out FourEyesPair fourEyesPair, out CoreDataUserGroup userGroup2)
        {
            user = null;
            userGroup1 = null;
            ldapUser = false;
            fourEyesPair = null;
            userGroup2 = null;
            if (credentials1 == null)
            {
                return AuthenticationResult.Failed;
            }
            if (broker == null)
            {
                return AuthenticationResult.Failed;
            }
            if (userProfileCache == null)
            {
                return AuthenticationResult.Failed;
            }
            AuthenticationResult authenticationResult = PerformSingleAuthenticate(authenticationMode, credentials1, broker, userProfileCache, ldap, out user, out userGroup1, out ldapUser);
            if (authenticationResult != AuthenticationResult.Success)
            {
                return authenticationResult;
            }
            // user is null for LDAP users, so only locally found users reach these checks.
            if (user != null)
            {
                IUserProfileCacheEntry userProfile = userProfileCache.GetUserProfile(user.UserProfile.Id);
                SecuritySettingsDataObject securitySettings = (user.UserGroup as UserGroupBaseDataObject).SecuritySettings;
                if (userGroup1 == null)
                {
                    return AuthenticationResult.Failed;
                }
                string displayName = userGroup1.DisplayName;
                if (userProfile == null)
                {
                    Logger.ErrorFormat("Authentication for user '{0}' from group '{1}' failed because access to latest version of UserProfile failed.", credentials1.UserName, displayName);
                    return AuthenticationResult.Failed;
                }
                if (userProfile.UserMustChangePasswordAtNextLogon)
                {
                    Logger.InfoFormat("Authentication for user '{0}' from group '{1}' failed because the user must change his password.", credentials1.UserName, displayName);
                    return AuthenticationResult.UserMustChangePassword;
                }
                if (IsPasswordExpired(userProfile.DateTimeUtcOfLastPasswordChange, securitySettings))
                {
                    Logger.InfoFormat("Authentication for user '{0}' from group '{1}' failed because his password is older than the maximum password age = {2} days.", credentials1.UserName, displayName, securitySettings.MaximumPasswordAgeInDays);
                    return AuthenticationResult.PasswordExpired;
                }
            }
            if (!fourEyes)
            {
                if (!IsUserGroupInAny4EyesGroup(broker, userGroup1))
                {
                    return AuthenticationResult.Success;
                }
                if (userGroup1 is UserGroupDataObject)
                {
                    if (((UserGroupDataObject)(object)userGroup1).Force4Eyes)
                    {
                        return AuthenticationResult.Permit4EyeGroupsOnly;
                    }
                    return AuthenticationResult.Permit;
                }
            }
            else if (userGroup1 is UserGroupDataObject)
            {
                // When both credentials compare equal, no second authentication is made. The login
                // succeeds alone unless the group forces four-eyes, in which case WrongPassword is
                // returned.
                if (credentials1.Equals(credentials2))
                {
                    if (!((UserGroupDataObject)(object)userGroup1).Force4Eyes)
                    {
                        return AuthenticationResult.Success;
                    }
                    return AuthenticationResult.WrongPassword;
                }
                // The second user's result becomes the overall result, so the second user's
                // failure reason is returned as it is. That user's object and LDAP flag are
                // discarded.
                authenticationResult = PerformSingleAuthenticate(authenticationMode, credentials2, broker, userProfileCache, ldap, out var _, out userGroup2, out var _);
                if (authenticationResult == AuthenticationResult.Success)
                {
                    // A pair may store either group in either slot, so the lookup tries
                    // (userGroup1, userGroup2) and then (userGroup2, userGroup1). Two
                    // authenticated users whose groups form no pair are rejected with
                    // WrongPassword.
                    fourEyesPair = ((broker[typeof(FourEyesPair)].Filter("UserGroup1, UserGroup2", userGroup1, userGroup2).GetFirst() as FourEyesPair) ?? (broker[typeof(FourEyesPair)].Filter("UserGroup1, UserGroup2", userGroup2, userGroup1).GetFirst() as FourEyesPair));
                    if (fourEyesPair == null)
                    {
                        return AuthenticationResult.WrongPassword;
                    }
                }
            }
            return authenticationResult;
        }

        /// <summary>
        /// Returns true when the group occupies either slot of any FourEyesPair. The UserGroup2
        /// query runs only when no pair has the group as UserGroup1.
        /// </summary>
        public static bool IsUserGroupInAny4EyesGroup(IObjectBroker broker, CoreDataUserGroup userGroup)
        {
            if (broker == null)
            {
                throw new ArgumentNullException("broker");
            }
            if (!broker[typeof(FourEyesPair)].Filter("UserGroup1", userGroup).Exists())
            {
                return broker[typeof(FourEyesPair)].Filter("UserGroup2", userGroup).Exists();
            }
            return true;
        }

        /// <summary>
        /// FourEyesUserCredentials become two separate PasswordUserCredentials and are
        /// authenticated as a four-eyes login. Any other credentials are passed on unchanged as a
        /// single login, with null second credentials and fourEyes set to false.
        /// </summary>
        public static AuthenticationResult PerformAuthenticateWithCombinedCredentials(AuthenticationMode authenticationMode, UserCredentials combinedCredentials, IUserAuthenticationLdap userAuthenticationLdap, IObjectBroker broker, IUserProfileCache userProfileCache, out UserDataObject user1, out CoreDataUserGroup userGroup1Do, out bool isLdapUser, out FourEyesPair fourEyesPair, out CoreDataUserGroup userGroup2Do)
        {
            if (combinedCredentials is FourEyesUserCredentials fourEyesUserCredentials)
            {
                PasswordUserCredentials credentials = new PasswordUserCredentials(fourEyesUserCredentials.UserName, fourEyesUserCredentials.Password);
                PasswordUserCredentials credentials2 = new PasswordUserCredentials(fourEyesUserCredentials.UserName2, fourEyesUserCredentials.Password2);
                return PerformAuthenticate(authenticationMode, credentials, credentials2, fourEyes: true, userAuthenticationLdap, broker, userProfileCache, out user1, out userGroup1Do, out isLdapUser, out fourEyesPair, out userGroup2Do);
            }
            return PerformAuthenticate(authenticationMode, combinedCredentials, null, fourEyes: false, userAuthenticationLdap, broker, userProfileCache, out user1, out userGroup1Do, out isLdapUser, out fourEyesPair, out userGroup2Do);
        }

        /// <summary>
        /// Rechecks a name that was authenticated earlier, without looking at its password. It
        /// returns false only when a profile is found and the account is disabled, or when the
        /// password has expired under the group's settings. An unknown name or a missing profile
        /// returns true, and the must-change flag is not checked.
        /// </summary>
        public static bool IsAuthenticationValid(string userName, bool isRemoteUserGroup, IObjectBroker broker, IUserProfileCache userProfileCache)
        {
            ArgumentGuard.VerifyNullOrEmpty(userName, "userName");
            ArgumentGuard.VerifyNullObject(broker, "broker");
            ArgumentGuard.VerifyNullObject(userProfileCache, "userProfileCache");
            IUserProfileCacheEntry userProfile = GetUserProfile(userName, isRemoteUserGroup, broker, userProfileCache, out var userGroup);
            if (userProfile != null)
            {
                if (!userProfile.AccountEnabled)
                {
                    return false;
                }
                if (userGroup != null)
                {
                    return !IsPasswordExpired(userProfile.DateTimeUtcOfLastPasswordChange, userGroup.SecuritySettings);
                }
            }
            return true;
        }

        /// <summary>
        /// Resolves the name as a user's LoginName, or as a remote group's DisplayName when
        /// isRemoteUserGroup is set. The userGroup out value can be set while the returned profile
        /// is null.
        /// </summary>
        private static IUserProfileCacheEntry GetUserProfile(string userName, bool isRemoteUserGroup, IObjectBroker broker, IUserProfileCache userProfileCache, out UserGroupBaseDataObject userGroup)
        {
            IUserProfileCacheEntry result = null;
            userGroup = null;
            if (!isRemoteUserGroup)
            {
                if (broker[typeof(UserDataObject)].Filter("LoginName", userName).GetFirst() is UserDataObject userDataObject)
                {
                    result = userProfileCache.GetUserProfile(userDataObject.UserProfile.Id);
                    userGroup = userDataObject.UserGroup as UserGroupBaseDataObject;
                }
            }
            else
            {
                userGroup = GetRemouteUserGroupBaseDataObject(broker, userName);
                if (userGroup != null)
                {
                    result = userProfileCache.GetUserProfile(userGroup.UserProfile.Id);
                }
            }
            return result;
        }

        /// <summary>
        /// When several groups share the DisplayName, the first one the broker returns is used. The
        /// null-conditional yields null when Filter returns null.
        /// </summary>
        private static UserGroupBaseDataObject GetRemouteUserGroupBaseDataObject(IObjectBroker broker, string loginName)
        {
            return broker[typeof(UserGroupBaseDataObject)].Filter("DisplayName", loginName)?.GetFirst<UserGroupBaseDataObject>();
        }

        /// <summary>
        /// Admin groups are always allowed. For ConfigClient, the group needs a
        /// ConfigPermissionsDirectiveObject that targets it, and that object's LogonToConfigClient
        /// decides. A missing directive denies the logon and logs an error. Every other application
        /// type is allowed.
        /// </summary>
        public static bool CheckLogonPermissionOfUserGroupForApplicationType(CoreDataUserGroup userGroup, AuthApplicationType applicationType, IObjectBroker broker)
        {
            if (broker == null)
            {
                throw new ArgumentNullException("broker");
            }
            if (userGroup == null)
            {
                throw new ArgumentNullException("userGroup");
            }
            if (userGroup is UserGroupAdminDataObject)
            {
                return true;
            }
            bool result = true;
            if (applicationType == AuthApplicationType.ConfigClient)
            {
                if (!(broker[typeof(ConfigPermissionsDirectiveObject)].Filter("Target", userGroup).GetFirst<ConfigPermissionsDirectiveObject>() is ConfigPermissionsDirectiveObject configPermissionsDirectiveObject))
                {
                    Logger.ErrorFormat("No ConfigPermissionsDirectiveObject available for UserGroup: {0} - logon denied.", userGroup.DisplayName);
                    return false;
                }
                result = configPermissionsDirectiveObject.LogonToConfigClient;
            }
            return result;
        }

        public static string GetLogMessageForMissingLogonPermission(CoreDataUserGroup userGroup, AuthApplicationType applicationType, object credentials)
        {
            // Credentials that are null or not UserCredentials are named "<unknown>", as is a null
            // group.
            string userName = (credentials is UserCredentials userCredentials) ? userCredentials.UserName : "<unknown>";
            string groupName = (userGroup != null) ? userGroup.DisplayName : "<unknown>";
            return "Authentication for user '" + userName + "' from group '" + groupName + "' failed " + string.Format("because the group has no logon permission for the application type {0}.", applicationType);
        }

        public static string GetLogMessageForMissingLogonPermission(CoreDataUserGroup userGroup, AuthApplicationType applicationType, object credentials1, object credentials2)
        {
            // Only four-eye groups report both user names. For any other group, credentials2 is
            // ignored and the single-user message is built.
            if (!(userGroup is FourEyesGroupDataObject))
            {
                return GetLogMessageForMissingLogonPermission(userGroup, applicationType, credentials1);
            }
            string userName1 = (credentials1 is UserCredentials userCredentials) ? userCredentials.UserName : "<unknown1>";
            string userName2 = (credentials2 is UserCredentials userCredentials2) ? userCredentials2.UserName : "<unknown2>";
            string displayName = userGroup.DisplayName;
            return "Authentication for user pair '" + userName1 + "' + '" + userName2 + "' from four-eye-group '" + displayName + "' failed " + string.Format("because the group has no logon permission for the application type {0}.", applicationType);
        }
    }
}

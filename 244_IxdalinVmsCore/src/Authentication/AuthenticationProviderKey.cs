/*
 * Names the keys under which per-session values are stored in a session's authentication context
 * Hashtable. Each value spells its constant's name, and const strings are compiled into the
 * assemblies that use them, so changing a value takes effect only in rebuilt callers.
 */
namespace Ixdalin.Vms.Core
{
    /// <summary>
    /// The keys of a session's authentication context (the Hashtable IAuthenticationProvider gives).
    /// </summary>
    public static class AuthenticationProviderKey
    {
        /// <summary>
        /// Hashtable compares string keys with their default case-sensitive equality, so a key
        /// typed by hand must match these values exactly, letter case included.
        /// </summary>
        public const string AuthenticatedSessionMode = "AuthenticatedSessionMode";
        public const string DualUser2GroupName = "DualUser2GroupName";
        public const string DualUser2UserName = "DualUser2UserName";
        public const string FourEyesGroup = "FourEyesGroup";
        public const string HostInformation = "HostInformation";
        public const string IsSilentAuthentication = "IsSilentAuthentication";
        public const string LdapGroup = "LdapGroup";
        public const string LoginName = "LoginName";
        public const string LoginNameUserGroup = "LoginNameUserGroup";
        public const string LogoffReason = "LogoffReason";
        public const string MultisiteLoginName = "MultisiteLoginName";
        public const string MultisiteUserGroupId = "MultisiteUserGroupId";
        public const string MultisiteUserProfileId = "MultisiteUserProfileId";
        public const string NetworkAddress = "NetworkAddress";
        public const string PermissionGroupId = "PermissionGroupId";
        public const string PermissionGroupType = "PermissionGroupType";
        public const string SecurityContext = "SecurityContext";
        public const string UserGroupId = "UserGroupId";
        public const string UserGroupType = "UserGroupType";
        public const string UserProfileId = "UserProfileId";
    }
}

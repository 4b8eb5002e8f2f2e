namespace Ixdalin.Vms.Shared.WebServices.Contracts.Shared
{
    using System;
    using System.Runtime.Serialization;

    [DataContract]
    public enum AuthenticationGroupType
    {
        [EnumMember] NotSpecified = 0,
        [EnumMember] AdminUserGroup,
        [EnumMember] MapUserGroup,
        [EnumMember] MultiSiteUserGroup,
    }

    /// <summary>
    /// The user group a session authenticated with.
    /// </summary>
    [DataContract]
    public class AuthenticationGroup
    {
        [DataMember]
        public Guid Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public AuthenticationGroupType GroupType { get; set; }

        [DataMember]
        public bool IsAdminGroup { get; set; }
    }

    /// <summary>
    /// What the server knows about an authenticated session: its id and the first user's group,
    /// permission group and profile.
    /// </summary>
    [DataContract]
    public class AuthenticatedSessionInfo
    {
        [DataMember]
        public string SessionId { get; set; }

        [DataMember]
        public string FirstUserName { get; set; }

        [DataMember]
        public Guid FirstUserGroupId { get; set; }

        [DataMember]
        public Guid PermissionGroupId { get; set; }

        [DataMember]
        public Guid UserProfileId { get; set; }

        [DataMember]
        public bool IsAdminUser { get; set; }

        [DataMember]
        public bool IsLdapUser { get; set; }
    }
}

namespace Ixdalin.Vms.Shared.WebServices.Contracts.AuthenticationService
{
    using System;
    using System.Runtime.Serialization;
    using Ixdalin.Vms.Shared.WebServices.Contracts.Shared;

    /// <summary>
    /// Result of ValidateCredentials; Group may be set even when Result is a failure.
    /// </summary>
    [DataContract]
    public class ValidationResult
    {
        [DataMember]
        public AuthenticationResult Result { get; set; }

        [DataMember]
        public AuthenticationGroup Group { get; set; }
    }

    /// <summary>
    /// A remote site a map user group may log on to, with the group account to use there.
    /// </summary>
    [DataContract]
    public class SiteAccess
    {
        [DataMember]
        public Guid SiteInfoId { get; set; }

        [DataMember]
        public string LocalNetworkAddress { get; set; }

        [DataMember]
        public string RemoteNetworkAddress { get; set; }

        [DataMember]
        public string RemoteUserGroupName { get; set; }

        [DataMember]
        public byte[] RemoteUserGroupPassword { get; set; }
    }
}

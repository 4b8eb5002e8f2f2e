namespace Ixdalin.Vms.Shared.WebServices.Contracts.Shared
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// The user on whose behalf an operation runs; an empty UserName stands for no particular user.
    /// </summary>
    [DataContract]
    public class AuthorizationContext
    {
        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public Guid UserGroupId { get; set; }
    }
}

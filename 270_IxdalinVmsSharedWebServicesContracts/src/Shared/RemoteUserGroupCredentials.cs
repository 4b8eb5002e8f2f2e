namespace Ixdalin.Vms.Shared.WebServices.Contracts.Shared
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Log-on to a remote site through the group account of a map user group: Name and
    /// RemoteUserGroupPassword (hash) identify the group, LogOnUserName the person; Password may be
    /// null when only the hash travels.
    /// </summary>
    [DataContract]
    public class RemoteUserGroupCredentials : Credentials
    {
        [DataMember]
        public string Password { get; set; }

        [DataMember]
        public byte[] RemoteUserGroupPassword { get; set; }

        [DataMember]
        public string LogOnUserName { get; set; }
    }
}

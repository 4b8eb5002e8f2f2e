namespace Ixdalin.Vms.Shared.WebServices.Contracts
{
    using System.Runtime.Serialization;
    using Ixdalin.Vms.Shared.WebServices.Contracts.Shared;

    /// <summary>
    /// Credentials a client sends to the authentication service; the known types let the service
    /// receive each derived kind through a parameter of this base type.
    /// </summary>
    [DataContract]
    [KnownType(typeof(UserCredentials))]
    [KnownType(typeof(FourEyesUserCredentials))]
    [KnownType(typeof(RemoteUserGroupCredentials))]
    public abstract class Credentials
    {
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// The user name only, so passwords never reach a log line.
        /// </summary>
        public override string ToString()
        {
            return $"{GetType().Name}({Name})";
        }
    }

    [DataContract]
    public class UserCredentials : Credentials
    {
        [DataMember]
        public string Password { get; set; }
    }

    /// <summary>
    /// Two users logging on together; derives from UserCredentials, so callers test for it first.
    /// </summary>
    [DataContract]
    public class FourEyesUserCredentials : UserCredentials
    {
        [DataMember]
        public string Name2 { get; set; }

        [DataMember]
        public string Password2 { get; set; }
    }
}

namespace Ixdalin.Vms.Shared.WebServices.Contracts.Shared
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Fault detail for an argument a service rejects.
    /// </summary>
    [DataContract]
    public class InvalidArgumentFault
    {
        [DataMember]
        public string ParameterName { get; set; }

        [DataMember]
        public string Message { get; set; }
    }
}

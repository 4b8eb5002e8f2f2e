namespace Ixdalin.Vms.Shared.WebServices.Contracts.SharedResourcesBroker
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Fault detail of the shared resources broker.
    /// </summary>
    [DataContract]
    public class ResourceAccessFault
    {
        [DataMember]
        public string Message { get; set; }

        public override string ToString()
        {
            return Message;
        }
    }
}

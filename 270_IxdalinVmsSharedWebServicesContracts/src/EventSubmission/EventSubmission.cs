namespace Ixdalin.Vms.Shared.WebServices.Contracts.EventSubmission
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.ServiceModel;

    /// <summary>
    /// The server's service that takes events a client raises (no server hosts it yet).
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Allowed)]
    public interface IEventSubmissionService
    {
    }

    /// <summary>
    /// An event a client submits: its type name, when and by whom it happened and the devices it concerns.
    /// </summary>
    [DataContract]
    public class EventData
    {
        [DataMember]
        public string EventTypeName { get; set; }

        [DataMember]
        public DateTime EventTime { get; set; }

        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public Guid GroupId { get; set; }

        [DataMember]
        public List<Guid> DeviceIds { get; private set; } = new List<Guid>();

        public void AddDevice(Guid deviceId)
        {
            DeviceIds.Add(deviceId);
        }
    }
}

namespace Ixdalin.Vms.Shared.WebServices.Contracts.AlarmService
{
    using System;
    using System.Runtime.Serialization;
    using System.ServiceModel;

    /// <summary>
    /// The central server's alarm service for a client's session: the session's alarm feed (the open alarms once
    /// subscribed, then each new and changed alarm, fetched in batches), the descriptors of the alarms, and the state
    /// changes the session's user asks for.
    /// </summary>
    [ServiceContract]
    public interface IAlarmService
    {
        /// <summary>Starts the session's feed: the next <see cref="GetChanges"/> answers the open alarms.</summary>
        [OperationContract]
        void Subscribe();

        [OperationContract]
        void Unsubscribe();

        /// <summary>The alarms raised or changed since the last call, in the order they came; empty when none.</summary>
        [OperationContract]
        AlarmData[] GetChanges();

        /// <summary>The descriptors with the keys from .. to (exclusive), and how many the server holds.</summary>
        [OperationContract]
        AlarmDescriptorsResult GetAlarmDescriptors(int from, int to);

        [OperationContract]
        ChangeStateResult ChangeState(Guid alarmId, AlarmState requestedState);

        /// <summary>Gives the alarms the session's user holds back to the others (Active).</summary>
        [OperationContract]
        void ResetAlarmStates();
    }

    /// <summary>
    /// An alarm of the server as a client gets it: its id, its state and time, the key of its descriptor and its
    /// triggering event.
    /// </summary>
    [DataContract]
    public class AlarmData
    {
        [DataMember]
        public Guid Id { get; set; }

        [DataMember]
        public AlarmState State { get; set; }

        [DataMember]
        public DateTime TriggeringEventTimeUtc { get; set; }

        [DataMember]
        public int DescriptorKey { get; set; }

        [DataMember]
        public string EventTypeId { get; set; }

        [DataMember]
        public bool IsStateEvent { get; set; }

        /// <summary>The kind of the triggering event as the events-and-states contract numbers it.</summary>
        [DataMember]
        public int EventType { get; set; }

        [DataMember]
        public string EventDetailsText { get; set; }
    }

    [DataContract]
    public class AlarmDescriptorsResult
    {
        [DataMember]
        public AlarmDescriptor[] Descriptors { get; set; }

        [DataMember]
        public int TotalCount { get; set; }
    }
}

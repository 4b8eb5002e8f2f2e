using System;
using Ixdalin.Utilities;
using Ixdalin.Vms.Shared.WebServices.Contracts.AlarmService;

namespace Ixdalin.Vms.Frontend.OpClient.Wcf.Alarms
{
    /// <summary>
    /// An alarm of a central server as its alarm service sent it (the server's <see cref="AlarmData"/>), with the
    /// settings of its descriptor on that server.
    /// </summary>
    public class AlarmItem : IAlarmItem
    {
        public AlarmItem(AlarmData alarm, Guid serverId, AlarmItemDescriptor descriptor)
        {
            Id = new InstanceId(alarm.Id, serverId);
            State = alarm.State;
            TriggeringEventTimeUtc = alarm.TriggeringEventTimeUtc;
            EventTypeId = alarm.EventTypeId;
            IsStateEvent = alarm.IsStateEvent;
            EventDetailsText = alarm.EventDetailsText;
            DescriptorKey = alarm.DescriptorKey;
            EventType = alarm.EventType;
            Descriptor = descriptor;
        }

        public InstanceId Id { get; }

        public AlarmState State { get; set; }

        public DateTime TriggeringEventTimeUtc { get; }

        public string EventTypeId { get; }

        public bool IsStateEvent { get; }

        public string EventDetailsText { get; }

        public int DescriptorKey { get; }

        public AlarmItemDescriptor Descriptor { get; }

        public int EventType { get; }

        /// <summary>The server's alarm data carries no additional data.</summary>
        public AdditionalDataEntry[] GetAdditionalData() => null;

        /// <summary>The alarm as the alarm service's log lines name it.</summary>
        public override string ToString() => Descriptor?.Title + " " + Id;
    }
}

using System;
using Ixdalin.Utilities;
using Ixdalin.Vms.Shared.WebServices.Contracts.AlarmService;

namespace Ixdalin.Vms.Frontend.OpClient.Wcf.Alarms
{
    /// <summary>
    /// An alarm of a central server as the operator client holds it: its id (alarm id and server id),
    /// its state and the settings of the alarm that the server sent with it.
    /// </summary>
    public interface IAlarmItem
    {
        InstanceId Id { get; }

        AlarmState State { get; set; }

        DateTime TriggeringEventTimeUtc { get; }

        string EventTypeId { get; }

        bool IsStateEvent { get; }

        string EventDetailsText { get; }

        /// <summary>Key of the alarm's descriptor (AlarmDescriptor.Key) on its server.</summary>
        int DescriptorKey { get; }

        AlarmItemDescriptor Descriptor { get; }

        /// <summary>The kind of the triggering event as the events-and-states contract numbers it (a StateEventType for a state event).</summary>
        int EventType { get; }

        /// <summary>The additional data the triggering event carried; null or empty when none.</summary>
        AdditionalDataEntry[] GetAdditionalData();
    }
}

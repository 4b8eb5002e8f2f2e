using System;

namespace Ixdalin.Vms.Shared.Alarms.AlarmInterfaces
{
    /// <summary>
    /// The states of a server alarm.
    /// </summary>
    [Serializable]
    public enum AlarmState
    {
        /// <summary>Just created from its event, not yet in the alarm list.</summary>
        UndefinedIncomingEvent,
        Inactive,
        /// <summary>Reloaded from the alarm file at server start, before it is raised again.</summary>
        Pending,
        Active,
        Accepted,
        Workflow,
        Cleared,
        Transient,
        Closed,
        Removed
    }
}

using System;
using Ixdalin.Vms.Shared.Events.EventInterfaces;
using ObjectRepository.Packages.EventsAndAlarms;

namespace Ixdalin.Vms.Shared.Alarms.AlarmInterfaces
{
    /// <summary>
    /// An alarm on the central server: raised by an event for a configured alarm setting, then
    /// moved through its states by operators and the server.
    /// </summary>
    public interface IAlarm
    {
        Guid Id { get; }

        AlarmState State { get; set; }

        /// <summary>
        /// The configured alarm (title, priority, options) this alarm was raised for.
        /// </summary>
        IAlarmSettingItem AlarmSettingItem { get; }

        string DisplayName { get; }

        /// <summary>
        /// The event that raised the alarm; null once it could not be restored.
        /// </summary>
        IEvent TriggeringEvent { get; }
    }
}

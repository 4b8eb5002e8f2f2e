using System;
using System.Collections.Generic;
using Ixdalin.Vms.Shared.Alarms.AlarmInterfaces;

namespace Ixdalin.Vms.Server.ServerHostPlugins.AlarmService
{
    /// <summary>
    /// The server's open alarms: each new alarm and each state change is raised through
    /// <see cref="Alarm"/>.
    /// </summary>
    public interface IAlarmProvider
    {
        event Action<IAlarm> Alarm;

        IEnumerable<IAlarm> Alarms { get; }

        /// <summary>
        /// The alarm with the given id, or null.
        /// </summary>
        IAlarm this[Guid alarmId] { get; }
    }
}

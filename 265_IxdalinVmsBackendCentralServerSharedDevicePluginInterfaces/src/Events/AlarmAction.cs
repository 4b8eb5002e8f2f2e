using System;
using Ixdalin.Vms.Shared.ScheduleManagerService;
using ObjectRepository.Packages.EventsAndAlarms;

namespace Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Events
{
    /// <summary>
    /// What the server does when a configured event happens (an event actor performs it).
    /// </summary>
    public interface IEventAction
    {
    }

    /// <summary>
    /// The action of an event setting that raises an alarm of the alarm setting AlarmSetting while the alarm schedule
    /// is active.
    /// </summary>
    public class AlarmAction : EventAction
    {
        public AlarmAction(ISchedule scheduleDevice, Guid eventSettingId, IEventDataCondition dataCondition, AlarmSettingItem alarmSetting)
            : base(scheduleDevice, eventSettingId, dataCondition)
        {
            AlarmSetting = alarmSetting;
        }

        public AlarmSettingItem AlarmSetting { get; }
    }
}

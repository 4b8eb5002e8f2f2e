/*
 * Declares per-event settings: a minimum event time, script text, a referenced scriptlet, and
 * schedules for the script, logging and alarming.
 */
namespace ObjectRepository.Packages.EventsAndAlarms
{
    using ObjectRepository.Types;
    using ObjectRepository.Details;
    using ObjectRepository.Details.Serializing;
    using ObjectRepository.Packages.Schedules;
    using ObjectRepository.Packages.Network;
    using ObjectRepository.Packages.Core;
    using ObjectRepository.Packages.EventsAndAlarms;
    using ObjectRepository.Packages.Resources;
    using ObjectRepository.Packages.Nvr;
    using ObjectRepository.Packages.Vms;
#pragma warning disable 1591

    public interface IEventSettingItem
    {
        int MinimumEventTime { get; set; }
        
        string ScriptInfo { get; set; }

        ScriptletObject ReferencedScriptlet { get; set; }
        /// <summary>
        /// The three schedules are separate properties, so the script, the log and the alarm can
        /// each follow a different schedule.
        /// </summary>
        ScheduleDataObject ScriptSchedule { get; set; }
        ScheduleDataObject LogSchedule { get; set; }
        ScheduleDataObject AlarmSchedule { get; set; }
    }
}

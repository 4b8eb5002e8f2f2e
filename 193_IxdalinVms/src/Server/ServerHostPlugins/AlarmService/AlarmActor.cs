/*
 * Turns event settings into alarm actions and carries them out: GetActions yields at most one
 * AlarmAction per event setting, built with the schedule found under the setting's alarm schedule
 * id, and PerformAction adds a new Alarm for the fired event to the injected alarm list. The
 * lifecycle hooks do nothing, so the list is the actor's only state.
 */
using System;
using System.Collections.Generic;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Events;
using Ixdalin.Vms.Server.DataStorage.DataObjects;
using Ixdalin.Vms.Shared.Alarms.AlarmInterfaces;
using Ixdalin.Vms.Shared.Events.EventInterfaces;
using Ixdalin.Vms.Shared.ScheduleManagerService;

namespace Ixdalin.Vms.Server.ServerHostPlugins.AlarmService
{
    /// <summary>
    /// The event actor of the alarms: an event setting with an alarm schedule gives an AlarmAction of the event's alarm
    /// setting; performing it creates the Alarm of the event and adds it to the alarm list, which raises it (Active).
    /// </summary>
    internal class AlarmActor : IEventActor
    {
        private readonly IAlarmList alarmList;

        public AlarmActor(IAlarmList alarmList)
        {
            this.alarmList = alarmList;
        }

        public void LoadConfiguration()
        {
        }

        public void PrepareForPerformingActions()
        {
        }

        public void CleanUpAfterPerformingActions()
        {
        }

        /// <summary>
        /// An empty alarm schedule id gives an empty list. Any other id must be a key of
        /// scheduleDeviceList, or the indexer throws KeyNotFoundException. A null alarmSetting
        /// passes a null alarm setting to the action.
        /// </summary>
        public ICollection<IEventAction> GetActions(IEventSettingItemData eventSetting, IAlarmSettingItemData alarmSetting, IEventDataCondition dataCondition, Dictionary<Guid, ISchedule> scheduleDeviceList)
        {
            var actions = new List<IEventAction>();
            if (eventSetting.AlarmScheduleId != Guid.Empty)
            {
                actions.Add(new AlarmAction(scheduleDeviceList[eventSetting.AlarmScheduleId], eventSetting.Id, dataCondition, alarmSetting != null ? alarmSetting.AlarmSettingItem : null));
            }

            return actions;
        }

        /// <summary>
        /// The event type id and device id are ignored, so the result equals the four-argument
        /// overload's.
        /// </summary>
        public ICollection<IEventAction> GetActions(IEventSettingItemData eventSettingData, IAlarmSettingItemData alarmSettingData, IEventDataCondition dataCondition, Dictionary<Guid, ISchedule> scheduleDeviceList, string eventTypeId, Guid deviceId)
        {
            return GetActions(eventSettingData, alarmSettingData, dataCondition, scheduleDeviceList);
        }

        public bool PerformAction(IEventAction action, EventCall ec, IEvent ev)
        {
            // Actions of any other type return false and add no alarm.
            var alarmAction = action as AlarmAction;
            if (alarmAction == null)
            {
                return false;
            }

            alarmList.Add(new Alarm(alarmAction.AlarmSetting, ev));
            return true;
        }
    }
}

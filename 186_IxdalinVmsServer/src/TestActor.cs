using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Events;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Shared.ScheduleManagerService;
using Ixdalin.Vms.Server.DataStorage.DataObjects;
using log4net;
using System;
using System.Collections.Generic;

namespace Ixdalin.Vms.Server
{
    /// <summary>
    /// Test event actor that turns each event setting into at most one TestAction and counts an
    /// action as performed only when it is a TestAction.
    /// </summary>
    class TestActor : IEventActor
    {
        /// <summary>
        /// Set only when the action passed to PerformAction is a TestAction, so it can lag behind
        /// lastEvent.
        /// </summary>
        Guid lastEventProcessed = Guid.Empty;
        /// <summary>
        /// Set for every call to PerformAction, whatever the action type.
        /// </summary>
        Guid lastEvent = Guid.Empty;

        static readonly ILog logger = LogManager.GetLogger(typeof(TestActor));

        public void LoadConfiguration()
        {
        }

        /// <summary>
        ///     Builds a list of event actions based on information of the event setting item data.
        /// </summary>
        /// <param name="eventSetting">The event setting item data.</param>
        /// <param name="alarmSetting">The alarm setting item data.</param>
        /// <param name="dataCondition">The data condition to check.</param>
        /// <param name="scheduleDeviceList">The list of schedule devices.</param>
        /// <returns>
        ///     A list of event actions.
        /// </returns>
        public ICollection<IEventAction> GetActions(
            IEventSettingItemData eventSetting,
            IAlarmSettingItemData alarmSetting,
            IEventDataCondition dataCondition,
            Dictionary<Guid, ISchedule> scheduleDeviceList)
        {
            List<IEventAction> result = new List<IEventAction>();

            // Only the first non-empty schedule id is used, in the order alarm, log, script, so
            // one setting never yields more than one action. The dictionary indexer throws
            // KeyNotFoundException if the id is missing from scheduleDeviceList.
            if (eventSetting.AlarmScheduleId != Guid.Empty)
            {
                result.Add(new TestAction(scheduleDeviceList[eventSetting.AlarmScheduleId],
                                          eventSetting.Id,
                                          dataCondition));
            }
            else if (eventSetting.LogScheduleId != Guid.Empty)
            {
                result.Add(new TestAction(scheduleDeviceList[eventSetting.LogScheduleId],
                                          eventSetting.Id,
                                          dataCondition));
            }
            else if (eventSetting.ScriptScheduleId != Guid.Empty)
            {
                result.Add(new TestAction(scheduleDeviceList[eventSetting.ScriptScheduleId],
                                          eventSetting.Id,
                                          dataCondition));
            }

            // Empty when all three schedule ids are Guid.Empty.
            return result;
        }

        public ICollection<IEventAction> GetActions(
            IEventSettingItemData eventSettingData,
            IAlarmSettingItemData alarmSettingData,
            IEventDataCondition dataCondition,
            Dictionary<Guid, ISchedule> scheduleDeviceList,
            string eventTypeId,
            Guid deviceId)
        {
            // The event type id and device id are ignored, so this gives the same result as the
            // four-argument overload.
            return GetActions(eventSettingData, alarmSettingData, dataCondition, scheduleDeviceList);
        }

        public void PrepareForPerformingActions()
        {
        }

        /// <summary>
        ///     Performs the event actions.
        /// </summary>
        /// <param name="action">The action to perform.</param>
        /// <param name="ec">The event call data.</param>
        /// <param name="ev">
        ///     The event.
        /// </param>
        /// <returns>
        ///     Indicates whether the action was performed successfully or not.
        /// </returns>
        public bool PerformAction(IEventAction action, EventCall ec, Shared.Events.EventInterfaces.IEvent ev)
        {
            // Recorded before the type check, so even a rejected action updates lastEvent.
            this.lastEvent = ev.Id;

            if (action is TestAction)
            {
                this.lastEventProcessed = ev.Id;
                logger.DebugFormat("Processing event {0}", ev.Name);
                return true;
            }
            // Any action not created by this actor is reported as not performed.
            return false;
        }

        public void CleanUpAfterPerformingActions()
        {
        }
    }
}

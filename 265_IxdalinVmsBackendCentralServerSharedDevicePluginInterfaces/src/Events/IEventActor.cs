using System;
using System.Collections.Generic;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Server.DataStorage.DataObjects;
using Ixdalin.Vms.Shared.Events.EventInterfaces;
using Ixdalin.Vms.Shared.ScheduleManagerService;

namespace Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Events
{
    /// <summary>
    /// Turns the event settings of the configuration into actions and performs them when their
    /// event happens (the server's event/action engine calls it).
    /// </summary>
    public interface IEventActor
    {
        void LoadConfiguration();

        void PrepareForPerformingActions();

        void CleanUpAfterPerformingActions();

        ICollection<IEventAction> GetActions(IEventSettingItemData eventSetting, IAlarmSettingItemData alarmSetting, IEventDataCondition dataCondition, Dictionary<Guid, ISchedule> scheduleDeviceList);

        ICollection<IEventAction> GetActions(IEventSettingItemData eventSettingData, IAlarmSettingItemData alarmSettingData, IEventDataCondition dataCondition, Dictionary<Guid, ISchedule> scheduleDeviceList, string eventTypeId, Guid deviceId);

        /// <summary>True when the action is one of this actor's and was handled.</summary>
        bool PerformAction(IEventAction action, EventCall ec, IEvent ev);
    }

    /// <summary>
    /// A data condition of an event setting, on the data an event carries.
    /// </summary>
    public interface IEventDataCondition
    {
    }

    /// <summary>
    /// An action of an event setting that runs while its schedule is active.
    /// </summary>
    public abstract class EventAction : IEventAction
    {
        protected EventAction(ISchedule scheduleDevice, Guid eventSettingId, IEventDataCondition dataCondition)
        {
            ScheduleDevice = scheduleDevice;
            EventSettingId = eventSettingId;
            DataCondition = dataCondition;
        }

        public ISchedule ScheduleDevice { get; }

        public Guid EventSettingId { get; }

        public IEventDataCondition DataCondition { get; }
    }

    /// <summary>
    /// One call of the actions of an event: the data the event was raised with.
    /// </summary>
    public class EventCall
    {
        public EventCall(LogContainer logContainer)
        {
            LogContainer = logContainer;
        }

        public LogContainer LogContainer { get; }
    }
}

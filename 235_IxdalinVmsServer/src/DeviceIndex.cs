/*
 * Maps each device event, and for state events each new state, to the actions the configured
 * actors produce, then executes those actions when the event fires. InitializeModule resolves the
 * actors by name. StartModule builds the map through Load, prepares the actors and only then
 * subscribes Perform to the event manager; StopModule unsubscribes before cleanup. Load and
 * Perform share the eventActions map keyed by EventSignature. Load builds each key from device,
 * binding and state condition, and Perform rebuilds the same key from the raised event to look it
 * up.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Descriptors;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Events;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Index;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Server.DataStorage.DataObjects;
using Ixdalin.Vms.Service.Shared.Infrastructure.Services;
using Ixdalin.Vms.Shared.Events.EventInterfaces;
using Ixdalin.Vms.Shared.ScheduleManager;
using Ixdalin.Vms.Shared.ScheduleManagerService;
using log4net;
using ObjectRepository;
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.Vms;

namespace Ixdalin.Vms.Server
{
    /// <summary>
    /// The server's event/action engine: on start it asks the event actors (named in the wiring,
    /// separated by ';') for the actions of the event setting of each event of each device of the
    /// event manager (the device's own mapping, else the event state's default setting; the same for
    /// its alarm setting), and
    /// performs them on each event the event manager raises while their schedule is active: each
    /// action goes to the actors until one of them performs it.
    /// </summary>
    public class DeviceIndex : IDeviceIndex, IStartAware
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(DeviceIndex));

        private readonly EventManager eventManager;
        private readonly string[] actorNames;
        private readonly List<IEventActor> actors = new List<IEventActor>();
        /// <summary>
        /// Concurrent because Perform reads it on event-raising threads while Load can clear and
        /// refill it.
        /// </summary>
        private readonly ConcurrentDictionary<EventSignature, ICollection<IEventAction>> eventActions = new ConcurrentDictionary<EventSignature, ICollection<IEventAction>>();
        /// <summary>
        /// Starts empty so Scripts is never null before Load; Load replaces the whole array at
        /// once.
        /// </summary>
        private IScriptData[] scripts = new IScriptData[0];

        public DeviceIndex(EventManager eventManager, string actorNames)
        {
            this.eventManager = eventManager;
            // Empty entries are dropped, so "A;;B;" yields A and B; names are not trimmed.
            this.actorNames = actorNames.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        }

        public IDictionary<string, IDeviceTypeDesc> DeviceTypeDescs
        {
            // Rebuilt on every read; when devices share a DeviceTypeId, only the first descriptor
            // found is kept.
            get { return eventManager.GetAllDevices().OfType<IDeviceLocal>().Select(device => device.TypeDescriptor).GroupBy(desc => desc.DeviceTypeId).ToDictionary(group => group.Key, group => group.First()); }
        }

        public IDictionary<EventSignature, ICollection<IEventAction>> EventActions
        {
            get { return eventActions; }
        }

        public IEnumerable<IScriptData> Scripts
        {
            get { return scripts; }
        }

        /// <summary>
        /// Builds the actions of the configuration's event settings.
        /// </summary>
        public void Load(IObjectBroker broker, IScheduleMgr scheduleMgr)
        {
            scripts = broker.GetAllObjects<ScriptObject>().Select(script => (IScriptData)new ScriptData(script)).ToArray();
            // Actors reload their configuration before any of them is asked for actions below.
            foreach (var actor in actors)
            {
                actor.LoadConfiguration();
            }

            // Conditions without an event type, and mappings without a device or condition, are
            // dropped up front so the matching below can dereference them.
            var conditions = broker.GetAllObjects<EventStateConditionDataObject>().Where(condition => condition.EventType != null).ToArray();
            var mappings = broker.GetAllObjects<DeviceEventMappingDataObject>().Where(mapping => mapping.Device != null && mapping.EventStateCondition != null).ToArray();
            eventActions.Clear();
            foreach (var device in eventManager.GetAllDevices().OfType<IDeviceLocal>())
            {
                // Peak bindings are cast to the common binding type so one loop handles both peak
                // and state events.
                var bindings = device.TypeDescriptor.PeakEventTypes.Values.Select(binding => (IDeviceEventBinding<IEventTypeDesc>)binding)
                    .Concat(device.TypeDescriptor.StateEventTypes.Values);
                foreach (var binding in bindings)
                {
                    // Conditions are matched by the event type's repository member name, not by
                    // id.
                    foreach (var condition in conditions.Where(c => c.EventType.MemberName == binding.EventType.ObjectRepositoryMemberName))
                    {
                        // A device-specific mapping is found by device id and the same condition
                        // object; its event setting overrides the condition's default.
                        var mapping = mappings.FirstOrDefault(m => m.Device.Id == device.Id && m.EventStateCondition == condition);
                        var eventSetting = mapping != null && mapping.EventSetting != null ? mapping.EventSetting : condition.DefaultEventSetting;
                        if (eventSetting == null)
                        {
                            continue;
                        }

                        // Distinct ids keep ToDictionary from throwing when the alarm, log and
                        // script schedules are the same one, and each schedule is fetched only
                        // once.
                        var schedules = new[] { eventSetting.AlarmSchedule, eventSetting.LogSchedule, eventSetting.ScriptSchedule }.Where(schedule => schedule != null)
                            .Select(schedule => schedule.Id).Distinct().ToDictionary(id => id, id => scheduleMgr.GetSchedule(id));
                        var alarmSetting = mapping != null && mapping.AlarmSetting != null ? mapping.AlarmSetting : condition.DefaultAlarmSettingItem;
                        var alarmSettingData = alarmSetting != null ? new AlarmSettingData(alarmSetting) : null;
                        // Every actor contributes, and the list concatenates their actions in
                        // actor order.
                        var actions = actors.SelectMany(actor => actor.GetActions(new EventSettingData(eventSetting), alarmSettingData, null, schedules, binding.EventType.EventTypeId, device.Id)).ToList();
                        if (actions.Count > 0)
                        {
                            // An empty state condition becomes null so it matches events that
                            // carry no new state. For example, a peak event is looked up with
                            // null, while a state event whose NewState is true is looked up with
                            // "True".
                            eventActions[new EventSignature(binding, string.IsNullOrEmpty(condition.StateCondition) ? null : condition.StateCondition, device)] = actions;
                        }
                    }
                }
            }

            Logger.InfoFormat("{0} events of {1} actors have actions", eventActions.Count, actors.Count);
        }

        /// <summary>
        /// Performs the actions of the event whose schedule is active at the event's time.
        /// </summary>
        public void Perform(IEvent ev, LogContainer eventData)
        {
            var device = ev.Device as IDeviceLocal;
            if (device == null)
            {
                return;
            }

            // Peak types are checked before state types; whichever binding is found forms the
            // lookup key.
            IDeviceEventBinding<IEventTypeDesc> binding = device.TypeDescriptor.PeakEventTypes.TryGetValue(ev.EventTypeIdString, out var peak) ? peak
                : device.TypeDescriptor.StateEventTypes.TryGetValue(ev.EventTypeIdString, out var state) ? state : null;
            if (binding == null)
            {
                return;
            }

            // Only state-changed events have a new state; any other event gives null, which
            // matches conditions stored with null.
            object newState = (ev as IStateChangedEvent)?.NewState;
            ICollection<IEventAction> actions;
            if (!eventActions.TryGetValue(new EventSignature(binding, newState?.ToString(), device), out actions))
            {
                return;
            }

            var call = new EventCall(eventData);
            // Only EventAction instances run. An action without a ScheduleDevice always runs;
            // otherwise IsActive at the event's UTC time must be positive.
            foreach (var action in actions.OfType<EventAction>().Where(action => action.ScheduleDevice == null || action.ScheduleDevice.IsActive(ev.TimeUtc) > 0))
            {
                try
                {
                    // Any stops at the first actor that returns true, so at most one actor
                    // performs each action.
                    if (!actors.Any(actor => actor.PerformAction(action, call, ev)))
                    {
                        Logger.WarnFormat("No actor performed {0} of event {1}", action.GetType().Name, ev.Name);
                    }
                }
                catch (Exception ex)
                {
                    // Failures are caught per action, so the remaining actions still run, but the
                    // actors not yet tried for this action are skipped.
                    Logger.Error("Performing " + action.GetType().Name + " of event " + ev.Name + " failed", ex);
                }
            }
        }

        #region IStartAware

        public void InitializeModule()
        {
            // Must run before StartModule: Load and Perform use only the actors in this list.
            actors.AddRange(actorNames.Select(name => ServiceProvider.GetObject<IEventActor>(name)));
        }

        public void StartModule(StartContext context)
        {
            // Loading and preparing come before subscription so that no event is handled before
            // its actions exist.
            Load(ObjectRepositoryAccess.Current, ScheduleMgr.Instance);
            foreach (var actor in actors)
            {
                actor.PrepareForPerformingActions();
            }

            eventManager.EventRaised += Perform;
        }

        public void StopModule(StartContext context)
        {
            // Unsubscribed before cleanup so that no new event is dispatched to actors while they
            // are being cleaned up.
            eventManager.EventRaised -= Perform;
            foreach (var actor in actors)
            {
                actor.CleanUpAfterPerformingActions();
            }
        }

        public void ShutdownModule()
        {
        }

        #endregion

        private sealed class EventSettingData : IEventSettingItemData
        {
            private readonly EventSettingItem item;

            public EventSettingData(EventSettingItem item)
            {
                this.item = item;
            }

            public Guid Id
            {
                get { return item.Id; }
            }

            public Guid AlarmScheduleId
            {
                // Guid.Empty stands for a missing schedule, here and in the two properties below.
                get { return item.AlarmSchedule != null ? item.AlarmSchedule.Id : Guid.Empty; }
            }

            public Guid LogScheduleId
            {
                get { return item.LogSchedule != null ? item.LogSchedule.Id : Guid.Empty; }
            }

            public Guid ScriptScheduleId
            {
                get { return item.ScriptSchedule != null ? item.ScriptSchedule.Id : Guid.Empty; }
            }

            public ScriptletObject ReferencedScriptlet
            {
                get { return item.ReferencedScriptlet; }
            }
        }

        private sealed class AlarmSettingData : IAlarmSettingItemData
        {
            public AlarmSettingData(AlarmSettingItem item)
            {
                AlarmSettingItem = item;
            }

            public AlarmSettingItem AlarmSettingItem { get; }
        }

        private sealed class ScriptData : IScriptData
        {
            private readonly ScriptObject script;

            public ScriptData(ScriptObject script)
            {
                this.script = script;
            }

            public string ScriptName
            {
                get { return script.ScriptName; }
            }

            public ScriptType ScriptType
            {
                get { return script.ScriptType; }
            }

            public string ScriptCode
            {
                get { return script.ScriptCode; }
            }

            public ScriptLanguage ScriptLanguage
            {
                get { return script.ScriptLanguage; }
            }

            public IEnumerable<string> ReferencedAssemblies
            {
                // ToArray gives each caller its own snapshot of the referenced assemblies.
                get { return script.ReferencedAssemblies.ToArray(); }
            }
        }
    }
}

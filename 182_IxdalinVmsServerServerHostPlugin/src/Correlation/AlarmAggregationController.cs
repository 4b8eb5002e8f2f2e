/*
 * Keeps a reference count of open alarms per device, event type and event-specific identifier, and
 * decides whether a new alarm is raised or folded into an existing one. Aggregate and Register add
 * an entry at 1 or increment it, and Remove decrements it or drops it when it would reach zero.
 * All three build their key the same way through GetDeviceStateIdentifier and read or write the
 * dictionary only while holding syncRoot. Aggregate leaves the count unchanged and returns
 * AggregatedWithExistingAlarm only when the key already exists and the alarm's settings ask for
 * aggregation.
 */
using System.Collections.Generic;
using Ixdalin.Vms.Shared.Alarms.AlarmInterfaces;
using log4net;

namespace Ixdalin.Vms.Server.ServerHostPlugins.AlarmService.Impl.Correlation
{
    internal class AlarmAggregationController : IAlarmAggregationController
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(AlarmAggregationController));

        private readonly IEventTypeSpecificIdentifierFactory eventTypeSpecificIdentifierFactory =
            new EventTypeSpecificIdentifierFactory();

        /// <summary>
        /// Reference count per key. An entry holds at least 1 while it exists, because entries are
        /// added at 1 and removed instead of being decremented from 1.
        /// </summary>
        private readonly IDictionary<DeviceStateIdentifier, int> alarmsMap =
            new Dictionary<DeviceStateIdentifier, int>();

        /// <summary>
        /// Guards every read and write of alarmsMap, since Dictionary is not thread-safe and the
        /// check-then-update sequences must not interleave.
        /// </summary>
        private readonly object syncRoot = new object();
        /// <summary>
        /// Shown in log messages when the key has no optional identifier, which happens for events
        /// that are neither face recognition nor state-changed events.
        /// </summary>
        private const string NullStr = "<null>";

        /// <summary>
        /// Example: the first alarm for a key adds it with count 1 and returns NewAlarm. A second
        /// alarm without aggregation raises it to 2 and returns NewAlarm. A third alarm whose
        /// setting has AggregateEventsIntoExistingAlarm set keeps 2 and returns
        /// AggregatedWithExistingAlarm.
        /// </summary>
        public AggregationResult Aggregate(IAlarm alarm)
        {
            var key = GetDeviceStateIdentifier(alarm);
            // The key and its log text are computed before the lock is taken. An ArgumentException
            // from the identifier factory therefore leaves the map untouched.
            var optionalIdentifierString = key.OptionalIdentifier?.ToString() ?? NullStr;
            lock (syncRoot)
            {
                if (alarmsMap.ContainsKey(key))
                {
                    // A missing setting item counts as "do not aggregate", so the alarm is raised
                    // and counted.
                    if (alarm.AlarmSettingItem == null || !alarm.AlarmSettingItem.AggregateEventsIntoExistingAlarm)
                    {
                        alarmsMap[key]++;
                        if (Logger.IsDebugEnabled)
                        {
                            Logger.DebugFormat(
                                "Updating entry for (device: '{0}', eventType: {1}), optionalId: {2}); new refcount: {3}",
                                alarm.TriggeringEvent.Device.Name, alarm.TriggeringEvent.EventTypeIdString,
                                optionalIdentifierString, alarmsMap[key]);
                        }

                        return AggregationResult.NewAlarm;
                    }
                    
                    // Suppression is logged at Info level, so it appears even when debug logging
                    // is off.
                    Logger.InfoFormat("Found entry for (device: '{0}', eventType: {1}, optionalId: {2}); suppress new alarm", 
                        alarm.TriggeringEvent.Device.Name, alarm.TriggeringEvent.EventTypeIdString, optionalIdentifierString);
                    return AggregationResult.AggregatedWithExistingAlarm;
                }

                if (Logger.IsDebugEnabled)
                {
                    Logger.DebugFormat(
                        "Adding new entry for (device: '{0}', eventType: {1}, optionalId: {2})", 
                        alarm.TriggeringEvent.Device.Name, alarm.TriggeringEvent.EventTypeIdString, optionalIdentifierString);
                }
                alarmsMap.Add(key, 1);
                return AggregationResult.NewAlarm;
            }
        }

        /// <summary>
        /// Undoes one increment from Aggregate or Register. An unknown key is ignored apart from a
        /// debug message.
        /// </summary>
        public void Remove(IAlarm alarm)
        {
            var key = GetDeviceStateIdentifier(alarm);
            var optionalIdentifierString = key.OptionalIdentifier?.ToString() ?? NullStr;
            lock (syncRoot)
            {
                if (!alarmsMap.ContainsKey(key))
                {
                    if (Logger.IsDebugEnabled)
                    {
                        Logger.DebugFormat(
                            "Could not find entry for (device: '{0}', eventType: {1}, optionalId: {2})",
                            alarm.TriggeringEvent.Device.Name, alarm.TriggeringEvent.EventTypeIdString,
                            optionalIdentifierString);
                    }

                    return;
                }

                // A count of 1 removes the entry instead of storing 0, so ContainsKey in Aggregate
                // stays true only while at least one alarm is counted.
                if (alarmsMap[key] < 2)
                {
                    alarmsMap.Remove(GetDeviceStateIdentifier(alarm));
                    if (Logger.IsDebugEnabled)
                    {
                        Logger.DebugFormat("Removing entry for (device: '{0}', eventType: {1}, optionalId: {2})",
                            alarm.TriggeringEvent.Device.Name,
                            alarm.TriggeringEvent.EventTypeIdString, optionalIdentifierString);
                    }
                    return;
                }

                alarmsMap[key]--;
                if (Logger.IsDebugEnabled)
                {
                    Logger.DebugFormat("Updating entry for (device: '{0}', eventType: {1}, optionalId: {2}): new refcount: {3}",
                        alarm.TriggeringEvent.Device.Name,
                        alarm.TriggeringEvent.EventTypeIdString, optionalIdentifierString, alarmsMap[key]);
                }
            }
        }

        /// <summary>
        /// Unlike Aggregate, this always counts the alarm, ignores its setting item and returns
        /// nothing.
        /// </summary>
        public void Register(IAlarm alarm)
        {
            var key = GetDeviceStateIdentifier(alarm);
            var optionalIdentifierString = key.OptionalIdentifier?.ToString() ?? NullStr;
            lock (syncRoot)
            {
                if (alarmsMap.ContainsKey(key))
                {
                    alarmsMap[key]++;
                    if (Logger.IsDebugEnabled)
                    {
                        Logger.DebugFormat(
                            "Updating entry for (device: '{0}', eventType: {1}, optionalId: {2}); new refcount: {3}",
                            alarm.TriggeringEvent.Device.Name, alarm.TriggeringEvent.EventTypeIdString,
                            optionalIdentifierString, alarmsMap[key]);
                    }
                    return;
                }

                alarmsMap.Add(key, 1);

                if (Logger.IsDebugEnabled)
                {
                    Logger.DebugFormat(
                        "Adding new entry for (device: '{0}', eventType: {1}, optionalId: {2}); refcount: {3}",
                        alarm.TriggeringEvent.Device.Name, alarm.TriggeringEvent.EventTypeIdString,
                        optionalIdentifierString, alarmsMap[key]);
                }
            }
        }

        /// <summary>
        /// Combines device id, event type id and the factory's identifier, which is null for most
        /// event types. For face recognition events without a subject id the factory throws, and
        /// that exception propagates to the caller.
        /// </summary>
        private DeviceStateIdentifier GetDeviceStateIdentifier(IAlarm alarm)
        {
            var eventTypeSpecificIdentifier =
                eventTypeSpecificIdentifierFactory.CreateEventTypeSpecificIdentifier(alarm.TriggeringEvent);
            return new DeviceStateIdentifier(alarm.TriggeringEvent.Device.Id, alarm.TriggeringEvent.EventTypeId,
                eventTypeSpecificIdentifier);
        }
    }
}

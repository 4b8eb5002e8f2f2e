using System;
using System.Collections.Generic;
using Ixdalin.Vms.Shared.Alarms.AlarmInterfaces;
using Ixdalin.Vms.Shared.WebServices.Contracts.AlarmService;
using Ixdalin.Vms.Shared.WebServices.Contracts.EventsAndStates;
using SignalEventType = Ixdalin.Vms.Shared.WebServices.Contracts.EventsAndStates.SignalEventType;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.AlarmService.Cache
{
    public interface IAlarmServiceCache
    {
        /// <summary>
        /// Invalidates the entire cache.
        /// </summary>
        void Invalidate();

        /// <summary>
        /// Stores the ids of all existing alarms.
        /// </summary>
        void SaveAlarmIdsOfPreviousConfiguration();

        /// <summary>
        /// Tries to get any alarm cache entry.
        /// </summary>
        /// <param name="alarm">The <see cref="IAlarm"/> of interest.</param>
        /// <param name="alarmDescriptor">The alarm cache entry.</param>
        /// <returns><c>True</c> if an entry was found.</returns>
        bool TryLookupAlarmDescriptor(IAlarm alarm, out AlarmDescriptor alarmDescriptor);

        /// <summary>
        /// The key is the descriptor's index in the current list. It returns false for an
        /// out-of-range key.
        /// </summary>
        bool TryGetAlarmDescriptor(int key, out AlarmDescriptor alarmDescriptor);

        /// <summary>
        /// Returns items from index from up to, but not including, to. totalCount is the full
        /// number of cached descriptors.
        /// </summary>
        IEnumerable<AlarmDescriptor> LookupAlarmData(int from, int to, out int totalCount);

        TypedState ConvertEventState(Guid eventTypeId, object stateValue);

        SignalEventType ConvertSignalEventType(Guid signalEventTypeId);

        /// <summary>
        /// Returns null when no descriptor could be created.
        /// </summary>
        AlarmDescriptor TryCreateAlarmDescriptor(IAlarm alarm);
    }
}

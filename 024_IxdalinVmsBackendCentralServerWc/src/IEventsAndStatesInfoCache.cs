using System;
using System.Collections.Generic;

using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Descriptors;
using Ixdalin.Vms.Shared.Events.EventInterfaces;
using Ixdalin.Vms.Shared.WebServices.Contracts.EventsAndStates;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.EventsAndStatesService.Cache
{
    /// <summary>
    /// The interface declaration for events objects cache.
    /// </summary>
    public interface IEventsAndStatesInfoCache
    {
        /// <summary>
        /// Gets the entity types.
        /// </summary>
        /// <returns>
        /// The entity types.
        /// </returns>
        int[] GetEntityTypes();

        /// <summary>
        /// Get typed state value from state event
        /// </summary>
        /// <param name="eventTypeId">
        /// The event type id.
        /// </param>
        /// <param name="newState">
        /// The new state.
        /// </param>
        /// <returns>
        /// The <see cref="TypedState"/>.
        /// </returns>
        TypedState GetTypedState(Guid eventTypeId, object newState);

        /// <summary>
        /// Gets the id by the specified state event type.
        /// </summary>
        /// <param name="entityId">
        /// The entity id.
        /// </param>
        /// <param name="stateEventType">
        /// The state event type.
        /// </param>
        /// <param name="id">
        /// The id.
        /// </param>
        /// <returns>
        /// A <see cref="bool"/> value indicating whether it is successful.
        /// </returns>
        bool GetIdByStateEventType(Guid entityId, StateEventType stateEventType, out Guid id);

        /// <summary>
        /// Get state event type descriptor by event type id
        /// </summary>
        /// <param name="eventTypeId">
        /// The event type id.
        /// </param>
        /// <returns>
        /// The event type descriptor.
        /// </returns>
        IStateEventTypeDesc GetStateEventById(Guid eventTypeId);

        /// <summary>
        /// Gets the peak event by id.
        /// </summary>
        /// <param name="eventTypeId">
        /// The event type id.
        /// </param>
        /// <returns>
        /// The <see cref="IPeakEventTypeDesc"/>.
        /// </returns>
        IPeakEventTypeDesc GetPeakEventById(Guid eventTypeId);

        /// <summary>
        /// Get contract event type values by event type id
        /// </summary>
        /// <param name="eventTypeId">
        /// The event type id.
        /// </param>
        /// <param name="signalEventType">
        /// The signal event type.
        /// </param>
        /// <param name="stateEventType">
        /// The state event type.
        /// </param>
        /// <returns>
        /// A <see cref="bool"/> value indicating whether it is successful.
        /// </returns>
        bool GetEventContractByEventTypeId(
            Guid eventTypeId,
            out SignalEventType? signalEventType,
            out StateEventType? stateEventType);

        /// <summary>
        /// Creates the contract event from GARTEVO event.
        /// </summary>
        /// <param name="gartevoEvent">
        /// The GARTEVO event.
        /// </param>
        /// <returns>
        /// Event object which is in contract format.
        /// </returns>
        EventBase CreateContractEventFromGartevoEvent(IEvent gartevoEvent);

        /// <summary>
        /// Invalidates the caches.
        /// </summary>
        void InvalidateCaches();

        /// <summary>
        /// Gets the additional data.
        /// </summary>
        /// <param name="dataKey">
        /// The data key.
        /// </param>
        /// <returns>
        /// The <see cref="KeyValuePair{TKey,TValue}" /> list.
        /// </returns>
        KeyValuePair<string, string>[] GetAdditionalData(Guid dataKey);
    }
}

using System;
using System.Collections.Generic;
using Ixdalin.Vms.Core.EventTreeDefines;
using Ixdalin.Vms.Shared.WebServices.Contracts.EventsAndStates;

namespace Ixdalin.Vms.Shared.RemoteInterfaces.SharedEnums
{
    /// <summary>
    /// Turns the state values the web service contracts carry (a state kind and the value's name) into
    /// the values of the state enums of the event registry.
    /// </summary>
    public static class StateEnumTypesHelper
    {
        private static readonly Dictionary<StateEventType, string> EventTypeIdByContractsStateType = new Dictionary<StateEventType, string>
        {
            { StateEventType.Digital, "InputStateId" },
            { StateEventType.Connection, "ConnectionStateId" },
            { StateEventType.RECORDING_MODE, "RecordingModeId" },
        };

        /// <summary>
        /// The enum value named value of the state enum of that kind of state, or null when the kind has
        /// no state event type or the enum has no such value.
        /// </summary>
        public static object ContractsStateTypePlusValue2SharedEnumValueObject(StateEventType stateType, string value, EventTypePropertiesProvider eventTypePropertiesProvider)
        {
            string eventTypeId;
            IStateEventTypeDescriptor descriptor;
            if (value == null
                || !EventTypeIdByContractsStateType.TryGetValue(stateType, out eventTypeId)
                || !eventTypePropertiesProvider.TryGetStateEventTypeProperties(eventTypeId, out descriptor))
            {
                return null;
            }

            try
            {
                return Enum.Parse(descriptor.StateEnum, value, true);
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        /// <summary>
        /// Where the event type sits in the event tree; null for an unknown event type.
        /// </summary>
        public static EventTreeLocation GetEventTreeLocation(this string eventTypeId, bool isStateEvent, EventTypePropertiesProvider eventTypePropertiesProvider)
        {
            var descriptor = GetDescriptor(eventTypeId, isStateEvent, eventTypePropertiesProvider);
            return descriptor != null ? descriptor.EventTreeLocation : null;
        }

        /// <summary>
        /// The localized name of the event type; the id itself for an unknown event type.
        /// </summary>
        public static string GetEventDisplayName(this string eventTypeId, bool isStateEvent, EventTypePropertiesProvider eventTypePropertiesProvider)
        {
            var descriptor = GetDescriptor(eventTypeId, isStateEvent, eventTypePropertiesProvider);
            return descriptor != null ? descriptor.LocalizedName : eventTypeId;
        }

        private static IEventTypeDescriptor GetDescriptor(string eventTypeId, bool isStateEvent, EventTypePropertiesProvider eventTypePropertiesProvider)
        {
            return isStateEvent
                ? eventTypePropertiesProvider.GetStateEventTypeProperties(eventTypeId)
                : eventTypePropertiesProvider.GetSignalEventTypeProperties(eventTypeId);
        }
    }
}

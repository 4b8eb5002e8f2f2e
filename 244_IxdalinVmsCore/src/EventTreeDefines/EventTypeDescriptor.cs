/*
 * Describes registered event types. The plain descriptor only keeps the values its constructor
 * receives. The generic state descriptor also builds its list of states from the enum's public
 * static fields, once, in its constructor. GetStateIndex then finds a state's position in that
 * list by a linear scan.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Ixdalin.Vms.Core.EventTreeDefines
{
    /// <summary>
    /// A signal event type as registered in EventTypePropertiesProvider.
    /// </summary>
    public class EventTypeDescriptor : IEventTypeDescriptor
    {
        public EventTypeDescriptor(
            string eventTypeId,
            string orMemberName,
            string localizedName,
            EventTreeLocation eventTreeLocation,
            bool acceptsAdditionalData,
            bool hasOnvifEventDefinition,
            DefaultAlarmSettings defaultAlarmSettings,
            int? defaultDebounceTimeOverride)
        {
            // Arguments are stored as given, with no null checks; DefaultAlarmSettings and
            // DefaultDebounceTimeOverride may be null.
            EventTypeId = eventTypeId;
            OrMemberName = orMemberName;
            LocalizedName = localizedName;
            EventTreeLocation = eventTreeLocation;
            AcceptsAdditionalData = acceptsAdditionalData;
            HasOnvifEventDefinition = hasOnvifEventDefinition;
            DefaultAlarmSettings = defaultAlarmSettings;
            DefaultDebounceTimeOverride = defaultDebounceTimeOverride;
        }

        public string EventTypeId { get; private set; }

        public string OrMemberName { get; private set; }

        public string LocalizedName { get; private set; }

        public EventTreeLocation EventTreeLocation { get; private set; }

        public bool AcceptsAdditionalData { get; private set; }

        public bool HasOnvifEventDefinition { get; private set; }

        public DefaultAlarmSettings DefaultAlarmSettings { get; private set; }

        public int? DefaultDebounceTimeOverride { get; private set; }
    }

    /// <summary>
    /// A state event type whose events carry a value of TEnum. Its states are the distinct values of
    /// TEnum in declaration order, each named by the first member that declares it (later aliases name
    /// the same state).
    /// </summary>
    public class StateEventTypeDescriptor<TEnum> : EventTypeDescriptor, IStateEventTypeDescriptor
        where TEnum : struct, IConvertible
    {
        public StateEventTypeDescriptor(
            string eventTypeId,
            string orMemberName,
            string localizedName,
            EventTreeLocation eventTreeLocation,
            bool acceptsAdditionalData,
            bool hasOnvifEventDefinition,
            DefaultAlarmSettings defaultAlarmSettings,
            int? defaultDebounceTimeOverride)
            : base(eventTypeId, orMemberName, localizedName, eventTreeLocation,
                acceptsAdditionalData, hasOnvifEventDefinition, defaultAlarmSettings, defaultDebounceTimeOverride)
        {
            // Fields are sorted by metadata token, which follows their declaration order. GroupBy
            // keeps groups in the order their values first appear, and First() takes the earliest
            // declared name. For RelayState this gives four states named Inactive, Active, Unknown
            // and Error; the aliases RelayOff, RelayOn and RelayUnknown are dropped. An enum with
            // no members, such as FailoverState, yields an empty list. The field name itself
            // becomes LocalizedName.
            States = typeof(TEnum).GetFields(BindingFlags.Public | BindingFlags.Static)
                .OrderBy(field => field.MetadataToken)
                .GroupBy(field => field.GetValue(null))
                .Select(group => new EventStateDescriptor(group.Key, group.First().Name))
                .ToList();
        }

        public Type StateEnum
        {
            get { return typeof(TEnum); }
        }

        public IList<EventStateDescriptor> States { get; private set; }

        public int GetStateIndex(object state)
        {
            for (int i = 0; i < States.Count; i++)
            {
                // Value is a boxed TEnum, so Equals matches only the same enum type with the same
                // number. RelayState.RelayOn returns 1. A boxed int 1, another enum type or null
                // never match and give -1.
                if (States[i].Value.Equals(state))
                {
                    return i;
                }
            }

            return -1;
        }
    }
}

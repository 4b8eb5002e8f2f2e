/*
 * Describes one event type as a tree node. It records which device type and member it relates to,
 * its state type, and int-backed switches for visibility, alarm creation, event log entries and
 * script execution. It also carries a debounce time, ONVIF related flags, a priority set and the
 * kind of extra data condition. State conditions point back to it through their EventType member,
 * and its object id begins StateConditionFactory's key. A static helper turns a data condition
 * kind into display text.
 */
using System.Reflection;
using ObjectRepository.TypeSystem;
using Ixdalin.Vms.Core;


namespace ObjectRepository.Packages.EventsAndAlarms
{
    /// <summary>
    /// This data class represents an EventType.
    /// </summary>
    [DataClass(typeof(EventAndAlarmPackage))]
    public class EventTypeDataObject : EventTreeNodeDataObject
    {
        #region DataMembers

        /// <summary>
        /// HashCode is a stored int property and is distinct from the GetHashCode method.
        /// </summary>
        [DataMember]
        public int HashCode
        {
            get { return (int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public string DeviceType
        {
            get { return (string)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public string MemberName
        {
            get { return (string)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public string StateType
        {
            get { return (string)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public string DeviceDataObject
        {
            get { return (string)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public Visibility Visibility
        {
            // Visibility, CreateAlarm, CreateEventLogEntry, ExecuteScript and
            // EventDataConditionKind are all stored as int and cast back on read. A stored number
            // with no matching enum member therefore comes back without error.
            get { return (Visibility)(int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = (int)value; }
        }

        [DataMember]
        public CreateAlarm CreateAlarm
        {
            get { return (CreateAlarm)(int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = (int)value; }
        }

        [DataMember]
        public CreateEventLogEntry CreateEventLogEntry
        {
            get { return (CreateEventLogEntry)(int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = (int)value; }
        }

        [DataMember]
        public ExecuteScript ExecuteScript
        {
            get { return (ExecuteScript)(int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = (int)value; }
        }

        [DataMember]
        public bool HasAdditionalData
        {
            // Unboxing a null slot into bool or int throws NullReferenceException, so these
            // members need a stored value before they are read.
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }
      
        [DataMember]
        public bool OnvifSupport
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public int DebounceTime
        {
            get { return (int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// PrioritySet refers to a separate EventTypePrioritiesDataObject instead of holding
        /// priorities inline.
        /// </summary>
        [DataMember]
        public EventTypePrioritiesDataObject PrioritySet
        {
            get { return (EventTypePrioritiesDataObject)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public bool HasOnvifEventDefinitions
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        // Determines, which additional datacondition we have, apart from state and scripttype soures.
        [DataMember]
        public EventDataConditionKindEnum EventDataConditionKind
        {
            get { return (EventDataConditionKindEnum)(int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = (int)value; }
        }

        #endregion

        #region Interface

        /// <summary>
        /// Gets the event data source kind description
        /// </summary>
        public static string EventDataConditionKindDisplayname(EventDataConditionKindEnum kind)
        {
            // Only SubjectGroups has display text. Every other kind, including a number with no
            // named member, yields string.Empty.
            if (kind == EventDataConditionKindEnum.SubjectGroups)
            {
                return Res.EventDataConditionSubjectGroups;
            }
            return string.Empty;
        }

        #endregion
    }
}

/*
 * Describes how a task schedule repeats. It holds a recurrence pattern with counts and day,
 * weekday and month indices, a start date in UTC and local form, a list of recurring time windows,
 * and a flag for each weekday. It is created with its owning TaskScheduleDataObject, which holds
 * it as RecurrenceSettings. Stored values go through the base indexer keyed by the accessor's
 * MethodInfo, with enums kept as Int32. The seven DayIsSet flags are reached through the DayOfWeek
 * indexer, and ScheduleId and MarkScheduleDirty lead back to the owning schedule.
 */
namespace ObjectRepository.Packages.Schedules {
    using ObjectRepository.TypeSystem;
    using ObjectRepository.Packages.Core;
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Reflection;

    [DataClass( typeof( SchedulePackage ) )]
    public class ScheduleRecurrenceDataItem : CoreDataItem {
        /// <summary>
        /// The parameterless constructor is private, so outside code must supply an owner; this
        /// constructor sets neither Owner nor RepeatMonthCount.
        /// </summary>
        private ScheduleRecurrenceDataItem() { }

        /// <summary>
        /// Sets Owner first and starts RepeatMonthCount at 1; every other member is left to the
        /// base class.
        /// </summary>
        public ScheduleRecurrenceDataItem( TaskScheduleDataObject owner ) {
            Owner = owner;
            RepeatMonthCount = 1;
        }

        [DataMember( typeof( ScheduleRecurringTimesDataItem ), Binding.Composite )]
        public ValueCollection<ScheduleRecurringTimesDataItem> RecurringTimes
        {
            // Each read builds a new ValueCollection wrapper over the stored value, passing this
            // item as its owner. With no setter, the list is changed through the wrapper, not
            // replaced.
            get {
                return
                    new ValueCollection<ScheduleRecurringTimesDataItem>(
                        this[ MethodInfo.GetCurrentMethod() ], this );
            }
        }

        [DataMember]
        public RecurrencePattern RecurrencePattern
        {
            // Enum members are stored as Int32: the setter casts the enum to Int32, and the getter
            // unboxes an Int32 before casting it back to the enum.
            get { return (RecurrencePattern) (Int32) this[ MethodInfo.GetCurrentMethod() ]; }
            set { this[ MethodInfo.GetCurrentMethod() ] = (Int32) value; }
        }

        [DataMember]
        public int RepeatCount
        {
            get { return (int) this[ MethodInfo.GetCurrentMethod() ]; }
            set { this[ MethodInfo.GetCurrentMethod() ] = value; }
        }

        [DataMember]
        public int DayIndex
        {
            get { return (int) this[ MethodInfo.GetCurrentMethod() ]; }
            set { this[ MethodInfo.GetCurrentMethod() ] = value; }
        }

        [DataMember]
        public WeekdayIndex WeekdayIndex
        {
            get { return (WeekdayIndex) (Int32) this[ MethodInfo.GetCurrentMethod() ]; }
            set { this[ MethodInfo.GetCurrentMethod() ] = (Int32) value; } //convert to int if set required
        }

        [DataMember]
        public int MonthIndex
        {
            get { return (int) this[ MethodInfo.GetCurrentMethod() ]; }
            set { this[ MethodInfo.GetCurrentMethod() ] = value; }
        }

        [DataMember]
        public RepeatDayCount RepeatDayCount
        {
            get { return (RepeatDayCount) (Int32) this[ MethodInfo.GetCurrentMethod() ]; }
            set { this[ MethodInfo.GetCurrentMethod() ] = (Int32) value; } //convert to int if set required
        }

        [DataMember]
        public int RepeatMonthCount
        {
            get { return (int) this[ MethodInfo.GetCurrentMethod() ]; }
            set { this[ MethodInfo.GetCurrentMethod() ] = value; }
        }

        [DataMember]
        public DateTime StartDateUTC
        {
            get { return (DateTime) this[ MethodInfo.GetCurrentMethod() ]; }
            set { this[ MethodInfo.GetCurrentMethod() ] = value; }
        }

        [DataMember]
        public DateTime StartDate
        {
            get { return (DateTime) this[ MethodInfo.GetCurrentMethod() ]; }
            set { this[ MethodInfo.GetCurrentMethod() ] = value; }
        }

        #region WeekdayHandling
        /// <summary>
        /// The flags are internal with private setters, so only this class changes them, through
        /// the DayOfWeek indexer below.
        /// </summary>
        [DataMember]
        internal bool DayIsSet0
        {
            get { return (bool) this[ MethodInfo.GetCurrentMethod() ]; }
            private set { this[ MethodInfo.GetCurrentMethod() ] = value; }
        }

        [DataMember]
        internal bool DayIsSet1
        {
            get { return (bool) this[ MethodInfo.GetCurrentMethod() ]; }
            private set { this[ MethodInfo.GetCurrentMethod() ] = value; }
        }

        [DataMember]
        internal bool DayIsSet2
        {
            get { return (bool) this[ MethodInfo.GetCurrentMethod() ]; }
            private set { this[ MethodInfo.GetCurrentMethod() ] = value; }
        }

        [DataMember]
        internal bool DayIsSet3
        {
            get { return (bool) this[ MethodInfo.GetCurrentMethod() ]; }
            private set { this[ MethodInfo.GetCurrentMethod() ] = value; }
        }

        [DataMember]
        internal bool DayIsSet4
        {
            get { return (bool) this[ MethodInfo.GetCurrentMethod() ]; }
            private set { this[ MethodInfo.GetCurrentMethod() ] = value; }
        }

        [DataMember]
        internal bool DayIsSet5
        {
            get { return (bool) this[ MethodInfo.GetCurrentMethod() ]; }
            private set { this[ MethodInfo.GetCurrentMethod() ] = value; }
        }

        [DataMember]
        internal bool DayIsSet6
        {
            get { return (bool) this[ MethodInfo.GetCurrentMethod() ]; }
            private set { this[ MethodInfo.GetCurrentMethod() ] = value; }
        }

        /// <summary>
        /// Unboxes the owner's object id as a Guid, giving the id of the schedule this recurrence
        /// belongs to.
        /// </summary>
        public Guid ScheduleId => (Guid) GetObjectId(Owner);
        
        public void MarkScheduleDirty()
        {
            // Passes a change up by treating the owner as a ScheduleDataObject and calling
            // MarkDirty on it.
            var scheduleDataObject = Owner as ScheduleDataObject;
            scheduleDataObject.MarkDirty();
        }

        /// <summary>
        /// Maps DayOfWeek to the flags starting from Monday rather than in the enum's own order:
        /// Monday goes to DayIsSet0, and Sunday, whose DayOfWeek value is 0, goes to DayIsSet6.
        /// </summary>
        public bool this[ DayOfWeek dayOfWeek ] {
            get {
                object isSet = null;
                switch( dayOfWeek ) {
                case DayOfWeek.Monday:
                    isSet = DayIsSet0;
                    break;
                case DayOfWeek.Tuesday:
                    isSet = DayIsSet1;
                    break;
                case DayOfWeek.Wednesday:
                    isSet = DayIsSet2;
                    break;
                case DayOfWeek.Thursday:
                    isSet = DayIsSet3;
                    break;
                case DayOfWeek.Friday:
                    isSet = DayIsSet4;
                    break;
                case DayOfWeek.Saturday:
                    isSet = DayIsSet5;
                    break;
                case DayOfWeek.Sunday:
                    isSet = DayIsSet6;
                    break;
                }

                // A value outside the seven DayOfWeek members matches no case and leaves isSet
                // null. Convert.ToBoolean returns false for null, so such a day reads as not set.
                if( isSet == DBNull.Value ) return false;

                return Convert.ToBoolean( isSet );
            }
            // An out-of-range DayOfWeek matches no case here, and the assignment is dropped
            // without an error.
            set {
                switch( dayOfWeek ) {
                case DayOfWeek.Monday:
                    DayIsSet0 = value;
                    break;
                case DayOfWeek.Tuesday:
                    DayIsSet1 = value;
                    break;
                case DayOfWeek.Wednesday:
                    DayIsSet2 = value;
                    break;
                case DayOfWeek.Thursday:
                    DayIsSet3 = value;
                    break;
                case DayOfWeek.Friday:
                    DayIsSet4 = value;
                    break;
                case DayOfWeek.Saturday:
                    DayIsSet5 = value;
                    break;
                case DayOfWeek.Sunday:
                    DayIsSet6 = value;
                    break;
                }
            }
        }
        #endregion
    }
}

/*
 * Stores one dated entry in a schedule: a Date with a start and end time and an IsEmptyTimeSpan
 * flag. Like the holiday and recurrence items, it reports ScheduleId from its owner and can mark
 * that owner dirty.
 */
namespace ObjectRepository.Packages.Schedules
{
    using System;
    using System.Reflection;
    using ObjectRepository.TypeSystem;
    using ObjectRepository.Packages.Core;

    [DataClass( typeof( SchedulePackage ) )]
    public class ScheduledSpecialDayDataItem : ObjectRepository.Packages.Core.CoreDataItem
    {
        [DataMember]
        public DateTime Date
        {
            get { return (DateTime) this[ MethodInfo.GetCurrentMethod() ]; }
            set { this[ MethodInfo.GetCurrentMethod() ] = value; }
        }

        [DataMember]
        public TimeSpan StartTime
        {
            get { return (TimeSpan) this[ MethodInfo.GetCurrentMethod() ]; }
            set { this[ MethodInfo.GetCurrentMethod() ] = value; }
        }

        [DataMember]
        public TimeSpan EndTime
        {
            get { return (TimeSpan) this[ MethodInfo.GetCurrentMethod() ]; }
            set { this[ MethodInfo.GetCurrentMethod() ] = value; }
        }

        [DataMember]
        public bool IsEmptyTimeSpan
        {
            get { return (bool) this[ MethodInfo.GetCurrentMethod() ]; }
            set { this[ MethodInfo.GetCurrentMethod() ] = value; }
        }

        /// <summary>
        /// Unboxes the owner's object id as a Guid, giving the id of the schedule this day belongs
        /// to.
        /// </summary>
        public Guid ScheduleId => (Guid) GetObjectId(Owner);
        
        public void MarkScheduleDirty()
        {
            // The owning schedule, taken as a ScheduleDataObject, is marked dirty, the same path
            // the holiday and recurrence items use.
            var scheduleDataObject = Owner as ScheduleDataObject;
            scheduleDataObject.MarkDirty();
        }
    }
}

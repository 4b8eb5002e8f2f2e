/*
 * Stores one holiday entry of a schedule: an index, region text, a display name, a start and end
 * time of day, and an IsEmptyTimeSpan flag. Like the other schedule items, it reaches its owning
 * schedule through ScheduleId and MarkScheduleDirty.
 */
namespace ObjectRepository.Packages.Schedules
{
    using ObjectRepository.Packages.Core;
    using ObjectRepository.TypeSystem;
    using System;
    using System.Reflection;

    [DataClass(typeof(SchedulePackage))]
    public class ScheduledHolidayDataItem : CoreDataItem
    {
        [DataMember]
        public int HolidayIndex
        {
            get { return (int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public string RegionInfo
        {
            get { return (string)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public string DisplayName
        {
            get { return (string)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public TimeSpan StartTime
        {
            get { return (TimeSpan) this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public TimeSpan EndTime
        {
            get { return (TimeSpan) this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public bool IsEmptyTimeSpan
        {
            get { return (bool) this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Unboxes the owner's object id as a Guid, giving the id of the schedule this holiday
        /// belongs to.
        /// </summary>
        public Guid ScheduleId => (Guid) GetObjectId(Owner);
        
        public void MarkScheduleDirty()
        {
            // The owner is taken as a ScheduleDataObject and marked dirty, so editing the holiday
            // also flags its schedule.
            var scheduleDataObject = Owner as ScheduleDataObject;
            scheduleDataObject.MarkDirty();
        }
    }
}

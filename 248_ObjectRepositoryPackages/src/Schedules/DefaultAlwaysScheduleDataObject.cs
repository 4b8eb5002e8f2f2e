/*
 * Provides a task schedule whose ScheduledDays hold exactly one entry per weekday, Monday through
 * Sunday. Init builds these entries, and each one starts and ends at 00:00.
 */
namespace ObjectRepository.Packages.Schedules
{
    using System;
    using ObjectRepository.TypeSystem;

    [DataClass(typeof(SchedulePackage))]
    public class DefaultAlwaysScheduleDataObject : TaskScheduleDataObject
    {
        /// <summary>
        ///  Default constructor.
        /// </summary>
        public DefaultAlwaysScheduleDataObject() { }

        /// <summary>
        ///  Fills the schedule with one span per day of the week.
        /// </summary>
        public void Init()
        {
            // Clearing first makes Init repeatable: a second call still leaves seven entries
            // rather than fourteen.
            ScheduledDays.Clear();
            ScheduledDays.Add(CreateDaySpan(DayOfWeek.Monday, 0, 0, 0, 0));
            ScheduledDays.Add(CreateDaySpan(DayOfWeek.Tuesday, 0, 0, 0, 0));
            ScheduledDays.Add(CreateDaySpan(DayOfWeek.Wednesday, 0, 0, 0, 0));
            ScheduledDays.Add(CreateDaySpan(DayOfWeek.Thursday, 0, 0, 0, 0));
            ScheduledDays.Add(CreateDaySpan(DayOfWeek.Friday, 0, 0, 0, 0));
            ScheduledDays.Add(CreateDaySpan(DayOfWeek.Saturday, 0, 0, 0, 0));
            ScheduledDays.Add(CreateDaySpan(DayOfWeek.Sunday, 0, 0, 0, 0));
        }

        #region PrivateMethods
        /// <summary>
        /// Builds one day entry with seconds always zero, so startHour 8 and startMinutes 30 give a
        /// StartTime of 08:30:00. TimeSpan also accepts out-of-range parts; for example, 25 hours
        /// becomes one day and one hour.
        /// </summary>
        private ScheduledDayDataItem CreateDaySpan(DayOfWeek day, int startHour, int startMinutes, int endHour, int endMinutes)
        {
            ScheduledDayDataItem scheduledDayDataItem = new ScheduledDayDataItem();
            scheduledDayDataItem.DayOfWeek = day;
            scheduledDayDataItem.StartTime = new TimeSpan(startHour, startMinutes, 0);
            scheduledDayDataItem.EndTime = new TimeSpan(endHour, endMinutes, 0);
            return scheduledDayDataItem;
        }
        #endregion
    }
}

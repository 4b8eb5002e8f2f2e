/*
 * Data holder for a weekly schedule entry: a weekday with start and end times.
 */
using System;

namespace ObjectRepository.Vms.Recording
{
    internal class ScheduledDayDataItem : IScheduledDayDataItem
    {
        public DayOfWeek DayOfWeek { get; set; }
        public TimeSpan StartTime { get; set; }
        public TimeSpan EndTime { get; set; }
    }
}

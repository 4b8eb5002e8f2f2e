/*
 * Data holder for a special-day schedule entry: a date with start and end times.
 */
using System;

namespace ObjectRepository.Vms.Recording
{
    internal class ScheduledSpecialDayDataItem : IScheduledSpecialDayDataItem
    {
        public DateTime Date { get; set; }
        public TimeSpan StartTime { get; set; }
        public TimeSpan EndTime { get; set; }
    }
}

/*
 * One weekly schedule entry: a weekday with start and end times.
 */
using System;

namespace ObjectRepository.Vms.Recording
{
    public interface IScheduledDayDataItem
    {
        DayOfWeek DayOfWeek { get; }
        TimeSpan StartTime { get; }
        TimeSpan EndTime { get; }
    }
}

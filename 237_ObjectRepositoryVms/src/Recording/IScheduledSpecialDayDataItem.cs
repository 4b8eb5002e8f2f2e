/*
 * One dated schedule entry: a calendar date with start and end times.
 */
using System;

namespace ObjectRepository.Vms.Recording
{
    public interface IScheduledSpecialDayDataItem
    {
        DateTime Date { get; }
        TimeSpan StartTime { get; }
        TimeSpan EndTime { get; }
    }
}

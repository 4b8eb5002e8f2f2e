/*
 * Describes a named recording schedule: weekly day entries, dated special days and its data object
 * id, with Has checks for each part.
 */
using System;
using System.Collections.Generic;

namespace ObjectRepository.Vms.Recording
{
    public interface IRecordingScheduleData
    {
        string DisplayName { get; }
        IEnumerable<IScheduledDayDataItem> ScheduledDays { get; }
        IEnumerable<IScheduledSpecialDayDataItem> SpecialDays { get; }
        Guid DataObjectId { get; }
        bool HasScheduledDays();
        bool HasSpecialDays();
        bool HasTimeIntervals();
    }
}

using System;
using System.Linq;
using Ixdalin.Vms.Shared.ScheduleManagerService;
using ObjectRepository.Packages.Schedules;

namespace Ixdalin.Vms.Shared.ScheduleManager
{
    /// <summary>
    /// Evaluates one schedule data object. Its times are local times of the given time zone.
    /// A special day on the date replaces the normal times of that day (an empty special day is
    /// inactive all day). Otherwise a task schedule with recurrence settings is active in its
    /// recurring times on the days its pattern hits; any other schedule is active in the time spans
    /// of the weekday. A span whose start equals its end covers the whole day; an end of 00:00
    /// means midnight at the end of the day.
    /// </summary>
    internal class Schedule : ISchedule
    {
        private readonly ScheduleDataObject dataObject;
        private readonly TimeZoneInfo timeZone;

        internal Schedule(ScheduleDataObject dataObject, TimeZoneInfo timeZone)
        {
            this.dataObject = dataObject;
            this.timeZone = timeZone;
        }

        public int IsActive(DateTime timeUtc)
        {
            DateTime local = TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(timeUtc, DateTimeKind.Utc), timeZone);
            return IsActiveAtLocalTime(local) ? 1 : 0;
        }

        private bool IsActiveAtLocalTime(DateTime local)
        {
            TimeSpan time = local.TimeOfDay;

            var specialDays = dataObject.SpecialDays.Where(d => d.Date.Date == local.Date).ToList();
            if (specialDays.Count > 0)
            {
                return specialDays.Any(d => !d.IsEmptyTimeSpan && InSpan(time, d.StartTime, d.EndTime));
            }

            var taskSchedule = dataObject as TaskScheduleDataObject;
            if (taskSchedule != null && taskSchedule.HasRecurrenceSettings())
            {
                ScheduleRecurrenceDataItem recurrence = taskSchedule.RecurrenceSettings;
                return IsRecurrenceDay(recurrence, local.Date)
                    && recurrence.RecurringTimes.Any(t => InSpan(time, t.StartTime, t.EndTime));
            }

            return dataObject.ScheduledDays.Any(d => d.DayOfWeek == local.DayOfWeek && InSpan(time, d.StartTime, d.EndTime));
        }

        private static bool InSpan(TimeSpan time, TimeSpan start, TimeSpan end)
        {
            if (start == end)
            {
                return true;
            }

            TimeSpan effectiveEnd = end == TimeSpan.Zero ? TimeSpan.FromDays(1) : end;
            return start <= time && time < effectiveEnd;
        }

        /// <summary>
        /// Whether the recurrence pattern hits the given date: Day = every RepeatCount days from the
        /// start date; Week = the set weekdays of every RepeatCount-th week from the start week;
        /// Month = every RepeatMonthCount months from the start month, on day DayIndex or on the
        /// RepeatDayCount-th WeekdayIndex; Year = in month MonthIndex, likewise.
        /// </summary>
        private static bool IsRecurrenceDay(ScheduleRecurrenceDataItem recurrence, DateTime date)
        {
            DateTime start = recurrence.StartDate.Date;
            if (date < start)
            {
                return false;
            }

            int repeat = Math.Max(1, recurrence.RepeatCount);
            switch (recurrence.RecurrencePattern)
            {
                case RecurrencePattern.Day:
                    return (date - start).Days % repeat == 0;
                case RecurrencePattern.Week:
                    int weeks = (StartOfWeek(date) - StartOfWeek(start)).Days / 7;
                    return weeks % repeat == 0 && recurrence[date.DayOfWeek];
                case RecurrencePattern.Month:
                    int months = (date.Year - start.Year) * 12 + date.Month - start.Month;
                    return months % Math.Max(1, recurrence.RepeatMonthCount) == 0 && IsDayOfMonth(recurrence, date);
                case RecurrencePattern.Year:
                    return date.Month == recurrence.MonthIndex && IsDayOfMonth(recurrence, date);
                default:
                    return false;
            }
        }

        private static bool IsDayOfMonth(ScheduleRecurrenceDataItem recurrence, DateTime date)
        {
            if (recurrence.RepeatDayCount == RepeatDayCount.None)
            {
                return date.Day == recurrence.DayIndex;
            }

            if (recurrence.WeekdayIndex == WeekdayIndex.None || ToDayOfWeek(recurrence.WeekdayIndex) != date.DayOfWeek)
            {
                return false;
            }

            if (recurrence.RepeatDayCount == RepeatDayCount.Last)
            {
                return date.AddDays(7).Month != date.Month;
            }

            return (date.Day - 1) / 7 + 1 == (int)recurrence.RepeatDayCount;
        }

        private static DayOfWeek ToDayOfWeek(WeekdayIndex weekday)
        {
            // WeekdayIndex counts Monday = 1 .. Sunday = 7; DayOfWeek counts Sunday = 0.
            return (DayOfWeek)((int)weekday % 7);
        }

        private static DateTime StartOfWeek(DateTime date)
        {
            int sinceMonday = ((int)date.DayOfWeek + 6) % 7;
            return date.AddDays(-sinceMonday);
        }
    }
}

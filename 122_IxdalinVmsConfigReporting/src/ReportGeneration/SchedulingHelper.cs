/*
 * Static helpers that turn schedule data objects into localized report text. GetScheduleItems
 * writes one row for each special day, holiday and weekday of a schedule, in that order, through a
 * caller-supplied addRow. GetRecurrencePattern picks one of four pattern builders by recurrence
 * type. The ToLocalisedString overloads and GetMonth map enum values and month numbers to resource
 * strings, and return an empty string for values they don't list rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Ixdalin.Vms.Config.Core.ServerInformation;
using Ixdalin.Vms.Config.Reporting.Resources;
using Ixdalin.Vms.Core;
using ObjectRepository.Packages.Schedules;

namespace Ixdalin.Vms.Config.Reporting.ReportGeneration {
  internal static class SchedulingHelper {
    public static void GetScheduleItems(IServerInformationClient serverInformationClient, ScheduleDataObject schedule, Action<IEnumerable<string>> addRow) {
      // Holiday dates depend on the year, so the year is taken in the server's time zone. Around
      // New Year this can differ from the local machine's year.
      var currentServerYear = TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, serverInformationClient.TimeZoneInfo).Year;
      // A schedule with no holidays, scheduled days or special days still gets one row, holding
      // only its name and the weekday label in two cells.
      if (schedule.HasHolidays() || schedule.HasScheduledDays() || schedule.HasSpecialDays()) {
        foreach (var specialDay in schedule.SpecialDays) {
          // When the time span is empty, both time columns show the no-start-or-end text instead
          // of times.
          addRow(new[] {schedule.DisplayName, Resource.SpecialDay, ReportingHelper.DateToString(specialDay.Date), specialDay.IsEmptyTimeSpan ? Resource.NoStartOrEndTime : ReportingHelper.ToString(specialDay.StartTime), specialDay.IsEmptyTimeSpan ? Resource.NoStartOrEndTime : ReportingHelper.EndTimeToString(specialDay.EndTime)});
        }
        foreach (var holiday in schedule.Holidays) {
          var index = holiday.HolidayIndex;
          // If the holiday manager returns null for this index and year, the raw index is printed
          // with invariant culture instead of a name.
          var dateTime = HolidayManager.GetInstance().GetHoliday(index, currentServerYear);
          addRow(new[] {schedule.DisplayName, Resource.Holiday, dateTime == null ? index.ToString(CultureInfo.InvariantCulture) : dateTime.DisplayName, holiday.IsEmptyTimeSpan ? Resource.NoStartOrEndTime : ReportingHelper.ToString(holiday.StartTime), holiday.IsEmptyTimeSpan ? Resource.NoStartOrEndTime : ReportingHelper.EndTimeToString(holiday.EndTime)});
        }
        foreach (var weekday in schedule.ScheduledDays) {
          addRow(new[] {schedule.DisplayName, Resource.Weekday, ToLocalisedString(weekday.DayOfWeek), ReportingHelper.ToString(weekday.StartTime), ReportingHelper.EndTimeToString(weekday.EndTime)});
        }
      } else {
        addRow(new[] {schedule.DisplayName, Resource.Weekday});
      }
    }

    private static string GenerateDailyPatternString(ScheduleRecurrenceDataItem item) {
      // RepeatCount is the only format argument given to the daily resource text.
      return string.Format(Resource.Daily, item.RepeatCount);
    }

    private static string GenerateWeeklyPatternString(ScheduleRecurrenceDataItem item) {
      var sb = new StringBuilder();
      sb.Append(string.Format(Resource.Weekly, item.RepeatCount));
      // Enum.GetValues yields days in enum order, Sunday first. Each selected day is appended as "
      // Name,". For example, Monday and Friday give "<weekly text> Monday, Friday," before the
      // trailing comma is trimmed.
      foreach (DayOfWeek dayOfWeek in Enum.GetValues(typeof (DayOfWeek))) {
        if (item[dayOfWeek]) {
          sb.AppendFormat(" {0},", ToLocalisedString(dayOfWeek));
        }
      }
      var result = sb.ToString();
      // Only the last comma is removed. With no day selected nothing was appended, so the weekly
      // text is returned unchanged unless it ends in a comma itself.
      return result.EndsWith(",", StringComparison.Ordinal) ? result.Remove(result.Length - 1) : result;
    }

    public static string GenerateMonthlyPatternString(ScheduleRecurrenceDataItem item) {
      // A nonzero DayIndex selects the fixed day-of-month form. Zero selects the relative form
      // made of an ordinal plus a weekday.
      if (item.DayIndex != 0) {
        return string.Format(Resource.Monthly2, item.DayIndex, item.RepeatMonthCount);
      } else {
        return string.Format(Resource.Monthly1, ToLocalisedString(item.RepeatDayCount), ToLocalisedString(item.WeekdayIndex), item.RepeatMonthCount);
      }
    }

    private static string GenerateYearlyPatternString(ScheduleRecurrenceDataItem item) {
      // Same split as the monthly case: a nonzero DayIndex prints month and day, and zero prints
      // ordinal, weekday and month.
      if (item.DayIndex != 0) {
        return string.Format(Resource.Yearly2, GetMonth(item.MonthIndex), item.DayIndex);
      } else {
        return string.Format(Resource.Yearly1, ToLocalisedString(item.RepeatDayCount), ToLocalisedString(item.WeekdayIndex), GetMonth(item.MonthIndex));
      }
    }

    public static string GetRecurrencePattern(ScheduleRecurrenceDataItem item) {
      switch (item.RecurrencePattern) {
        case RecurrencePattern.Day:
          return GenerateDailyPatternString(item);
        case RecurrencePattern.Week:
          return GenerateWeeklyPatternString(item);
        case RecurrencePattern.Month:
          return GenerateMonthlyPatternString(item);
        case RecurrencePattern.Year:
          return GenerateYearlyPatternString(item);
        // Pattern values not listed here produce an empty cell instead of an error.
        default:
          return string.Empty;
      }
    }

    public static string ToLocalisedString(RepeatDayCount repeatDayCount) {
      switch (repeatDayCount) {
        // None is printed with the same text as First.
        case RepeatDayCount.None:
          return Resource.RepeatDayCountFirst;
        case RepeatDayCount.First:
          return Resource.RepeatDayCountFirst;
        case RepeatDayCount.Second:
          return Resource.RepeatDayCountSecond;
        case RepeatDayCount.Third:
          return Resource.RepeatDayCountThird;
        case RepeatDayCount.Fourth:
          return Resource.RepeatDayCountFourth;
        case RepeatDayCount.Last:
          return Resource.RepeatDayCountLast;
        default:
          return string.Empty;
      }
    }

    public static string ToLocalisedString(WeekdayIndex day) {
      switch (day) {
        // No is printed as Monday, so an unset weekday reads as Monday in the report.
        case WeekdayIndex.No:
          return Resource.DayOfWeekMonday;
        case WeekdayIndex.Monday:
          return Resource.DayOfWeekMonday;
        case WeekdayIndex.Tuesday:
          return Resource.DayOfWeekTuesday;
        case WeekdayIndex.Wednesday:
          return Resource.DayOfWeekWednesday;
        case WeekdayIndex.Thursday:
          return Resource.DayOfWeekThursday;
        case WeekdayIndex.Friday:
          return Resource.DayOfWeekFriday;
        case WeekdayIndex.Saturday:
          return Resource.DayOfWeekSaturday;
        case WeekdayIndex.Sunday:
          return Resource.DayOfWeekSunday;
        default:
          return string.Empty;
      }
    }

    public static string ToLocalisedString(DayOfWeek day) {
      switch (day) {
        case DayOfWeek.Monday:
          return Resource.DayOfWeekMonday;
        case DayOfWeek.Tuesday:
          return Resource.DayOfWeekTuesday;
        case DayOfWeek.Wednesday:
          return Resource.DayOfWeekWednesday;
        case DayOfWeek.Thursday:
          return Resource.DayOfWeekThursday;
        case DayOfWeek.Friday:
          return Resource.DayOfWeekFriday;
        case DayOfWeek.Saturday:
          return Resource.DayOfWeekSaturday;
        case DayOfWeek.Sunday:
          return Resource.DayOfWeekSunday;
        default:
          return string.Empty;
      }
    }

    /// <summary>
    /// Accepts 1 to 12, plus 0, which also maps to January. Any other number yields an empty
    /// string.
    /// </summary>
    public static string GetMonth(int monthIndex) {
      switch (monthIndex) {
        case 1:
          return Resource.January;
        case 2:
          return Resource.February;
        case 3:
          return Resource.March;
        case 4:
          return Resource.April;
        case 5:
          return Resource.May;
        case 6:
          return Resource.June;
        case 7:
          return Resource.July;
        case 8:
          return Resource.August;
        case 9:
          return Resource.September;
        case 10:
          return Resource.October;
        case 11:
          return Resource.November;
        case 12:
          return Resource.December;
        case 0:
          return Resource.January;
        default:
          return string.Empty;
      }
    }
  }
}

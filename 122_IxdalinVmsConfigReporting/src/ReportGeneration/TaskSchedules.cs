/*
 * Lists every task schedule except the default always-schedule as rows under seven column headers.
 * A recurring schedule gets one row per recurring time, or one row with no-time text when it has
 * none. Any other schedule is handed to SchedulingHelper.GetScheduleItems, which adds its
 * five-cell or two-cell rows to the same list.
 */
using System.Collections.Generic;
using Ixdalin.Vms.Config.Reporting.Resources;
using ObjectRepository.Packages.Schedules;

namespace Ixdalin.Vms.Config.Reporting.ReportGeneration {
  internal class TaskSchedules : IReportGenerator {
    public ReportData Generate(ReportParameters parameters) {
      var rows = new List<IEnumerable<string>>();
      var taskSchedules = parameters.CurrentBroker[typeof (TaskScheduleDataObject)];
      foreach (TaskScheduleDataObject taskSchedule in taskSchedules) {
        // The default always-schedule is skipped, so it never appears in this report.
        if (taskSchedule is DefaultAlwaysScheduleDataObject) {
          continue;
        }
        if (taskSchedule.HasRecurrenceSettings()) {
          // With no recurring times, one row is still written so the schedule stays visible, with
          // the no-start-or-end text in both time columns.
          if(taskSchedule.RecurrenceSettings.RecurringTimes.Count == 0) {
            rows.Add(new[] {
              taskSchedule.DisplayName,
              Resource.Recurring,
              string.Empty,
              Resource.NoStartOrEndTime,
              Resource.NoStartOrEndTime,
              ReportingHelper.DateToString(taskSchedule.RecurrenceSettings.StartDate),
              SchedulingHelper.GetRecurrencePattern(taskSchedule.RecurrenceSettings)
            });
          } else {
            // Every row of one schedule repeats the same start date and pattern text; only the two
            // time cells change.
            foreach(ScheduleRecurringTimesDataItem recurringTimeItem in taskSchedule.RecurrenceSettings.RecurringTimes) {
              rows.Add(new[] {
              taskSchedule.DisplayName,
              Resource.Recurring,
              string.Empty,
              ReportingHelper.ToString(recurringTimeItem.StartTime),
              ReportingHelper.EndTimeToString(recurringTimeItem.EndTime),
              ReportingHelper.DateToString(taskSchedule.RecurrenceSettings.StartDate),
              SchedulingHelper.GetRecurrencePattern(taskSchedule.RecurrenceSettings)
            });
            }
          }
        } else {
          // These rows come from the shared helper and hold five cells, or two for an empty
          // schedule, under the seven headers.
          SchedulingHelper.GetScheduleItems(parameters.ServerInformationClient, taskSchedule, rows.Add);
        }
      }
      return new ReportData(Resource.SchedulesTasksDialogTitle, rows, ColNames);
    }

    private static readonly string[] ColNames = { 
        Resource.ColNamesSchedulesName,
        Resource.ColNamesSchedulesSchedule,
        Resource.ColNamesSchedulesDay,
        Resource.ColNamesSchedulesStartTime,
        Resource.ColNamesSchedulesEndTime,
        Resource.ColNamesSchedulesStartDate,
        Resource.ColNamesSchedulesPattern
      };
  }
}

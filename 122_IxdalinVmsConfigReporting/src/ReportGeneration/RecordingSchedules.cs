/*
 * Builds the recording schedules report by walking every recording schedule object in the current
 * broker. For each one, SchedulingHelper.GetScheduleItems appends rows through data.Add, using the
 * server information client from the parameters.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Ixdalin.Vms.Config.Reporting.Resources;
using ObjectRepository;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.RecordingSettings;

namespace Ixdalin.Vms.Config.Reporting.ReportGeneration
{
    internal class RecordingSchedules : IReportGenerator
    {
        private static readonly string[] ColNames = new[]
        {
            Resource.ColNamesSchedulesName,
            Resource.ColNamesSchedulesSchedule,
            Resource.ColNamesSchedulesDay,
            Resource.ColNamesSchedulesStartTime,
            Resource.ColNamesSchedulesEndTime
        };

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "ORR Parameter is checked by constructor")]
        public ReportData Generate(ReportParameters parameters)
        {
            List<IEnumerable<string>> data = new List<IEnumerable<string>>();

            // Rows appear in broker enumeration order, and each schedule may add any number of
            // rows. Those rows must fit the five name, schedule, day, start and end columns, and
            // the report is built without column sorters.
            foreach (RecordingScheduleDataObject schedule in parameters.CurrentBroker[typeof(RecordingScheduleDataObject)])
            {
                SchedulingHelper.GetScheduleItems(parameters.ServerInformationClient, schedule, data.Add);
            }
            return new ReportData(Resource.SchedulesRecordingsDialogTitle, data, ColNames);
        }
    }
}

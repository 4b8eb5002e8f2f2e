/*
 * Builds the decoder permissions report: for each user group read from the broker, one row per
 * decoder permission giving group name, analog monitor group, decoder channel and access flag. The
 * whole run happens inside a reporting-data session, which is disposed when Generate returns or
 * throws.
 */
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Vms.Config.Reporting.Resources;
using Ixdalin.Vms.Config.UserAccessManagement.Reporting;
using ObjectRepository.Packages.UserManagement;

namespace Ixdalin.Vms.Config.Reporting.ReportGeneration
{
    internal class DecoderPermissions : IReportGenerator
    {
        private static readonly string[] ColNames =
        {
            Resource.ColNamesDecoderPermissionsGroupName,
            Resource.ColNamesDecoderPermissionsPath,
            Resource.ColNamesDecoderPermissionsDecoderChannel,
            Resource.ColNamesDecoderPermissionsAccess
        };

        public ReportData Generate(ReportParameters parameters)
        {
            using (parameters.UserReportingDataProvider.OpenSession())
            {
                var reportProgressNotifier = parameters.ReportProgressNotifier;
                var rows = new List<IEnumerable<string>>();

                // Groups are put in a list so their count can set the progress total. Progress is
                // reported with a zero-based index, and cancellation is checked once per group.
                var userGroups = ReportingHelper.RetrieveDevicePermissionsGroups(parameters.CurrentBroker).ToList();
                reportProgressNotifier.SetTotalItemsCount(userGroups.Count);
                var progressIndex = 0;

                foreach (var currentTreeGroup in userGroups)
                {
                    parameters.ReportProgressNotifier.CancellationToken.ThrowIfCancellationRequested();
                    reportProgressNotifier.ReportProgress(progressIndex++);

                    // The Path column is filled with the analog monitor group's display name.
                    foreach (var anaDecoderPermission in parameters.UserReportingDataProvider.RetrieveDecoderPermissionsReportingData(currentTreeGroup))
                    {
                        rows.Add(
                            new[]
                            {
                                currentTreeGroup.DisplayName,
                                anaDecoderPermission.AnalogMonitorGroupDisplayName,
                                anaDecoderPermission.DecoderChannelDisplayName,
                                ReportingHelper.ToString(anaDecoderPermission.HasAuthorization)
                            });
                    }
                }

                return new ReportData(Resource.DecoderPermissionsTabTitle, rows, ColNames);
            }
        }
    }
}

/*
 * Builds the control-priorities report from the groups returned by
 * ReportingHelper.RetrieveDevicePermissionsGroups. Each row holds the group name, its PTZ
 * priority, its Allegiant priority and a scaled PTZ blocking time-out, all read from the group's
 * UserGroupDirectiveObject. Progress is reported for each group, and cancellation is checked
 * before each one.
 */
namespace Ixdalin.Vms.Config.Reporting.ReportGeneration
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    using Ixdalin.Vms.Config.Reporting.Comparers;
    using Ixdalin.Vms.Config.Reporting.Resources;

    using ObjectRepository.Packages.UserManagement;

    internal class ControlPriorities : IReportGenerator
    {
        private static readonly string[] ColNames = new[]
            {
                Resource.ColNamesControlPrioritiesGroupName,
                Resource.ColNamesControlPrioritiesPtzControls,
                Resource.ColNamesControlPrioritiesAllegiantTrunkLines,
                Resource.ColNamesControlPrioritiesPtzBlocking
            };

        /// <summary>
        /// Only the PTZ controls column gets a comparer.
        /// </summary>
        private static readonly IDictionary<string, IComparer> ColumnSorters = new Dictionary<string, IComparer>()
                                          {
                                              {
                                              Resource.ColNamesControlPrioritiesPtzControls, NumericStringComparer.Instance
                                              }
                                          };

        public ReportData Generate(ReportParameters parameters)
        {
            IReportProgressNotifier notifier = parameters.ReportProgressNotifier;

            var table = new List<IEnumerable<string>>();
            // The list is built once, so the total given to the notifier and the groups the loop
            // visits are the same.
            var permissionGroups = ReportingHelper.RetrieveDevicePermissionsGroups(parameters.CurrentBroker, true).ToList();
            notifier.SetTotalItemsCount(permissionGroups.Count());
            int index = 0;
            foreach (UserGroupBaseDataObject group in permissionGroups)
            {
                // Throws OperationCanceledException out of Generate when cancellation is
                // requested, ending the report task without a result.
                parameters.ReportProgressNotifier.CancellationToken.ThrowIfCancellationRequested();
                // Progress is the zero-based index of the group about to be processed, so the last
                // value reported is the count minus one.
                notifier.ReportProgress(index++);
                var directive = parameters.CurrentBroker[typeof(UserGroupDirectiveObject)].Filter("Target", group).GetFirst() as UserGroupDirectiveObject;
                // Groups without a UserGroupDirectiveObject produce no row but still count toward
                // progress.
                if (directive != null)
                {
                    // PtzBlockingTimeOut is divided by 60000 before formatting. If it is an
                    // integer type, the division truncates, so 90000 becomes 1.
                    table.Add(
                        new[]
                            {
                                group.DisplayName,
                                ReportingHelper.ToString(directive.PTZPriority),
                                ReportingHelper.ToString(directive.AllegiantPriority),
                                ReportingHelper.ToString(directive.PtzBlockingTimeOut / 60000)
                            });
                }
            }

            return new ReportData(Resource.ControlPrioritiesTabTitle, table, ColNames, ColumnSorters);
        }
    }
}

/*
 * Builds the events-and-alarms permissions report: for every user group and every event in the
 * event tree, one row per device saying whether the group is authorized. All lookups run inside
 * one session of the user reporting data provider, which is disposed when Generate returns or
 * throws. EventingHelper supplies the event leaves, and GenerateEventRows asks the provider for
 * per-device data, skipping redundant devices.
 */
namespace Ixdalin.Vms.Config.Reporting.ReportGeneration
{
    using System.Collections.Generic;
    using System.Linq;

    using Ixdalin.Vms.Config.Reporting.Resources;

    using ObjectRepository.Packages.UserManagement;

    internal class EventsAndAlarmsPermissions : IReportGenerator
    {
        private static readonly string[] ColNames = new[]
                                                    {
                                                        Resource.ColNamesEventsAndAlarmsGroupName,
                                                        Resource.ColNamesEventsAndAlarmsEventPath,
                                                        Resource.ColNamesEventsAndAlarmsEvent,
                                                        Resource.ColNamesEventsAndAlarmsDevice,
                                                        Resource.ColNamesEventsAndAlarmsAccess
                                                    };

        public ReportData Generate(ReportParameters parameters)
        {
            using (parameters.UserReportingDataProvider.OpenSession())
            {
                IReportProgressNotifier notifier = parameters.ReportProgressNotifier;

                var table = new List<IEnumerable<string>>();
                // The list is built once, so the progress total and the loop see the same groups.
                var permissionGroups = ReportingHelper.RetrieveDevicePermissionsGroups(parameters.CurrentBroker, false).ToList();
                notifier.SetTotalItemsCount(permissionGroups.Count());
                int index = 0;
              
                foreach (UserGroupBaseDataObject group in permissionGroups)
                {
                    // Cancellation throws out of the using block, which still disposes the
                    // provider session.
                    notifier.CancellationToken.ThrowIfCancellationRequested();
                    notifier.ReportProgress(index++);
                    // The event tree is rebuilt for each group, because RetrieveEventTreeNodes
                    // builds it on every call. Rows for one group are therefore added together, in
                    // tree order. The lambda's parameter is the EventTreeNodesItem for one leaf.
                    EventingHelper.RetrieveEventTreeNodes(
                        parameters.CurrentBroker,
                        parameters.EventManager,
                        addEventNodeItem => GenerateEventRows(group, addEventNodeItem, parameters.UserReportingDataProvider, table.Add));
                }

                return new ReportData(Resource.EventsAndAlarmsTabTitle, table, ColNames);
            }
        }

        /// <summary>
        /// Adds one five-cell row, in ColNames order, for each non-redundant device the provider
        /// returns for this group and event type. Nothing is added when the provider returns no
        /// entries.
        /// </summary>
        private static void GenerateEventRows(
            UserGroupBaseDataObject group, 
            EventTreeNodesItem eventNodeItem, 
            Ixdalin.Vms.Config.UserAccessManagement.Reporting.IUserReportingDataProvider userReportingDataProvider,
            System.Action<IEnumerable<string>> add)
        {
            foreach (var dto in userReportingDataProvider.RetrieveEventsAlarmsReportingData(group, eventNodeItem.EventNode.EventTypeDO))
            {
                if (dto.IsRedundantDevice)
                {
                    continue;
                }

                add(new[]
                    {
                        group.DisplayName,
                        eventNodeItem.EventPath,
                        eventNodeItem.EventNode.DisplayName,
                        dto.DeviceDisplayName,
                        ReportingHelper.ToString(dto.IsAuthorized)
                    });
            }
        }
    }
}

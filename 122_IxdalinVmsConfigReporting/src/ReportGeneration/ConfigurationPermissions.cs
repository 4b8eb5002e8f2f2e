/*
 * Builds the configuration-client permissions report: one row per normal user group that has a
 * ConfigPermissionsDirectiveObject. Each row holds the group name followed by every permission
 * flag, formatted by ReportingHelper.ToString. Generate looks up each group's directive in the
 * broker by its Target and writes the values by position against the static ColNames header. No
 * column sorters are passed, and the loop reports no progress and checks no cancellation token.
 */
namespace Ixdalin.Vms.Config.Reporting.ReportGeneration
{
    using System.Collections.Generic;

    using Ixdalin.Vms.Config.Reporting.Resources;

    using ObjectRepository.Packages.Core;
    using ObjectRepository.Packages.UserManagement;

    internal class ConfigurationPermissions : IReportGenerator
    {
        /// <summary>
        /// Header of 40 entries, read by position: entry i labels cell i of every row built in
        /// Generate. Adding, removing or reordering a permission means changing both lists in step.
        /// The first entry heads the group-name column.
        /// </summary>
        private static readonly string[] ColNames = new string[]
            {
                Resource.ConfigClientPermissionsReportTitle,
                Resource.ColNamesConfigClientPermissionsLogonToConfigClient,
                Resource.ColNamesConfigClientPermissionsChangeDeviceProperties,
                Resource.ColNamesConfigClientPermissionsShowVcaTab,
                Resource.ColNamesConfigClientPermissionsShowWebBrowser,
                Resource.ColNamesConfigClientPermissionsShowVrmMonitor,
                Resource.ColNamesConfigClientPermissionsChangeSubjectGroups,
                Resource.ColNamesConfigClientPermissionsChangeLogicalTree,
                Resource.ColNamesConfigClientPermissionsChangeExistingElementsOnMaps,
                Resource.ColNamesConfigClientPermissionsAddAndEditCameraSequences,
                Resource.ColNamesConfigClientPermissionsChangeRecordingSchedules,
                Resource.ColNamesConfigClientPermissionsChangeTaskSchedules,
                Resource.ColNamesConfigClientPermissionsChangeCameraSettings,
                Resource.ColNamesConfigClientPermissionsChangePreeventTimes,
                Resource.ColNamesConfigClientPermissionsChangeRecordingQualitySettings,
                Resource.ColNamesConfigClientPermissionsBypassAndUnbypassDevices,
                Resource.ColNamesConfigClientPermissionsConfigureScheduledRecordingSettings,
                Resource.ColNamesConfigClientPermissionsChangePtzRoiSettings,
                Resource.ColNamesConfigClientPermissionsChangeEventSettings,
                Resource.ColNamesConfigClientPermissionsChangeAlarmSettings,
                Resource.ColNamesConfigClientPermissionsChangeGeneralAlarmSettings,
                Resource.ColNamesConfigClientPermissionsConfigureResourceManager,
                Resource.ColNamesConfigClientPermissionsConfigureUserGroups,
                Resource.ColNamesConfigClientPermissionsConfigureUsers,
                Resource.ColNamesConfigClientPermissionsConfigureEnterpriseUsers,
                Resource.ColNamesConfigClientPermissionsCallActivationManager,
                Resource.ColNamesConfigClientPermissionsCallExportImportConfiguration,
                Resource.ColNamesConfigClientPermissionsExportDeviceInformationForOpc,
                Resource.ColNamesConfigClientPermissionsCallInitialDeviceScan,
                Resource.ColNamesConfigClientPermissionsCallProtectDevicesWithDefaultPassword,
                Resource.ColNamesConfigClientPermissionsChangeIpConfiguration,
                Resource.ColNamesConfigClientPermissionsChangeCommandScriptEditor,
                Resource.ColNamesConfigClientPermissionsChangeResourceManager,
                Resource.ColNamesConfigClientPermissionsCallRrasConfiguration,
                Resource.ColNamesConfigClientPermissionsChangeLicenseManager,
                Resource.ColNamesConfigClientPermissionsChangeSnmpSettings,
                Resource.ColNamesConfigClientPermissionsChangeOptions,
                Resource.ColNamesConfigClientPermissionsChangeRemoteAccessSettings,
                Resource.ColNamesConfigClientPermissionsListOfConfigClientPermissions,
                Resource.ColNamesConfigClientPermissionsExportToCsvFile
            };

        public ReportData Generate(ReportParameters parameters)
        {
            var table = new List<IEnumerable<string>>();
            // Every user group object in the broker is visited, including group types that are
            // filtered out below.
            foreach (UserGroupBaseDataObject group in parameters.CurrentBroker[typeof(UserGroupBaseDataObject)])
            {
                // The first directive whose Target is this group is used, and any further
                // directives for the same group are ignored. A group without a directive yields
                // null and gets no row.
                var configPermissions = parameters.CurrentBroker[typeof(ConfigPermissionsDirectiveObject)].Filter("Target", group).GetFirst() as ConfigPermissionsDirectiveObject;

                // Only UserGroupType.Normal groups are reported; other group types are skipped
                // even when they have a directive.
                if (configPermissions != null && group.UserGroupType == UserGroupType.Normal)
                {
                    // The array holds 40 cells, the group name plus 39 flags, in the same order as
                    // ColNames. Some property names differ from their header resource names, so
                    // match each value to its header by position.
                    table.Add(new[]
                                  {
                                      group.DisplayName,
                                      ReportingHelper.ToString(configPermissions.LogonToConfigClient),
                                      ReportingHelper.ToString(configPermissions.ChangeDeviceProperties),
                                      ReportingHelper.ToString(configPermissions.ShowVcaTab),
                                      ReportingHelper.ToString(configPermissions.ShowWebBrowser),
                                      ReportingHelper.ToString(configPermissions.ShowVrmMonitor),
                                      ReportingHelper.ToString(configPermissions.ChangeSubjectGroups),
                                      ReportingHelper.ToString(configPermissions.ChangeLogicalTree),
                                      ReportingHelper.ToString(configPermissions.ChangeExistingElementsOnMaps),
                                      ReportingHelper.ToString(configPermissions.AddAndEditCameraSequences),
                                      ReportingHelper.ToString(configPermissions.ChangeRecordingSchedules),
                                      ReportingHelper.ToString(configPermissions.ChangeTaskSchedules),
                                      ReportingHelper.ToString(configPermissions.ChangeCameraSettings),
                                      ReportingHelper.ToString(configPermissions.ChangeMinMaxRetentionTime),
                                      ReportingHelper.ToString(configPermissions.ChangeRecordingQualitySettings),
                                      ReportingHelper.ToString(configPermissions.BypassAndUnbypassDevices),
                                      ReportingHelper.ToString(configPermissions.ConfigureScheduledRecordingSettings),
                                      ReportingHelper.ToString(configPermissions.ConfigurePtzSettings),
                                      ReportingHelper.ToString(configPermissions.ChangeEventSettings),
                                      ReportingHelper.ToString(configPermissions.ChangeAlarmSettings),
                                      ReportingHelper.ToString(configPermissions.ChangeGeneralAlarmSettings),
                                      ReportingHelper.ToString(configPermissions.ConfigureResourceManager),
                                      ReportingHelper.ToString(configPermissions.ConfigureUserGroups),
                                      ReportingHelper.ToString(configPermissions.ConfigureUsers),
                                      ReportingHelper.ToString(configPermissions.ConfigureEnterpriseUsers),
                                      ReportingHelper.ToString(configPermissions.CallActivationManager),
                                      ReportingHelper.ToString(configPermissions.CallExportImportConfiguration),
                                      ReportingHelper.ToString(configPermissions.ExportDeviceInformationForOpc),
                                      ReportingHelper.ToString(configPermissions.CallInitialDeviceScan),
                                      ReportingHelper.ToString(configPermissions.CallProtectDevicesWithDefaultPassword),
                                      ReportingHelper.ToString(configPermissions.ChangeIpConfiguration),
                                      ReportingHelper.ToString(configPermissions.ShowScriptEditor),
                                      ReportingHelper.ToString(configPermissions.CallResourceConverter),
                                      ReportingHelper.ToString(configPermissions.CallRrasConfiguration),
                                      ReportingHelper.ToString(configPermissions.ShowLicenseManager),
                                      ReportingHelper.ToString(configPermissions.ChangeSnmpSettings),
                                      ReportingHelper.ToString(configPermissions.ShowOptions),
                                      ReportingHelper.ToString(configPermissions.ChangeRemoteAccessSettings),
                                      ReportingHelper.ToString(configPermissions.ConfigPermissionsReports),
                                      ReportingHelper.ToString(configPermissions.ExportToCsvFile)
                                  });
                }
            }

            // The report title is the same resource used as the first header cell.
            return new ReportData(Resource.ConfigClientPermissionsReportTitle, table, ColNames);
        }
    }
}

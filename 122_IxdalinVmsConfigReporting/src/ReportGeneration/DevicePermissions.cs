/*
 * Builds the device permissions report: for each user group, one row per device permission, all
 * inside a reporting-data session that is disposed when Generate returns or throws. Camera
 * permissions fill all 15 columns. Any other device permission fills only group, device, location
 * and access, so its row is shorter than the header.
 */
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Vms.Config.Reporting.Resources;
using Ixdalin.Vms.Config.UserAccessManagement.Reporting;
using ObjectRepository.Packages.UserManagement;

namespace Ixdalin.Vms.Config.Reporting.ReportGeneration
{
    internal class DevicePermissions : IReportGenerator
    {
        /// <summary>
        /// Fifteen headers, in the same order as the cells of the camera row below.
        /// </summary>
        private static readonly string[] ColNames = {
        Resource.ColNamesDevicePermissionsGroupName,
        Resource.ColNamesDevicePermissionsDevice,
        Resource.ColNamesDevicePermissionsLocation,
        Resource.ColNamesDevicePermissionsAccess,
        Resource.ColNamesDevicePermissionsLiveVideo,
        Resource.ColNamesDevicePermissionsLiveAudio,
        Resource.ColNamesDevicePermissionsManualRecording,
        Resource.ColNamesDevicePermissionsPlaybackVideo,
        Resource.ColNamesDevicePermissionsPlaybackAudio,
        Resource.ColNamesDevicePermissionsTextData,
        Resource.ColNamesDevicePermissionsExport,
        Resource.ColNamesDevicePermissionsPTZ,
        Resource.ColNamesDevicePermissionsAux,
        Resource.ColNamesDevicePermissionsSetPresets,
        Resource.ColNamesDevicePermissionsReferenceImage};

        public ReportData Generate(ReportParameters parameters)
        {
            using (parameters.UserReportingDataProvider.OpenSession())
            {
                var reportProgressNotifier = parameters.ReportProgressNotifier;
                var rows = new List<IEnumerable<string>>();

                // Groups are listed first so the progress total is known, and progress is reported
                // with a zero-based index per group.
                var userGroups = ReportingHelper.RetrieveDevicePermissionsGroups(parameters.CurrentBroker).ToList();
                reportProgressNotifier.SetTotalItemsCount(userGroups.Count);
                var progressIndex = 0;

                foreach (var currentTreeGroup in userGroups)
                {
                    parameters.ReportProgressNotifier.CancellationToken.ThrowIfCancellationRequested();
                    reportProgressNotifier.ReportProgress(progressIndex++);

                    // Each group's permissions are put in a list before the loop. Cancellation is
                    // checked again per permission, so a cancel also takes effect inside a large
                    // group.
                    foreach (var devicePermission in parameters.UserReportingDataProvider.RetrieveDevicePermissionsReportingData(currentTreeGroup).ToList())
                    {
                        reportProgressNotifier.CancellationToken.ThrowIfCancellationRequested();
                        // Only the camera permission type carries the per-feature flags, hence the
                        // split into long and short rows.
                        if (devicePermission is CameraPermissionsReportingDto cameraPermission)
                        {
                            // The PTZ cell is true when either the PTZ or the ROI permission is
                            // held, and the text data cell shows the metadata permission.
                            rows.Add(
                                new[]
                                {
                                    currentTreeGroup.DisplayName,
                                    devicePermission.DisplayName,
                                    devicePermission.LocationName,
                                    ReportingHelper.ToString(devicePermission.HasAccessPermission),
                                    ReportingHelper.ToString(cameraPermission.HasLivePermission),
                                    ReportingHelper.ToString(cameraPermission.HasLiveAudioPermission),
                                    ReportingHelper.ToString(cameraPermission.HasManualAlarmRecordingPermission),
                                    ReportingHelper.ToString(cameraPermission.HasPlaybackPermission),
                                    ReportingHelper.ToString(cameraPermission.HasPlaybackAudioPermission),
                                    ReportingHelper.ToString(cameraPermission.HasMetadataPermission),
                                    ReportingHelper.ToString(cameraPermission.HasExportPermission),
                                    ReportingHelper.ToString(cameraPermission.HasPtzPermission || cameraPermission.HasRoiPermission),
                                    ReportingHelper.ToString(cameraPermission.HasPtzAuxPermission),
                                    ReportingHelper.ToString(cameraPermission.HasPtzPresetsPermission),
                                    ReportingHelper.ToString(cameraPermission.HasReferenceImagePermission)
                                });
                        }
                        else
                        {
                            // The eleven camera-only columns are absent from this row rather than
                            // empty.
                            rows.Add(
                                new[]
                                {
                                    currentTreeGroup.DisplayName,
                                    devicePermission.DisplayName,
                                    devicePermission.LocationName,
                                    ReportingHelper.ToString(devicePermission.HasAccessPermission)
                                });
                        }
                    }
                }

                return new ReportData(Resource.DevicePermissionsTabTitle, rows, ColNames);
            }
        }
    }
}

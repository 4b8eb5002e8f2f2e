/*
 * Handles export requests for camera recordings: it checks the caller, then hands the work to the
 * shared archive exporter. CameraExport runs a fixed chain of checks before it converts the
 * request into ExportParameters and starts the export. The chain is the auth context, the export
 * right for the chosen format, a non-empty camera list, Owner then ReportAccess filtering of the
 * cameras, and the time range against the logon schedule. Exporter exceptions are translated into
 * service faults. Both result queries go through one generic helper, so the legacy and safe result
 * shapes share the same group and user visibility rules.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using log4net;

using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Utilities;
using Ixdalin.Vms.Backend.CentralServer.WcfServices.DeviceControlService.Permissions;
using Ixdalin.Vms.Backend.CentralServer.WcfServices.DeviceControlService.Resources;
using Ixdalin.Vms.Shared.Export;
using Ixdalin.Vms.Shared.ScheduleManagerService;
using Ixdalin.Vms.Shared.UserService;
using Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess;
using Ixdalin.Vms.Shared.WebServices.Contracts.DeviceControl;
using Ixdalin.Vms.Shared.WebServices.Contracts.Shared;

using AuthorizationContext = Ixdalin.Vms.Shared.WebServices.Contracts.Shared.AuthorizationContext;
using DriveDescription = Ixdalin.Vms.Shared.WebServices.Contracts.DeviceControl.DriveDescription;
using ExportResult = Ixdalin.Vms.Shared.WebServices.Contracts.DeviceControl.ExportResult;
using ExportStateInfo = Ixdalin.Vms.Shared.WebServices.Contracts.DeviceControl.ExportStateInfo;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.DeviceControlService.Controllers
{
    internal class ExportsController : BaseController, IExportsController
    {
        /// <summary>
        /// Passed as SplitSizeMb on every export built by ConvertExportSettingToExportParameters;
        /// the request has no field to change it.
        /// </summary>
        private const uint DefaultSplitSizeMb = 640;
        private static readonly log4net.ILog Logger = log4net.LogManager.GetLogger(typeof (ExportsController));
        /// <summary>
        /// Format templates for the error log in CameraExport's catch-all handler; the native-only
        /// part is appended after the common part, so its lines are indented to continue the same
        /// block.
        /// </summary>
        private const string ExportDetails =
            "\r\nExport details:\r\n    Name: {0}\r\n    TargetDirectory: {1}\r\n    ExportType: {2}\r\n    ZipArchive: {3}\r\n";
        private const string NativeExportDetails = "    IncludePlayer: {0}\r\n    Encrypted: {1}\r\n";

        private readonly IArchiveExporter archiveExporter;
        private readonly ISchedule logonSchedule;
        private readonly IUserPermissions userPermissions;

        internal ExportsController(DeviceControlServiceExceptionsProvider exceptionsProvider, DeviceControlServiceHelperProvider helperProvider, PermissionsValidator permissionsValidator, ISchedule logonSchedule, IArchiveExporter archiveExporter, IUserPermissions userPermissions)
            : base(exceptionsProvider, helperProvider, permissionsValidator)
        {
            this.archiveExporter             = archiveExporter;
            this.logonSchedule               = logonSchedule;
            this.userPermissions             = userPermissions;
        }

        /// <summary>
        /// Returns the exporter's ID for the started export. Every failed check throws a service
        /// fault, so a successful call exports only the cameras that survived both permission
        /// filters.
        /// </summary>
        public Guid CameraExport(ExportSetting exportSetting)
        {
            ValidateContextOrThrow(exportSetting.AuthContext);
            // Native exports need the ExportVideo right; any other export type needs
            // ExportVideoToNonNativeFormat.
            ValidateExportPermissionsOrThrow(exportSetting.AuthContext, exportSetting.ExportType == ExportTypeEx.Native);

            if (!DeviceControlServiceParametersValidator.ValidateIds(exportSetting.CameraIds))
            {
                throw ExceptionsProvider.GetInvalidArgumentException("cameraIds", "List with camera IDs could not be 'null' or empty.");
            }

            var userName = HelperProvider.GetFullUserName(exportSetting.AuthContext);
            // The Owner filter runs first, so a caller who cannot see any listed camera gets an
            // entity-access fault rather than an authorization fault. Example: three requested IDs
            // of which one is visible continue with that one ID.
            var permittedCameraIds =
                PermissionsValidator.GetPermittedCameraIds(exportSetting.CameraIds, exportSetting.AuthContext, Directive.Owner)
                    .ToArray();
            if (permittedCameraIds.Length == 0)
            {
                throw ExceptionsProvider.GetEntityAccessException(Resource.AllCamerasAccessDenied,
                    exportSetting.AuthContext);
            }

            // Narrows the visible cameras to those with ReportAccess; an empty result here is
            // reported as an authorization fault that names the user.
            permittedCameraIds = PermissionsValidator.GetPermittedCameraIds(permittedCameraIds, exportSetting.AuthContext,
                    Directive.ReportAccess).ToArray();
            if (permittedCameraIds.Length == 0)
            {
                throw ExceptionsProvider.GetAuthorizationException(
                    $"User ('{userName}') has no permission. Export is denied for all cameras.", exportSetting.AuthContext);
            }

            // The whole requested span is checked as one range against the user permissions and
            // logon schedule, with no per-camera split, so a denied range rejects the export for
            // every camera.
            var rangesPermissionsValidator = new RangesPermissionsValidator(userPermissions, logonSchedule);
            var dateTimeRange = new DateTimeRangeUtc { StartTimeUtc = exportSetting.StartUtc, EndTimeUtc = exportSetting.EndUtc };
            if (!rangesPermissionsValidator.AreRangesAuthorized(new[] { dateTimeRange }))
            {
                throw ExceptionsProvider.GetAuthorizationException(
                    $"User ('{userName}') has no permission. Time ranges are denied for all cameras.", exportSetting.AuthContext);
            }

            // Everything after the checks is wrapped so exporter exceptions become service faults
            // by type; the general Exception handler comes last and catches whatever the specific
            // handlers miss.
            try
            {
                var exportParameters = ConvertExportSettingToExportParameters(exportSetting);
                // Replaces the camera list that the conversion built from all requested IDs with
                // the permitted subset only; without this line, cameras denied above would be
                // exported.
                exportParameters.CamerasAndRanges = CreateExportCameraAndRanges(permittedCameraIds, exportSetting.StartUtc, exportSetting.EndUtc);
                return archiveExporter.ExportRecordings(exportParameters, null, null);
            }
            catch (ArgumentException ae)
            {
                throw ExceptionsProvider.GetInvalidArgumentException(ae.ParamName, ae.Message);
            }
            catch (InvalidOperationException ioe)
            {
                throw ExceptionsProvider.GetDeviceControlException(ioe.Message);
            }
            catch (ArchiveExporterException aee)
            {
                // The exporter's own error type is converted into a matching fault type, so
                // clients can tell failure reasons apart.
                throw
                    ExceptionsProvider.GetDeviceControlException(aee.Message,
                        DeviceControlServiceEnumsConverter.ConvertArchiveExporter2DeviceControlFaultType(
                            aee.ArchiveExporterErrorType));
            }
            catch (UnauthorizedAccessException uae)
            {
                throw ExceptionsProvider.GetAuthorizationException(uae.Message, exportSetting.AuthContext);
            }
            catch (Exception e)
            {
                // Exceptions that ExceptionHandler.IsCritical flags are rethrown with their stack
                // intact instead of being wrapped.
                if (ExceptionHandler.IsCritical(e))
                {
                    throw;
                }

                string parameter = string.Format(ExportDetails, exportSetting.Name, exportSetting.TargetPath,
                    exportSetting.ExportType, exportSetting.ZipArchive);
                // For native exports the log also records whether a player is included and whether
                // a password was supplied, as a true/false flag only, never the password text.
                if (exportSetting.ExportType == ExportTypeEx.Native)
                {
                    parameter += string.Format(NativeExportDetails, exportSetting.IncludePlayer,
                        !string.IsNullOrEmpty(exportSetting.EncryptionPassword));
                }
                Logger.ErrorFormat("Exception while exporting: {0}, {1}", e, parameter);
                // Any other failure reaches the client as ExportFailed, carrying the original
                // message.
                throw ExceptionsProvider.GetDeviceControlException(e.Message, DeviceControlFaultType.ExportFailed);
            }
        }

        /// <summary>
        /// Builds minimal parameters, just the export type and the camera ranges for all requested
        /// IDs, and returns the exporter's estimate; only ArgumentException is turned into a fault.
        /// </summary>
        public long EstimateExportSize(ExportSetting exportSetting)
        {
            try
            {
                return archiveExporter.EstimateExportSize(new ExportParameters
                {
                    ExportType = DeviceControlServiceEnumsConverter.ConvertExportTypeEx2ExportType(exportSetting.ExportType),
                    CamerasAndRanges = CreateExportCameraAndRanges(exportSetting.CameraIds, exportSetting.StartUtc, exportSetting.EndUtc)
                }, null);
            }
            catch (ArgumentException ex)
            {
                throw ExceptionsProvider.GetInvalidArgumentException(ex.ParamName, ex.Message);
            }
        }

        /// <summary>
        /// Returns false both when the export ID is unknown and when the caller may not cancel it.
        /// A caller may cancel when its group matches the group that started the export, or when it
        /// is the authenticated session group; with a null context the group check is skipped and
        /// the exporter's answer is returned.
        /// </summary>
        public bool CancelExport(Guid exportId, AuthorizationContext authContext)
        {
            ValidateContextOrThrow(authContext);

            // Looks up the single export with no date bounds and false as the last argument,
            // taking the first match or null.
            var result = archiveExporter.GetExportResults(new[] { exportId }, null, null, false).FirstOrDefault();
            if (result == null)
            {
                return false;
            }

            var check = true;
            if (authContext != null)
            {
                check = authContext.UserGroupId == result.UserGroupId || HelperProvider.AuthenticatedSessionGroup.Id == authContext.UserGroupId;
            }

            return check && archiveExporter.CancelExport(exportId);
        }

        public ExportStateInfo[] GetExportStates(Guid[] exportIds)
        {
            try
            {
                // Exporter states are mapped one-for-one to contract objects; an ArgumentException
                // raised by the exporter becomes an invalid-argument fault.
                return Array.ConvertAll(archiveExporter.GetExportStates(exportIds), DeviceControlServiceFactory.CreateExportStateInfo);
            }
            catch (ArgumentException ex)
            {
                throw ExceptionsProvider.GetInvalidArgumentException(ex.ParamName, ex.Message);
            }
        }

        [Obsolete("Use GetSafeExportResults instead.")]
        public ExportResult[] GetExportResults(Guid[] exportIds, DateTime? initiatedAfter, DateTime? initiatedBefore, AuthorizationContext authContext)
        {
            // Applies the same filtering as GetSafeExportResults; only the result converter
            // differs.
            return GetExportResultsInternal(exportIds, initiatedAfter, initiatedBefore, authContext, DeviceControlServiceFactory.CreateExportResult, r => r.AuthorizationContext);
        }

        public SafeExportResult[] GetSafeExportResults(Guid[] exportIds, DateTime? initiatedAfter, DateTime? initiatedBefore, AuthorizationContext authContext)
        {
            return GetExportResultsInternal(exportIds, initiatedAfter, initiatedBefore, authContext, DeviceControlServiceFactory.CreateSafeExportResult, r => r.AuthorizationContext);
        }

        public DriveDescription[] GetAvailableDrives()
        {
            return Array.ConvertAll(archiveExporter.GetAvailableDrives(), DeviceControlServiceFactory.CreateDriveDescription);
        }

        /// <summary>
        /// The wording of the description depends on the flag; for example, a non-native export is
        /// described as "export video of cameras [in non-native format]".
        /// </summary>
        private void ValidateExportPermissionsOrThrow(AuthorizationContext authContext, bool isExportNative)
        {
            PermissionsValidator.ValidateOperatingPermissionsOrThrow(authContext,
                d => isExportNative ? d.ExportVideo : d.ExportVideoToNonNativeFormat,
                "export video of cameras [in " + (isExportNative ? "" : "non-") + "native format]");
        }

        /// <summary>
        /// Fetches results from the exporter, converts each one with converter, then filters them
        /// by the caller's visibility. authorizationContextGetter reads the context stored on each
        /// converted result, so the same rules apply to both result types.
        /// </summary>
        private T[] GetExportResultsInternal<T>(Guid[] exportIds, DateTime? initiatedAfter, DateTime? initiatedBefore,
            AuthorizationContext authContext, Converter<Ixdalin.Vms.Shared.Export.ExportResult, T> converter, Func<T, AuthorizationContext> authorizationContextGetter)
        {
            // True only for a non-null, zero-length user name, and forwarded as the exporter's
            // fourth argument; null and non-empty names both give false.
            var isUserNameEmptyString = authContext != null && authContext.UserName != null && authContext.UserName.Length == 0;
            var exportResults = Array.ConvertAll(
                archiveExporter.GetExportResults(exportIds, initiatedAfter, initiatedBefore, isUserNameEmptyString),
                converter);

            // A null context returns every result unfiltered.
            if (authContext != null)
            {
                // Callers with an empty group ID or the admin group ID see results of all groups.
                // Other callers keep only results whose stored group equals theirs, and results
                // with no stored context are dropped because the null-conditional yields null.
                if (authContext.UserGroupId != Guid.Empty && authContext.UserGroupId != HelperProvider.AdminGroupId)
                {
                    exportResults =
                        exportResults.Where(
                            exportResult => authorizationContextGetter(exportResult)?.UserGroupId == authContext.UserGroupId)
                            .ToArray();
                }
                // When a user name is given, results are further narrowed to that user, compared
                // case-insensitively, so "Operator" matches "operator"; the group and user filters
                // can both apply.
                if (!string.IsNullOrEmpty(authContext.UserName))
                {
                    exportResults =
                        exportResults.Where(
                            exportResult =>
                                string.Compare(authContext.UserName,
                                    authorizationContextGetter(exportResult)?.UserName, true,
                                    CultureInfo.GetCultureInfo("")) == 0).ToArray();
                }
            }

            return exportResults;
        }

        /// <summary>
        /// Resolves each ID to its camera data object through HelperProvider and pairs them all
        /// with the same start and end times.
        /// </summary>
        public ExportCameraAndRanges[] CreateExportCameraAndRanges(Guid[] cameraIds, DateTime startUtc, DateTime endUtc)
        {
            return
                DeviceControlServiceFactory.CreateExportCameraAndRanges(
                    cameraIds.Select(HelperProvider.GetCameraDataObject).ToArray(), startUtc, endUtc);
        }

        /// <summary>
        /// Maps the contract request to exporter parameters. User name and group come from
        /// HelperProvider rather than straight from the raw context. The camera list built here
        /// covers all requested IDs, and CameraExport replaces it afterwards.
        /// </summary>
        private ExportParameters ConvertExportSettingToExportParameters(ExportSetting exportSetting)
        {
            var userName = HelperProvider.GetUserName(exportSetting.AuthContext);
            var userGroupId = HelperProvider.GetUserGroupId(exportSetting.AuthContext);
            var authContext = new Ixdalin.Vms.Shared.Export.AuthorizationContext { UserName = userName, UserGroupId = userGroupId };

            return new ExportParameters
            {
                AuthContext = authContext,
                ExportType = DeviceControlServiceEnumsConverter.ConvertExportTypeEx2ExportType(exportSetting.ExportType),
                TargetDirectory = exportSetting.TargetPath,
                Name = exportSetting.Name,
                CamerasAndRanges = CreateExportCameraAndRanges(exportSetting.CameraIds, exportSetting.StartUtc, exportSetting.EndUtc),
                IncludePlayer = exportSetting.IncludePlayer,
                DriveHandling = DeviceControlServiceEnumsConverter.ConvertDriveHandling(exportSetting.DriveHandling),
                Comment = exportSetting.Comment,
                Password = exportSetting.EncryptionPassword,
                ZipArchive = exportSetting.ZipArchive,
                ExcludeAudio = exportSetting.ExcludeAudio,
                SplitSizeMb = DefaultSplitSizeMb
            };
        }
    }
}

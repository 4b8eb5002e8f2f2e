/*
 * Declares the export operations the service forwards to: starting, sizing and cancelling camera
 * exports, reading their states and results, and listing drives.
 */
using System;
using Ixdalin.Vms.Shared.WebServices.Contracts.DeviceControl;
using AuthorizationContext = Ixdalin.Vms.Shared.WebServices.Contracts.Shared.AuthorizationContext;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.DeviceControlService.Controllers
{
    /// <summary>
    /// The export operations of the device control service.
    /// </summary>
    internal interface IExportsController
    {
        /// <summary>
        /// Returns the export id that the later state, result and cancel calls take.
        /// </summary>
        Guid CameraExport(ExportSetting exportSetting);

        long EstimateExportSize(ExportSetting exportSetting);

        bool CancelExport(Guid exportId, AuthorizationContext authContext);

        ExportStateInfo[] GetExportStates(Guid[] exportIds);

        /// <summary>
        /// Carries the same Obsolete mark as the service method, so callers get the warning at
        /// either level.
        /// </summary>
        [Obsolete("Use GetSafeExportResults instead.")]
        ExportResult[] GetExportResults(Guid[] exportIds, DateTime? initiatedAfter, DateTime? initiatedBefore, AuthorizationContext authContext);

        SafeExportResult[] GetSafeExportResults(Guid[] exportIds, DateTime? initiatedAfter, DateTime? initiatedBefore, AuthorizationContext authContext);

        DriveDescription[] GetAvailableDrives();
    }
}

using System;

namespace Ixdalin.Vms.Shared.Export
{
    /// <summary>
    /// Exports the recordings of cameras over time ranges into a target directory, and keeps the
    /// state and result of every export it started.
    /// </summary>
    public interface IArchiveExporter
    {
        /// <summary>
        /// Starts an export and returns its id. The callbacks, where given, report its progress and
        /// its end.
        /// </summary>
        Guid ExportRecordings(ExportParameters parameters, Action<ExportStateInfo> progressCallback, Action<ExportResult> finishedCallback);

        /// <summary>
        /// The size in bytes an export of these cameras and ranges would take.
        /// </summary>
        long EstimateExportSize(ExportParameters parameters, Action<ExportStateInfo> progressCallback);

        bool CancelExport(Guid exportId);

        ExportStateInfo[] GetExportStates(Guid[] exportIds);

        /// <summary>
        /// The results of the given exports (all when null) initiated in the given span; with
        /// includeWithoutUserName the exports started for no user are included.
        /// </summary>
        ExportResult[] GetExportResults(Guid[] exportIds, DateTime? initiatedAfter, DateTime? initiatedBefore, bool includeWithoutUserName);

        DriveDescription[] GetAvailableDrives();
    }
}

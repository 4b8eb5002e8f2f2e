namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.DeviceControlService.Export
{
    using Ixdalin.Utilities;
    using Ixdalin.Vms.Shared.WebServices.Contracts.LogbookSearch;

    /// <summary>
    /// How an export of logbook entries ended (the logbook search fault codes of the same names).
    /// </summary>
    public enum LogbookExportResult
    {
        Success = 0,
        NoResult,
        RejectedTimeRange,
        RejectedSearchPattern,
        FileAccessDenied,
        TaskQueueFull,
        Running,
        InsufficientRights,
    }

    /// <summary>
    /// Writes the logbook entries of a search into a CSV file.
    /// </summary>
    public interface ILogbookExporter
    {
        LogbookExportResult ExportLogbookEntriesToCsvFile(SearchParameter searchParameter, string fileName);
    }

    /// <summary>
    /// The folders exports may be written to: throws UnauthorizedAccessException for any other.
    /// </summary>
    public interface IWhitelistProvider
    {
        void DemandExportsAccess(string directory, IMediator mediator);
    }
}

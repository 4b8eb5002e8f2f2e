using System;
using Ixdalin.Vms.Shared.Communication.Client;
using Ixdalin.Vms.Shared.WebServices.Contracts;
using System.Threading;
using System.Threading.Tasks;
using Ixdalin.Vms.Shared.WebServices.Contracts.LogbookDataErasure;

namespace Ixdalin.Vms.Frontend.OpClient.LogbookSearchService;

/// <summary>
/// Erases removable logbook content through the central server and reports the job's progress to a
/// callback.
/// </summary>
public interface ILogbookDataErasureClient
{
    /// <summary>
    /// Erases the removable contents of the specified logbook entries and polls the
    /// erasing job's status until the job is no longer running.
    /// </summary>
    /// <param name="logbookItemIds">The log book entry ids.</param>
    /// <param name="statusCallback">Delegate to get the asynchronous job's status.</param>
    /// <param name="cancellationToken">The CancellationToken to stop the polling.</param>
    Task EraseAndObserveStatusAsync(
        long[] logbookItemIds,
        Action<DataErasureJobState, long[], string> statusCallback,
        CancellationToken cancellationToken);

    /// <summary>
    /// Gets the status of an erasing job.
    /// </summary>
    /// <param name="session">The Remote-Service session.</param>
    DataErasureJobState GetErasureStatus(ISession<ILogbookDataErasureService> session);

    /// <summary>
    /// Gets the text that replaces erased data.
    /// </summary>
    /// <param name="session">The Remote-Service session.</param>
    string GetDataErasedText(ISession<ILogbookDataErasureService> session);
}

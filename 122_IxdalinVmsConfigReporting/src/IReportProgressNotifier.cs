/*
 * Lets report generation announce its item total, report processed counts and observe
 * cancellation.
 */
using System.Threading;

namespace Ixdalin.Vms.Config.Reporting
{
    internal interface IReportProgressNotifier
    {
        void SetTotalItemsCount(int totalItemsCount);
        void ReportProgress(int processedItemsCount);

        CancellationToken CancellationToken { get; }
    }
}

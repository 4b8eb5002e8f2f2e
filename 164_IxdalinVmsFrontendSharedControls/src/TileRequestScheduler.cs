/*
 * Runs tile requests in batches, with each new batch cancelling the previous one. A batch waits 30
 * ms, then four workers drain a shared queue of request delegates.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Ixdalin.Vms.Frontend.Shared.Controls.MapControl
{
    public class TileRequestScheduler : ITileRequestScheduler
    {
        private static readonly TimeSpan DelayBeforeRequests = TimeSpan.FromMilliseconds(30);
        private const int ParallelTasks = 4;
        private TileBatchRequest currentBatch;

        public async Task RunAsync(IEnumerable<Func<Task>> requests)
        {
            // Cancelling only stops the old batch from starting further requests. A request
            // already running finishes normally, because it receives no token.
            currentBatch?.Cancel();
            currentBatch = new TileBatchRequest(requests);
            await currentBatch.RunAsync();
        }

        private class TileBatchRequest
        {
            private CancellationTokenSource currentCts;
            private readonly ConcurrentQueue<Func<Task>> currentRequests;

            public TileBatchRequest(IEnumerable<Func<Task>> requests)
            {
                currentRequests = new ConcurrentQueue<Func<Task>>(requests);
            }

            public void Cancel()
            {
                currentCts?.Cancel();
            }

            public async Task RunAsync()
            {
                try
                {
                    using (currentCts = new CancellationTokenSource())
                    {
                        // The short delay lets rapid successive calls cancel a batch before any
                        // request starts. After ConfigureAwait(false), the requests may run off
                        // the caller's context.
                        await Task.Delay(DelayBeforeRequests, currentCts.Token).ConfigureAwait(false);
                        await Task.WhenAll(Enumerable.Range(0, ParallelTasks).Select(s => ProcessRequestAsync(currentCts.Token)).ToArray());
                    }
                }
                catch (OperationCanceledException)
                {
                    // Ignore
                }
                finally
                {
                    currentCts = null;
                }
            }

            private async Task ProcessRequestAsync(CancellationToken cancellationToken)
            {
                // Cancellation is checked only between requests, and a worker stops once the queue
                // is empty. Exceptions from a request propagate out of RunAsync, unless they are
                // OperationCanceledException.
                while (!cancellationToken.IsCancellationRequested)
                {
                    if (!currentRequests.TryDequeue(out var request))
                    {
                        break;
                    }
                    await request();
                }
            }
        }
    }
}

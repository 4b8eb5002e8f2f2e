/*
 * Runs at most one cancellable asynchronous search at a time. SearchAsync records the request,
 * cancels and awaits any running search through CancelCurrentAsync, then starts the new one with a
 * fresh token source. The shared fields always describe the current search, and a version counter
 * lets each call's finally block tell whether it still owns them before resetting them.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using Ixdalin.Utilities;

using log4net;

namespace Ixdalin.Vms.Frontend.OpClient.ForensicSearch.ViewModels
{
    internal class AsyncSearcher<TItem, TResult>
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(AsyncSearcher<,>));

        private CancellationTokenSource cancellationTokenSource;

        private Task<TResult> searchTask;

        private int searchVersion;

        public TItem CurrentRequest { get; private set; }

        public async Task<TResult> SearchAsync(TItem item, Func<CancellationToken, Task<TResult>> func)
        {
            // Incremented before any await, so an older call that resumes later sees a different
            // number. If search A takes 1 and search B takes 2, A's finally compares 1 with 2 and
            // leaves B's fields alone.
            var version = ++this.searchVersion;
            this.CurrentRequest = item;
            await this.CancelCurrentAsync();

            this.cancellationTokenSource = new CancellationTokenSource();
            try
            {
                this.searchTask = func(this.cancellationTokenSource.Token);
                return await this.searchTask;
            }
            finally
            {
                // Runs on success, failure and cancellation, so the searcher ends idle whatever
                // the outcome, unless a newer search has started meanwhile.
                if (version == this.searchVersion)
                {
                    this.searchTask = null;
                    this.CurrentRequest = default(TItem);

                    this.cancellationTokenSource?.Dispose();
                    this.cancellationTokenSource = null;
                }
            }
        }

        public async Task CancelCurrentAsync()
        {
            if (this.cancellationTokenSource != null && this.searchTask != null)
            {
                var task = this.searchTask;
                var localCts = this.cancellationTokenSource;
                // The fields are cleared before awaiting, so a repeated call finds nothing to
                // cancel. The owning SearchAsync finally then sees a null source and disposes
                // nothing twice.
                this.cancellationTokenSource = null;
                this.searchTask = null;
                localCts.Cancel();
                try
                {
                    await task;
                }
                catch (Exception ex) when (!ExceptionHandler.IsCritical(ex))
                {
                    Logger.Warn("Exception during cancellation of a forensic search", ex);
                }
                finally
                {
                    localCts.Dispose();
                }
            }
        }
    }
}

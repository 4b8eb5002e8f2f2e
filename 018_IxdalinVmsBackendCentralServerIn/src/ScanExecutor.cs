/*
 * Runs scan tasks on a PartitionedThreadPool while keeping its own bounded list of pending tasks.
 * AddTask lists a task and queues ThreadRoutine for it; ThreadRoutine runs the scan and removes
 * the task afterwards. Cancel only raises the flag inside the matching task. ShutDown, reached
 * through Dispose, blocks new work, flags every pending task, waits a limited time, and then
 * releases the panels of tasks still listed. syncObject guards pendingTasks.
 */
using System;
using System.Collections.Generic;
using Ixdalin.Vms.Infrastructure.Threading.ThreadPool;
using log4net;

namespace Ixdalin.Vms.Backend.CentralServer.IntrusionPanel.Scan.Imp
{
    /// <summary>
    ///     Class that can execute scans for intrusion panels
    /// </summary>
    internal sealed class ScanExecutor : IDisposable
    {
        #region Private members

        /// <summary>
        /// Passed to the thread pool as its worker count for scans.
        /// </summary>
        private const int DefaultSimultaneouslyRunningScansCount = 1;
        /// <summary>
        /// Limit on pendingTasks. A task counts until its scan finishes, so the limit covers both
        /// waiting and running scans.
        /// </summary>
        private const int DefaultMaxScansInQueueCount = 10;
        /// <summary>
        /// How long ShutDown waits for work already on the pool before it releases panels anyway.
        /// </summary>
        private const int ShutDownTimeoutInMilliseconds = 5000;
        private static readonly ILog Logger = LogManager.GetLogger(typeof(ScanExecutor));

        private readonly PartitionedThreadPool threadPool;
        /// <summary>
        /// Set once by ShutDown and read without the lock in ThreadRoutine, hence volatile.
        /// </summary>
        private volatile bool stopAll;
        private bool disposed;

        private readonly List<ScanTask> pendingTasks = new List<ScanTask>();
        private readonly object syncObject = new Object();

        #endregion

        #region Public methods

        public ScanExecutor()
        {
            threadPool = new PartitionedThreadPool("IntrusionPanelScanWorkerThreads", DefaultSimultaneouslyRunningScansCount);
        }

        /// <summary>
        ///     Adds the new scan task.
        /// </summary>
        /// <param name="task">The task.</param>
        public bool AddTask(ScanTask task)
        {
            lock (syncObject)
            {
                if (Logger.IsDebugEnabled)
                {
                    Logger.DebugFormat("Pending scan tasks: {0}", pendingTasks.Count);
                }

                // Refused when 10 tasks are already pending or shutdown has begun. The caller then
                // still owns the task and must release its panel.
                if (pendingTasks.Count >= DefaultMaxScansInQueueCount || stopAll)
                {
                    return false;
                }

                // The task is listed before it is queued, so Cancel and ShutDown can already find
                // it when the routine starts.
                pendingTasks.Add(task);
            }

            threadPool.QueueUserWorkItem(ThreadRoutine, task);

            return true;
        }

        /// <summary>
        ///     Cancel the specified scan.
        /// </summary>
        /// <param name="scanId">The identifier of scan.</param>
        public bool Cancel(Guid scanId)
        {
            lock (syncObject)
            {
                foreach (var scan in pendingTasks)
                {
                    // Cancellation is cooperative: the task stops at its next check and marks
                    // itself Canceled. A task no longer listed is not found, and false is
                    // returned.
                    if (scan.ScanTaskInfo.ScanResult.ScanId == scanId)
                    {
                        scan.CancelScan();

                        return true;
                    }
                }
            }

            return false;
        }

        #endregion

        #region Private methods

        /// <summary>
        ///     Properly shutdown execution.
        /// </summary>
        private void ShutDown()
        {
            lock (syncObject)
            {
                // Set before the pool is cancelled, so that any routine that still starts skips
                // its scan.
                stopAll = true;

                threadPool.Cancel();

                foreach (var scan in pendingTasks)
                {
                    scan.CancelScan();
                }
            }

            // The wait happens outside the lock because finishing routines need the lock to remove
            // their tasks.
            if (!threadPool.WaitForOutstandingWorkCompleted(ShutDownTimeoutInMilliseconds))
            {
                Logger.ErrorFormat("Scan operation(s) could not be completed in the allotted time {0} ms", ShutDownTimeoutInMilliseconds);
            }

            lock (syncObject)
            {
                // Tasks still listed either never ran or did not finish in time. ReleasePanel
                // returns early if a task has already released its own panel, so calling it here
                // is harmless.
                foreach (ScanTask task in pendingTasks)
                {
                    task.ReleasePanel();
                }

                pendingTasks.Clear();
            }

            threadPool.Dispose();
        }

        /// <summary>
        ///     The thread routine which performs scans.
        /// </summary>
        /// <param name="arg">
        ///     The scan task. If stop was already requested, the scan is not performed.
        /// </param>
        private void ThreadRoutine(object arg)
        {
            var start = DateTime.Now;
            var request = (ScanTask)arg;
            var description = "<panel description should be here>";
            if(request.ScanTaskInfo != null && request.ScanTaskInfo.Panel != null)
                description = String.Format("panel ({0}:{1})", request.ScanTaskInfo.Panel.Host, request.ScanTaskInfo.Panel.Port);

            Logger.InfoFormat("Starting scan task for {0}.", description);
            
            // Once shutdown has started the scan is skipped and the task stays listed, so ShutDown
            // releases its panel.
            if (!stopAll)
            {
                request.DoScan();

                lock (syncObject)
                {
                    // Removed only after DoScan, which releases the panel in its own finally
                    // block.
                    pendingTasks.Remove(request);
                }
            }

            Logger.InfoFormat("Scan task for {0} has been finished. Needed {1} seconds. ({2} tasks remaining).", description, (DateTime.Now - start).TotalSeconds, pendingTasks.Count);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// disposed is set in finally, so a second Dispose does not run ShutDown again.
        /// </summary>
        private void Dispose(bool disposing)
        {
            try
            {
                if (disposed)
                {
                    return;
                }

                if (disposing)
                {
                    ShutDown();
                }
            }
            finally
            {
                disposed = true;
            }
        }

        #endregion
    }
}

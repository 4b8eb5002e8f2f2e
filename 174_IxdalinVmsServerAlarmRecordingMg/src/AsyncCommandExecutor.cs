/*
 * Wraps an OrderedExecution queue of ICmd commands with a bounded capacity and the fail-fast
 * overflow strategy, and runs the commands through its partitioned thread pool. Before each add,
 * it checks the backlog and logs a throttled warning once more than half the capacity is queued.
 * Disposal logs the pool's statistics, waits up to 5 seconds for outstanding work and then
 * disposes the queue.
 */
using System;
using log4net;
using Ixdalin.Vms.Core.CommandExecutor;
using Ixdalin.Vms.Infrastructure.Threading.Async;
using Ixdalin.Vms.Infrastructure.Threading.ThreadPool;
using Ixdalin.Utilities;
namespace Ixdalin.Vms.Server.AlarmRecordingMgr
{
    /// <summary>
    /// Confines asynchronous execution of alarm recording commands to the boundaries of the ThreadPool.
    /// </summary>
    internal class AsyncCommandExecutor : IDisposable
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(AsyncCommandExecutor));
        private readonly OrderedExecution asyncOrderedExecution;
        private readonly string commandProcessorName;
        private readonly int maxItems;
        private readonly TraceAccumulator traceAccumulator = new TraceAccumulator();
        /// <summary>
        /// Initializes a new instance of the <see cref="AsyncCommandExecutor"/> class.
        /// </summary>
        public AsyncCommandExecutor(string name, int maxCommands)
        {
            commandProcessorName = name;
            maxItems = maxCommands;
            asyncOrderedExecution = new OrderedExecution(commandProcessorName, maxItems, QueueOverflowStrategy.FailFast);
        }
        public void EnqueueCommand(ICmd command)
        {
            // Checked before the add, so the count excludes the command being queued.
            CheckQueueCount();
            asyncOrderedExecution.Add(ExecuteCommand, command);
        }
        /// <inheritdoc cref="IDisposable"/>
        public void Dispose()
        {
            ThreadPoolInfo threadPoolInfo = asyncOrderedExecution.PartitionedThreadPool.ThreadPoolInfo;
            Logger.InfoFormat("'{0}' executed {1} commmands (max. queued = {2}, max. execution time = {3} ms, overflows = {4})", commandProcessorName, threadPoolInfo.TotalExecutedWorkItems, threadPoolInfo.MaxWorkItemsQueued, threadPoolInfo.MaximumExecutionTime, threadPoolInfo.TotalQueueOverflows);
            // Waits at most 5000 ms; the queue is disposed even if work is still outstanding, with
            // only a warning logged.
            if(!asyncOrderedExecution.WaitForOutstandingWorkCompleted(5000))
            {
                Logger.WarnFormat("Not all queued alarm recording commands may have finished!");
            }
            asyncOrderedExecution.Dispose();
        }
        /// <summary>
        /// Checks the queue count, tracing the trace accumulator.
        /// </summary>
        private void CheckQueueCount()
        {
            int currentQueuedWorkItems = this.asyncOrderedExecution.PartitionedThreadPool.ThreadPoolInfo.CurrentQueuedWorkItems;
            int count;
            // Example: with maxItems 200 the warning starts at 101 queued items, since integer
            // division gives a threshold of 100. AccumulateTrace, keyed by the executor's name,
            // limits the warning to one log per minute and supplies the count shown in it.
            if (currentQueuedWorkItems > maxItems / 2 && !traceAccumulator.AccumulateTrace(commandProcessorName, TimeSpan.FromMinutes(1d), out count))
            {
                Logger.WarnFormat("{0} commands queued in alarm options queue. Queue size is critical! (Issue occurred {1} times since last trace)!", currentQueuedWorkItems, count);
            }
        }
        private void ExecuteCommand(ICmd command)
        {
            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("Executing command [{0}]. {1} command(s) left in queue.", command, asyncOrderedExecution.PartitionedThreadPool.ThreadPoolInfo.CurrentQueuedWorkItems);
            }
            // Runs on a pool thread, and exceptions from the command are not caught here.
            command.Execute();
        }
    }
}

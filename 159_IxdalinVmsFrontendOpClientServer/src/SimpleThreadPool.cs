using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace Ixdalin.Vms.Frontend.OpClient.ServerManagement
{
    /// <summary>
    /// A simple wrapper for deque threading consume actions in a thread pool like pattern.
    /// There was scenarios where the maximum threads limit was reached and the operation failed.
    /// </summary>
    internal class SimpleThreadPool
    {
        /// <summary>
        /// Run actions in a thread pool
        /// </summary>
        /// <param name="name">Name of the threads.</param>
        /// <param name="maxNumberOfThreads">Max number of threads</param>
        /// <param name="priority">Priority of the threads</param>
        /// <param name="cancellationToken">cancellation token to cancel the task if it has not been finished</param>
        /// <param name="actions">actions to consume</param>
        public static void Run(string name, int maxNumberOfThreads, ThreadPriority priority,
            CancellationToken cancellationToken, IEnumerable<System.Action> actions)
        {
            // Every action is queued and adding is closed before any thread starts, so consumers
            // end once the queue is empty instead of waiting for more.
            var actionCollection = new BlockingCollection<System.Action>();

            foreach (var action in actions)
            {
                actionCollection.Add(action);
            }

            actionCollection.CompleteAdding();

            // Zero or a negative value means one thread per processor.
            if (maxNumberOfThreads <= 0) maxNumberOfThreads = System.Environment.ProcessorCount;
            // Never starts more threads than there are actions; an empty sequence starts none.
            var numberOfTreads = System.Math.Min(maxNumberOfThreads, actionCollection.Count);
            for (var i = 0; i < numberOfTreads; i++)
            {
                // Run returns without waiting, and the threads are background threads, so work
                // still queued is dropped when the process exits.
                var thread = new Thread(() =>
                {
                    try
                    {
                        // Cancellation stops the taking of further actions, but an action already
                        // running is not interrupted. An exception thrown by an action other than
                        // a cancellation is not caught here.
                        foreach (var action in actionCollection.GetConsumingEnumerable(cancellationToken))
                        {
                            action();
                        }
                    }
                    catch (System.OperationCanceledException)
                    {
                    }
                })
                {
                    Name = name + "." + i,
                    Priority = priority,
                    IsBackground = true
                };
                thread.Start();
            }
        }
    }
}

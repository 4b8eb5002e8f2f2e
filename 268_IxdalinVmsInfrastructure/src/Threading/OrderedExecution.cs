using System;
using Ixdalin.Vms.Infrastructure.Threading.ThreadPool;

namespace Ixdalin.Vms.Infrastructure.Threading.Async
{
    /// <summary>
    /// Runs the actions added to it one after another, in the order added, on a thread of its own.
    /// </summary>
    public class OrderedExecution : IDisposable
    {
        public OrderedExecution(string name)
        {
            PartitionedThreadPool = new PartitionedThreadPool(name, 1);
        }

        /// <summary>As above, with a queue of at most maxQueueLength actions and what happens past it.</summary>
        public OrderedExecution(string name, int maxQueueLength, QueueOverflowStrategy overflowStrategy)
        {
            PartitionedThreadPool = new PartitionedThreadPool(name, 1, new ThreadPoolPolicy(new ThreadPoolQueuePolicy(maxQueueLength, overflowStrategy)));
        }

        public PartitionedThreadPool PartitionedThreadPool { get; }

        public bool WaitForOutstandingWorkCompleted(int millisecondsTimeout)
        {
            return PartitionedThreadPool.WaitForOutstandingWorkCompleted(millisecondsTimeout);
        }

        public void Add(Action action)
        {
            PartitionedThreadPool.QueueUserWorkItem(action);
        }

        public void Add<T>(Action<T> action, T argument)
        {
            PartitionedThreadPool.QueueUserWorkItem(() => action(argument));
        }

        public void Add<T1, T2>(Action<T1, T2> action, T1 argument1, T2 argument2)
        {
            PartitionedThreadPool.QueueUserWorkItem(() => action(argument1, argument2));
        }

        /// <summary>Drops the actions not yet started.</summary>
        public void Cancel()
        {
            PartitionedThreadPool.Cancel();
        }

        public void Dispose()
        {
            PartitionedThreadPool.Dispose();
        }
    }
}

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Ixdalin.Vms.Infrastructure.Threading.ThreadPool
{
    /// <summary>
    /// The statistics of a thread pool: its name, the most work items queued at once, the longest a work item ran
    /// (milliseconds) and how many were run.
    /// </summary>
    public class ThreadPoolInfo
    {
        public string ThreadPoolName { get; internal set; }
        public int MaxWorkItemsQueued { get; internal set; }
        public long MaximumExecutionTime { get; internal set; }
        public long TotalExecutedWorkItems { get; internal set; }
    }

    /// <summary>
    /// A named pool of its own worker threads running queued work items in queue order.
    /// </summary>
    public class PartitionedThreadPool : IDisposable
    {
        private readonly Queue<Action> queue = new Queue<Action>();
        private readonly List<Thread> threads = new List<Thread>();
        private bool disposed;
        private int running;

        public PartitionedThreadPool(string name, int threadCount)
        {
            ThreadPoolInfo = new ThreadPoolInfo { ThreadPoolName = name };
            for (int i = 0; i < threadCount; i++)
            {
                var thread = new Thread(Run) { IsBackground = true, Name = name + "#" + i };
                threads.Add(thread);
                thread.Start();
            }
        }

        public ThreadPoolInfo ThreadPoolInfo { get; }

        public void QueueUserWorkItem(Action workItem)
        {
            lock (queue)
            {
                if (disposed)
                {
                    throw new ObjectDisposedException(ThreadPoolInfo.ThreadPoolName);
                }
                queue.Enqueue(workItem);
                ThreadPoolInfo.MaxWorkItemsQueued = Math.Max(ThreadPoolInfo.MaxWorkItemsQueued, queue.Count);
                Monitor.PulseAll(queue);
            }
        }

        public void QueueUserWorkItem(WaitCallback callback, object state)
        {
            QueueUserWorkItem(() => callback(state));
        }

        /// <summary>Waits until no work item is queued or running; false when the timeout (ms, -1 infinite) passes first.</summary>
        public bool WaitForOutstandingWorkCompleted(int millisecondsTimeout)
        {
            var watch = Stopwatch.StartNew();
            lock (queue)
            {
                while (queue.Count > 0 || running > 0)
                {
                    int left = millisecondsTimeout < 0 ? Timeout.Infinite : millisecondsTimeout - (int)watch.ElapsedMilliseconds;
                    if (millisecondsTimeout >= 0 && left <= 0 || !Monitor.Wait(queue, left))
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>Drops the work items not yet started.</summary>
        public void Cancel()
        {
            lock (queue)
            {
                queue.Clear();
                Monitor.PulseAll(queue);
            }
        }

        public void Dispose()
        {
            lock (queue)
            {
                disposed = true;
                queue.Clear();
                Monitor.PulseAll(queue);
            }
        }

        private void Run()
        {
            while (true)
            {
                Action workItem;
                lock (queue)
                {
                    while (queue.Count == 0 && !disposed)
                    {
                        Monitor.Wait(queue);
                    }
                    if (disposed)
                    {
                        return;
                    }
                    workItem = queue.Dequeue();
                    running++;
                }
                var watch = Stopwatch.StartNew();
                try
                {
                    workItem();
                }
                catch (Exception e)
                {
                    Trace.TraceError("{0}: work item failed: {1}", ThreadPoolInfo.ThreadPoolName, e);
                }
                lock (queue)
                {
                    ThreadPoolInfo.MaximumExecutionTime = Math.Max(ThreadPoolInfo.MaximumExecutionTime, watch.ElapsedMilliseconds);
                    ThreadPoolInfo.TotalExecutedWorkItems++;
                    running--;
                    Monitor.PulseAll(queue);
                }
            }
        }
    }
}

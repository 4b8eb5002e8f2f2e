/*
 * Runs queued actions on background worker threads the constructor creates, and coordinates
 * everything through one lock on the queue. QueueUserWorkItem enqueues and pulses. Each worker in
 * Run waits for work, dequeues under the lock, runs the item outside it, then decrements the
 * running count and pulses again so waiters recheck. An optional queue policy caps the queue
 * length: at the cap a new item is refused with an exception (FailFast) or logged and enqueued
 * anyway. PauseDequeueing holds workers back until WaitForOutstandingWorkCompleted(timeout, true)
 * releases them, while Cancel and Dispose drop the items not yet started.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Ixdalin.Vms.Infrastructure.Threading;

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
        /// <summary>
        /// Counts only items waiting in the queue, not the ones running.
        /// </summary>
        public int CurrentQueuedWorkItems { get; internal set; }
        public int MaxConcurrentWorkers { get; internal set; }
        /// <summary>
        /// Counts every attempt made at or past the cap, including those FailFast refused.
        /// </summary>
        public long TotalQueueOverflows { get; internal set; }
    }

    /// <summary>
    /// A named pool of its own worker threads running queued work items in queue order.
    /// </summary>
    public class PartitionedThreadPool : IDisposable
    {
        /// <summary>
        /// The queue is also the lock and signal object guarding disposed, paused, running and the
        /// statistics.
        /// </summary>
        private readonly Queue<Action> queue = new Queue<Action>();
        private readonly List<Thread> threads = new List<Thread>();
        private readonly ThreadPoolPolicy policy;
        private bool disposed;
        private bool paused;
        /// <summary>
        /// The number of items executing right now; the wait methods combine it with the queue
        /// count to decide that the pool is idle.
        /// </summary>
        private int running;

        public PartitionedThreadPool(string name, int threadCount) : this(name, threadCount, null)
        {
        }

        /// <summary>A pool whose queue follows the policy: past its length new work is refused (FailFast) or taken
        /// with a warning (AcceptNewWithWarning).</summary>
        public PartitionedThreadPool(string name, int threadCount, ThreadPoolPolicy policy)
        {
            this.policy = policy;
            ThreadPoolInfo = new ThreadPoolInfo { ThreadPoolName = name };
            for (int i = 0; i < threadCount; i++)
            {
                // Background threads do not keep the process alive; with name "Rec" and two
                // threads they are named "Rec#0" and "Rec#1".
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
                var queuePolicy = policy?.QueuePolicy;
                // The check runs before the enqueue: with MaxQueueLength 10 and 10 items queued,
                // an 11th throws, or under AcceptNewWithWarning is added, making 11.
                if (queuePolicy != null && queue.Count >= queuePolicy.MaxQueueLength)
                {
                    ThreadPoolInfo.TotalQueueOverflows++;
                    if (queuePolicy.OverflowStrategy == QueueOverflowStrategy.FailFast)
                    {
                        throw new InvalidOperationException(ThreadPoolInfo.ThreadPoolName + ": queue is full");
                    }
                    Trace.TraceWarning("{0}: {1} work items queued", ThreadPoolInfo.ThreadPoolName, queue.Count);
                }
                queue.Enqueue(workItem);
                ThreadPoolInfo.CurrentQueuedWorkItems = queue.Count;
                ThreadPoolInfo.MaxWorkItemsQueued = Math.Max(ThreadPoolInfo.MaxWorkItemsQueued, queue.Count);
                // PulseAll wakes idle workers and also any thread blocked in a wait method.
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
                    // The remaining budget shrinks with elapsed time: with a 500 ms timeout and
                    // 120 ms gone, the next wait lasts at most 380 ms. Queued items held back by a
                    // pause still count as outstanding here.
                    int left = millisecondsTimeout < 0 ? Timeout.Infinite : millisecondsTimeout - (int)watch.ElapsedMilliseconds;
                    if (millisecondsTimeout >= 0 && left <= 0 || !Monitor.Wait(queue, left))
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void QueueUserWorkItem(WaitCallback workItem)
        {
            // The callback receives null as its state.
            QueueUserWorkItem(() => workItem(null));
        }

        /// <summary>Drops the work items not yet started.</summary>
        public void Cancel()
        {
            lock (queue)
            {
                queue.Clear();
                ThreadPoolInfo.CurrentQueuedWorkItems = 0;
                Monitor.PulseAll(queue);
            }
        }

        /// <summary>Stops starting queued work items and waits up to the timeout (ms, -1: no limit) for the running
        /// ones to end; false when they did not end in time.</summary>
        public bool PauseDequeueing(int timeout)
        {
            lock (queue)
            {
                // Set under the lock so no worker dequeues after this; items already running
                // finish and are counted by running.
                paused = true;
            }
            return WaitForRunning(timeout);
        }

        /// <summary>Waits up to the timeout (ms, -1: no limit) until nothing is queued or running; then starts
        /// dequeueing again when <paramref name="resumeDequeueing"/> is set.</summary>
        public bool WaitForOutstandingWorkCompleted(int timeout, bool resumeDequeueing)
        {
            var watch = Stopwatch.StartNew();
            bool done;
            lock (queue)
            {
                // Done means nothing is running and the queue is empty or paused, so items held by
                // a pause do not count here.
                while (!(done = running == 0 && (queue.Count == 0 || paused)) && (timeout < 0 || watch.ElapsedMilliseconds < timeout))
                {
                    // Without a limit it polls every 100 ms; otherwise it waits out the rest of
                    // the timeout, at least 1 ms.
                    Monitor.Wait(queue, timeout < 0 ? 100 : (int)Math.Max(1, timeout - watch.ElapsedMilliseconds));
                }
                // Dequeueing resumes even when the wait timed out.
                if (resumeDequeueing)
                {
                    paused = false;
                    Monitor.PulseAll(queue);
                }
            }
            return done;
        }

        private bool WaitForRunning(int timeout)
        {
            var watch = Stopwatch.StartNew();
            lock (queue)
            {
                while (running > 0)
                {
                    if (timeout >= 0 && watch.ElapsedMilliseconds >= timeout)
                    {
                        return false;
                    }
                    Monitor.Wait(queue, timeout < 0 ? 100 : (int)Math.Max(1, timeout - watch.ElapsedMilliseconds));
                }
            }
            return true;
        }

        public void Dispose()
        {
            lock (queue)
            {
                disposed = true;
                // Running items still finish and the threads are not joined; any later
                // QueueUserWorkItem throws ObjectDisposedException.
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
                    // A loop, because PulseAll wakes every worker while only one may get the item,
                    // and a pause or Dispose may have come in between.
                    while ((queue.Count == 0 || paused) && !disposed)
                    {
                        Monitor.Wait(queue);
                    }
                    if (disposed)
                    {
                        return;
                    }
                    workItem = queue.Dequeue();
                    ThreadPoolInfo.CurrentQueuedWorkItems = queue.Count;
                    running++;
                    ThreadPoolInfo.MaxConcurrentWorkers = Math.Max(ThreadPoolInfo.MaxConcurrentWorkers, running);
                }
                // The item runs outside the lock, so queuing and other workers are not blocked
                // while it runs.
                var watch = Stopwatch.StartNew();
                try
                {
                    workItem();
                }
                catch (Exception e)
                {
                    // The exception is logged and swallowed, so a failing item does not end the
                    // worker thread.
                    Trace.TraceError("{0}: work item failed: {1}", ThreadPoolInfo.ThreadPoolName, e);
                }
                lock (queue)
                {
                    ThreadPoolInfo.MaximumExecutionTime = Math.Max(ThreadPoolInfo.MaximumExecutionTime, watch.ElapsedMilliseconds);
                    ThreadPoolInfo.TotalExecutedWorkItems++;
                    running--;
                    // This wakes the wait methods so they see running drop.
                    Monitor.PulseAll(queue);
                }
            }
        }
    }
}

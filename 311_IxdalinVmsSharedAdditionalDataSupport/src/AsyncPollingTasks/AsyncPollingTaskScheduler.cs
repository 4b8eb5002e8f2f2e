using System;
using System.Collections.Generic;
using System.Threading;

namespace Ixdalin.Vms.Shared.AdditionalData.Support.AsyncPollingTasks
{
    public interface IAsyncPollingTaskScheduler
    {
        /// <summary>
        /// Queues the task to be started; false when the queue is full.
        /// </summary>
        bool ScheduleTask(AsyncPollingTask task);

        /// <summary>
        /// Drops the tasks not started yet.
        /// </summary>
        void ClearAnyTasks();
    }

    /// <summary>
    /// Starts the queued tasks one after another on a thread-pool thread; at most the given number
    /// of tasks wait in the queue. Disposing it drops the tasks not started yet.
    /// </summary>
    public class AsyncPollingTaskScheduler : IAsyncPollingTaskScheduler, IDisposable
    {
        private readonly int maxQueuedTasks;
        private readonly Queue<AsyncPollingTask> queue = new Queue<AsyncPollingTask>();
        private bool starting;

        public AsyncPollingTaskScheduler(int maxQueuedTasks)
        {
            this.maxQueuedTasks = maxQueuedTasks;
        }

        public bool ScheduleTask(AsyncPollingTask task)
        {
            lock (queue)
            {
                if (queue.Count >= maxQueuedTasks)
                {
                    return false;
                }

                queue.Enqueue(task);
                if (!starting)
                {
                    starting = true;
                    ThreadPool.QueueUserWorkItem(state => StartQueuedTasks());
                }

                return true;
            }
        }

        public void ClearAnyTasks()
        {
            lock (queue)
            {
                queue.Clear();
            }
        }

        public void Dispose()
        {
            ClearAnyTasks();
        }

        private void StartQueuedTasks()
        {
            while (true)
            {
                AsyncPollingTask task;
                lock (queue)
                {
                    if (queue.Count == 0)
                    {
                        starting = false;
                        return;
                    }

                    task = queue.Dequeue();
                }

                task.Start();
            }
        }
    }
}

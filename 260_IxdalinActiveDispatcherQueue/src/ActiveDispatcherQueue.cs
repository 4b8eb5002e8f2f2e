using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;

namespace Ixdalin.ActiveDispatcherQueue
{
    /// <summary>
    /// Queues items and hands them, in the order they were enqueued, to a callback on a thread of
    /// its own, so the enqueuing caller never waits for the processing.
    /// An item enqueued while the queue holds maxSize items is dropped and reported to the error
    /// handler as an <see cref="ActiveDispatcherQueueOverflowException"/> on the enqueuing thread;
    /// a failing callback is reported as an <see cref="ActiveDispatcherQueueException"/> on the
    /// queue's thread and the next item is dispatched.
    /// </summary>
    public class ActiveDispatcherQueue<T> : IActiveDispatcherQueue<T>
    {
        /// <summary>
        /// The waiting items; lock its SyncRoot to read or change it together with other state.
        /// </summary>
        protected readonly SynchronizedCollection<T> queue = new SynchronizedCollection<T>();

        /// <summary>
        /// True once <see cref="Start"/> was called.
        /// </summary>
        protected volatile bool running;

        private readonly string threadName;
        private readonly int maxSize;
        private readonly Action<T> callback;
        private readonly ErrorDelegate errorHandler;
        private readonly ISynchronizeInvoke synchronizeInvoke;
        private Thread thread;

        public ActiveDispatcherQueue(string threadName, int maxSize, Action<T> callback, ErrorDelegate errorHandler, ISynchronizeInvoke synchronizeInvoke)
        {
            this.threadName = threadName;
            this.maxSize = maxSize;
            this.callback = callback;
            this.errorHandler = errorHandler;
            this.synchronizeInvoke = synchronizeInvoke;
        }

        public int Count
        {
            get { return queue.Count; }
        }

        public void Start()
        {
            lock (queue.SyncRoot)
            {
                if (running)
                {
                    return;
                }

                running = true;
                thread = new Thread(Run) { Name = threadName, IsBackground = true };
                thread.Start();
            }
        }

        public void Enqueue(T item)
        {
            lock (queue.SyncRoot)
            {
                if (queue.Count < maxSize)
                {
                    queue.Add(item);
                    Monitor.PulseAll(queue.SyncRoot);
                    return;
                }
            }

            errorHandler(new ActiveDispatcherQueueOverflowException(
                string.Format("Queue '{0}' is full ({1} items); the item was dropped.", threadName, maxSize)));
        }

        /// <summary>
        /// Removes the waiting items that match <paramref name="match"/>.
        /// </summary>
        public void RemoveIf(Predicate<T> match)
        {
            lock (queue.SyncRoot)
            {
                for (int i = queue.Count - 1; i >= 0; i--)
                {
                    if (match(queue[i]))
                    {
                        queue.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// Called on the queue's thread whenever items are waiting: takes all of them out of the
        /// queue and dispatches them one by one, outside the lock.
        /// </summary>
        protected virtual void Fire()
        {
            T[] items;
            lock (queue.SyncRoot)
            {
                items = queue.ToArray();
                queue.Clear();

                // The lock is released before the callbacks run, so a callback that takes its
                // own locks cannot deadlock with an enqueuing thread.
                if (!running)
                {
                    return;
                }
            }

            foreach (T item in items)
            {
                try
                {
                    synchronizeInvoke.Invoke(callback, new object[] { item });
                }
                catch (Exception ex)
                {
                    errorHandler(new ActiveDispatcherQueueException(
                        string.Format("Dispatching an item of queue '{0}' failed: {1}", threadName, ex.Message), ex));
                }
            }
        }

        /// <summary>
        /// The queue's thread: waits for items and fires. An error the handler throws on ends the
        /// thread and reaches the process's unhandled-exception handling.
        /// </summary>
        private void Run()
        {
            while (true)
            {
                lock (queue.SyncRoot)
                {
                    while (queue.Count == 0)
                    {
                        Monitor.Wait(queue.SyncRoot);
                    }
                }

                try
                {
                    Fire();
                }
                catch (Exception ex) when (!(ex is ActiveDispatcherQueueException))
                {
                    errorHandler(new ActiveDispatcherQueueException(
                        string.Format("Dispatching from queue '{0}' failed: {1}", threadName, ex.Message), ex));
                }
            }
        }
    }
}

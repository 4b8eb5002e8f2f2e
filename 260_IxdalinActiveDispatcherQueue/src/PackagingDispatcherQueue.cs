using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Ixdalin.ActiveDispatcherQueue
{
    /// <summary>
    /// A dispatcher queue that hands its items to the callback in packages: once items are waiting
    /// it collects until minCount items are there or maxDelay milliseconds have passed, then passes
    /// all waiting items, in order, in one call.
    /// </summary>
    public class PackagingDispatcherQueue<T> : ActiveDispatcherQueue<T>
    {
        private readonly Action<IEnumerable<T>> packageCallback;
        private readonly int minCount;
        private readonly int maxDelay;

        private PackagingDispatcherQueue(string threadName, int maxSize, Action<IEnumerable<T>> packageCallback, ErrorDelegate errorHandler, int minCount, int maxDelay)
            : base(threadName, maxSize, item => { }, errorHandler, new DefaultSynchronizeInvoke())
        {
            this.packageCallback = packageCallback;
            this.minCount = minCount;
            this.maxDelay = maxDelay;
        }

        /// <summary>
        /// Creates a packaging queue that dispatches from a thread of its own named <paramref name="threadName"/>.
        /// </summary>
        public static IActiveDispatcherQueue<TItem> CreateDispatchingFromNamedThread<TItem>(
            string threadName, int maxSize, Action<IEnumerable<TItem>> callback, ErrorDelegate errorHandler, int minCount, int maxDelay)
        {
            return new PackagingDispatcherQueue<TItem>(threadName, maxSize, callback, errorHandler, minCount, maxDelay);
        }

        protected override void Fire()
        {
            T[] items;
            lock (queue.SyncRoot)
            {
                DateTime deadline = DateTime.UtcNow.AddMilliseconds(maxDelay);
                while (queue.Count < minCount)
                {
                    TimeSpan remaining = deadline - DateTime.UtcNow;
                    if (remaining <= TimeSpan.Zero)
                    {
                        break;
                    }

                    Monitor.Wait(queue.SyncRoot, remaining);
                }

                items = queue.ToArray();
                queue.Clear();
                if (!running)
                {
                    return;
                }
            }

            packageCallback(items);
        }
    }
}

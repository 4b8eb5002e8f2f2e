/*
 * Wraps a queue and updates three performance counters as items are pushed and popped. Until
 * Initialize gets counters from the provider by name, updates go to DefaultPerformanceCounter
 * instances. The names in Counters and Initialize are both queueName plus a fixed suffix and must
 * stay identical.
 */
using System.Collections.Generic;
using Ixdalin.PerformanceMonitoring;
using Ixdalin.PerformanceMonitoring.PerformanceCounter;

namespace Ixdalin.Vms.Server.LogBook.Commons
{
    /// <summary>
    ///   decorater to enable performance counters for a queue
    /// </summary>
    public class PerformanceCounterDecorator<T> : QueueDecoratorBase<T>, IPerformanceItemUser
    {
        private readonly string queueName;
        /// <summary>
        /// These counters are placeholders, replaced in Initialize.
        /// </summary>
        private IPerformanceCounter pcQueueSize = new DefaultPerformanceCounter();
        private IPerformanceCounter pcCount = new DefaultPerformanceCounter();
        private IPerformanceCounter pcThroughput = new DefaultPerformanceCounter();

        public PerformanceCounterDecorator(IQueue<T> queue, string queueName) :
            base(queue)
        {
            this.queueName = queueName;
        }


        /// <summary>
        /// The counters change only when the wrapped queue accepts the item. A refused push, such
        /// as one at a RestrictedQueueDecorator's limit, is not counted.
        /// </summary>
        public override bool Push(T item)
        {
            if (base.Push(item))
            {
                pcQueueSize.Increment();
                pcCount.Increment();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Throughput goes up and size goes down each time base.Pop returns without throwing.
        /// </summary>
        public override T Pop()
        {
            T t = base.Pop();
            pcThroughput.Increment();
            pcQueueSize.Decrement();
            return t;
        }

        public override T Pop(out int countAfterPop)
        {
            T t = base.Pop(out countAfterPop);
            pcThroughput.Increment();
            pcQueueSize.Decrement();
            return t;
        }

        /// <summary>
        /// The counters are updated only when an item was actually taken before the timeout.
        /// </summary>
        public override bool PopBlocking(int milliseconds, out int countAfterPop, out T item)
        {
            if (base.PopBlocking(milliseconds, out countAfterPop, out item))
            {
                pcThroughput.Increment();
                pcQueueSize.Decrement();
                return true;
            }
            return false;
        }

        public override bool PopBlocking(int milliseconds, out T item)
        {
            if (base.PopBlocking(milliseconds, out item))
            {
                pcThroughput.Increment();
                pcQueueSize.Decrement();
                return true;
            }
            return false;
        }

        #region IPerformanceItemUser Members

        /// <summary>
        /// For a queueName of "Writer", this yields Writer_ItemsInQueue, Writer_ItemsCountTotal and
        /// Writer_ItemsPerSecond.
        /// </summary>
        IEnumerable<PerformanceItemInfo> IPerformanceItemUser.Counters
        {
            get
            {
                var itemsInQueue = new PerformanceItemInfo(queueName + "_ItemsInQueue", typeof(INumberOfItemsPerformanceCounter));
                var itemsCountTotal = new PerformanceItemInfo(queueName + "_ItemsCountTotal", typeof(INumberOfItemsPerformanceCounter));
                var itemsPerSecond = new PerformanceItemInfo(queueName + "_ItemsPerSecond", typeof(IProcessedPerSecondPerformanceCounter));
                return new[] { itemsInQueue, itemsCountTotal, itemsPerSecond };
            }
        }

        /// <summary>
        /// The size counter is set to the wrapped queue's current Count, so items pushed before
        /// initialization are included. The running total restarts at 0.
        /// </summary>
        void IPerformanceItemUser.Initialize(IPerformanceItemProvider itemProvider)
        {
            pcQueueSize = (IPerformanceCounter)itemProvider[queueName + "_ItemsInQueue"];
            pcQueueSize.Value = queue.Count;
            pcCount = (IPerformanceCounter)itemProvider[queueName + "_ItemsCountTotal"];
            pcCount.Value = 0;
            pcThroughput = (IPerformanceCounter)itemProvider[queueName + "_ItemsPerSecond"];
        }

        #endregion
    }
}

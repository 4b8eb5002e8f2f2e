/*
 * Moves at most one item per Run call from a queue to a sink. Each call waits up to the configured
 * number of milliseconds for an item, and hands it over only if the sink accepts it.
 */
namespace Ixdalin.Vms.Server.LogBook.Commons
{
    public class QueueConsumer<T, P> : IQueueConsumer<T, P>, IRunnable<P>
    {
        private readonly IQueue<T> queue;
        private readonly IItemSink<T> sink;
        private readonly int milliseconds;

        public QueueConsumer(IQueue<T> queue, IItemSink<T> sink, int popBlockingMilliseconds)
        {
            this.queue = queue;
            this.sink = sink;
            milliseconds = popBlockingMilliseconds;
        }

        #region IQueueConsumer<T> Members

        public IQueue<T> Queue
        {
            get { return queue; }
        }

        #endregion

        #region IRunnable<P> Members

        /// <summary>
        /// The parameter is ignored. An item the sink refuses has already been popped and is not
        /// put back, so it is dropped.
        /// </summary>
        void IRunnable<P>.Run(P t)
        {
            T item;
            if (queue.PopBlocking(milliseconds, out item))
            {
                if (sink.CanAcceptItem(item))
                {
                    sink.AcceptItem(item);
                }
            }
        }

        #endregion
    }
}

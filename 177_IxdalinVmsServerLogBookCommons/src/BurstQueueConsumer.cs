using System;
using System.Collections.Generic;
using System.Threading;
using log4net;

namespace Ixdalin.Vms.Server.LogBook.Commons
{
    /// <summary>
    /// Each Run call collects a burst of up to maxBurstLength items from the queue (waiting at most
    /// popBlockingMilliseconds for each item, and at most maxCollectMilliseconds in all) and hands the
    /// list to the sink. A sink may write only part of the list (it removes what it wrote); the rest is
    /// handed over again first on the next Run. With nothing collected the sink is offered null, so it
    /// can do its maintenance. When the sink throws, the consumer pauses for errorPauseMilliseconds
    /// before the next burst.
    /// </summary>
    public class BurstQueueConsumer<T, P> : IQueueConsumer<T, P>, IRunnable<P>
    {
        private const int DefaultErrorPauseMilliseconds = 60000;
        private static readonly ILog Logger = LogManager.GetLogger(typeof(BurstQueueConsumer<T, P>));

        private readonly IQueue<T> queue;
        private readonly IItemSink<List<T>> sink;
        private readonly int maxBurstLength;
        private readonly int popBlockingMilliseconds;
        private readonly int maxCollectMilliseconds;
        private readonly Action<int> notifyItemsWritten;
        private List<T> pending = new List<T>();

        public BurstQueueConsumer(IQueue<T> queue, IItemSink<List<T>> sink, int maxBurstLength, int popBlockingMilliseconds,
            int maxCollectMilliseconds, Action<int> notifyItemsWritten)
        {
            this.queue = queue;
            this.sink = sink;
            this.maxBurstLength = maxBurstLength;
            this.popBlockingMilliseconds = popBlockingMilliseconds;
            this.maxCollectMilliseconds = maxCollectMilliseconds;
            this.notifyItemsWritten = notifyItemsWritten;
            ErrorPauseMilliseconds = DefaultErrorPauseMilliseconds;
        }

        public int ErrorPauseMilliseconds { get; set; }

        public IQueue<T> Queue
        {
            get { return queue; }
        }

        public void Run(P t)
        {
            var start = Environment.TickCount;
            T item;
            while (pending.Count < maxBurstLength
                   && Environment.TickCount - start < maxCollectMilliseconds
                   && queue.PopBlocking(popBlockingMilliseconds, out item))
            {
                pending.Add(item);
            }

            var burst = pending.Count > 0 ? pending : null;
            if (!sink.CanAcceptItem(burst))
            {
                return;
            }
            int before = pending.Count;
            try
            {
                sink.AcceptItem(burst);
            }
            catch (Exception e)
            {
                Logger.Error("Handing the burst to the sink failed, pausing", e);
                Thread.Sleep(ErrorPauseMilliseconds);
            }
            finally
            {
                if (notifyItemsWritten != null && before > pending.Count)
                {
                    notifyItemsWritten(before - pending.Count);
                }
            }
        }
    }
}

namespace Ixdalin.Vms.Server.LogBook
{
    using System.Threading;

    using Ixdalin.Vms.Server.LogBook.Commons;

    /// <summary>
    /// Watches the length of the logbook queue. When it reaches lengthLimit entries the length overflow
    /// handle is set (and the underflow handle reset) and a system warning is sent once; when it falls
    /// below the limit again the handles swap back. The count handle is signaled after every
    /// lengthLimit pushes. The size handles are not used: this decorator does not measure item sizes.
    /// </summary>
    internal class LogQueueDecorator<T> : QueueDecoratorBase<T>
    {
        private readonly ISystemLogger systemLogger;
        private readonly EventWaitHandle lengthOverflow;
        private readonly EventWaitHandle lengthUnderflow;
        private readonly int lengthLimit;
        private readonly EventWaitHandle countEvent;
        private int pushCount;
        private bool overflowed;

        public LogQueueDecorator(IQueue<T> queue, ISystemLogger systemLogger, EventWaitHandle lengthOverflow, EventWaitHandle lengthUnderflow,
            EventWaitHandle sizeOverflow, EventWaitHandle sizeUnderflow, int lengthLimit, EventWaitHandle countEvent)
            : base(queue)
        {
            this.systemLogger = systemLogger;
            this.lengthOverflow = lengthOverflow;
            this.lengthUnderflow = lengthUnderflow;
            this.lengthLimit = lengthLimit;
            this.countEvent = countEvent;
        }

        public override bool Push(T item)
        {
            if (!base.Push(item))
            {
                return false;
            }
            if (Interlocked.Increment(ref pushCount) % lengthLimit == 0)
            {
                countEvent.Set();
            }
            CheckLength(queue.Count);
            return true;
        }

        public override T Pop()
        {
            return Pop(out _);
        }

        public override T Pop(out int countAfterPop)
        {
            T item = base.Pop(out countAfterPop);
            CheckLength(countAfterPop);
            return item;
        }

        public override bool PopBlocking(int milliseconds, out T item)
        {
            return PopBlocking(milliseconds, out _, out item);
        }

        public override bool PopBlocking(int milliseconds, out int countAfterPop, out T item)
        {
            if (!base.PopBlocking(milliseconds, out countAfterPop, out item))
            {
                return false;
            }
            CheckLength(countAfterPop);
            return true;
        }

        private void CheckLength(int count)
        {
            bool sendWarning = false;
            lock (lengthOverflow)
            {
                if (!overflowed && count >= lengthLimit)
                {
                    overflowed = true;
                    lengthUnderflow.Reset();
                    lengthOverflow.Set();
                    sendWarning = true;
                }
                else if (overflowed && count < lengthLimit)
                {
                    overflowed = false;
                    lengthOverflow.Reset();
                    lengthUnderflow.Set();
                }
            }
            if (sendWarning)
            {
                systemLogger.SendSystemWarning(Resources.IDS_LOGBOOK_QUEUE_OVERFLOW);
            }
        }
    }
}

/*
 * Holds items in a linked list guarded by one monitor object, and keeps two manual-reset events in
 * step with the count so threads can wait for emptiness or for data. Every member that changes the
 * list takes the lock, changes it, then calls UpdateHandles before the lock is released. Pop and
 * PopBlocking both go through TryPop; PopBlocking alternates TryPop with waits on the not-empty
 * event.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Ixdalin.Vms.Server.LogBook.Commons
{
    /// <summary>
    /// The plain IQueue: an unbounded FIFO queue under one lock whose Empty and NotEmpty handles follow
    /// the count. The decorators (size limit, performance counters) wrap it.
    /// </summary>
    public class SynchronizedQueue<T> : IQueue<T>
    {
        private readonly LinkedList<T> items = new LinkedList<T>();
        private readonly object syncRoot = new object();
        /// <summary>
        /// The queue starts with no items, so the empty event starts signaled and the not-empty
        /// event starts unsignaled.
        /// </summary>
        private readonly ManualResetEvent empty = new ManualResetEvent(true);
        private readonly ManualResetEvent notEmpty = new ManualResetEvent(false);

        /// <summary>
        /// Every member locks this same object, and monitor locks are reentrant, so a caller
        /// holding it can still call the queue's members while other threads are kept out.
        /// </summary>
        public object Lock
        {
            get { return syncRoot; }
        }

        public int Count
        {
            get { lock (syncRoot) { return items.Count; } }
        }

        public WaitHandle Empty
        {
            get { return empty; }
        }

        public WaitHandle NotEmpty
        {
            get { return notEmpty; }
        }

        public void Clear()
        {
            lock (syncRoot)
            {
                items.Clear();
                UpdateHandles();
            }
        }

        public bool Push(T item)
        {
            lock (syncRoot)
            {
                items.AddLast(item);
                UpdateHandles();
            }
            // The queue has no bound, so this class never refuses a push.
            return true;
        }

        /// <summary>Throws InvalidOperationException when the queue is empty.</summary>
        public T Peek()
        {
            lock (syncRoot)
            {
                if (items.Count == 0)
                {
                    throw new InvalidOperationException("The queue is empty.");
                }
                return items.First.Value;
            }
        }

        public T Pop()
        {
            return Pop(out _);
        }

        /// <summary>Throws InvalidOperationException when the queue is empty.</summary>
        public T Pop(out int countAfterPop)
        {
            T item;
            if (!TryPop(out countAfterPop, out item))
            {
                throw new InvalidOperationException("The queue is empty.");
            }
            return item;
        }

        public bool PopBlocking(int milliseconds, out T item)
        {
            return PopBlocking(milliseconds, out _, out item);
        }

        /// <summary>
        /// Another consumer may take the item between the wake-up and the pop; the wait then goes on
        /// for the rest of the time.
        /// </summary>
        public bool PopBlocking(int milliseconds, out int countAfterPop, out T item)
        {
            var start = Environment.TickCount;
            while (true)
            {
                if (TryPop(out countAfterPop, out item))
                {
                    return true;
                }
                // A negative timeout waits forever; otherwise the wait shrinks by the time already
                // spent, so with 500 ms asked and 200 ms gone, left is 300.
                int left = milliseconds < 0 ? Timeout.Infinite : milliseconds - (Environment.TickCount - start);
                if (milliseconds >= 0 && left <= 0)
                {
                    return false;
                }
                // A woken thread loops back to TryPop; if another consumer took the item first, it
                // waits again for the remaining time.
                if (!notEmpty.WaitOne(left, false))
                {
                    // One last try after a timeout picks up an item pushed just as the wait ran
                    // out.
                    return TryPop(out countAfterPop, out item);
                }
            }
        }

        public bool Remove(Converter<T, bool> pred)
        {
            bool removed = false;
            lock (syncRoot)
            {
                var node = items.First;
                while (node != null)
                {
                    // The successor is read before the node may be unlinked, so the walk goes on
                    // after a removal; the predicate runs while the lock is held.
                    var next = node.Next;
                    if (pred(node.Value))
                    {
                        items.Remove(node);
                        removed = true;
                    }
                    node = next;
                }
                UpdateHandles();
            }
            return removed;
        }

        /// <summary>
        /// On an empty queue it returns false with a zero count and the default item instead of
        /// throwing.
        /// </summary>
        private bool TryPop(out int countAfterPop, out T item)
        {
            lock (syncRoot)
            {
                if (items.Count == 0)
                {
                    countAfterPop = 0;
                    item = default(T);
                    return false;
                }
                item = items.First.Value;
                items.RemoveFirst();
                countAfterPop = items.Count;
                UpdateHandles();
                return true;
            }
        }

        /// <summary>
        /// Must be called while holding syncRoot, so the handles match the count that the next
        /// holder of the lock sees.
        /// </summary>
        private void UpdateHandles()
        {
            if (items.Count == 0)
            {
                notEmpty.Reset();
                empty.Set();
            }
            else
            {
                empty.Reset();
                notEmpty.Set();
            }
        }
    }
}

/*
 * Forwards every queue member to a wrapped queue. Subclasses override only the members they
 * change. Remove is not virtual, so it always goes straight to the wrapped queue.
 */
using System.Threading;

namespace Ixdalin.Vms.Server.LogBook.Commons
{
    public class QueueDecoratorBase<T> : IQueue<T>, IQueue
    {
        /// <summary>
        /// Protected so subclasses can reach the wrapped queue directly, bypassing their own
        /// overrides.
        /// </summary>
        protected IQueue<T> queue;

        /// <summary>
        /// Leaves queue null, so a subclass using this constructor must assign queue before any
        /// member is called.
        /// </summary>
        protected QueueDecoratorBase()
        {
        }

        public QueueDecoratorBase(IQueue<T> queue)
        {
            this.queue = queue;
        }

        #region IQueue<T> Members

        public virtual void Clear()
        {
            queue.Clear();
        }

        /// <summary>
        /// A subclass that overrides Push or Pop still reports the wrapped queue's count here.
        /// </summary>
        public virtual int Count
        {
            get { return queue.Count; }
        }

        /// <summary>
        /// Exposes the wrapped queue's lock object, so code that synchronizes on the decorator and
        /// code that synchronizes on the inner queue share one lock.
        /// </summary>
        public virtual object Lock
        {
            get { return queue.Lock; }
        }

        public virtual T Peek()
        {
            return queue.Peek();
        }

        public virtual T Pop()
        {
            return queue.Pop();
        }

        public virtual bool Push(T item)
        {
            return queue.Push(item);
        }

        public virtual T Pop(out int countAfterPop)
        {
            return queue.Pop(out countAfterPop);
        }

        public virtual bool PopBlocking(int milliseconds, out T item)
        {
            return queue.PopBlocking(milliseconds, out item);
        }

        public virtual bool PopBlocking(int milliseconds, out int countAfterPop, out T item)
        {
            return queue.PopBlocking(milliseconds, out countAfterPop, out item);
        }

        public virtual WaitHandle Empty
        {
            get { return queue.Empty; }
        }

        public virtual WaitHandle NotEmpty
        {
            get { return queue.NotEmpty; }
        }

        public bool Remove(System.Converter<T, bool> pred)
        {
            return queue.Remove(pred);
        }

        #endregion
    }
}

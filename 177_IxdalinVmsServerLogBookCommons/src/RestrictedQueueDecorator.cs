/*
 * Bounds a queue by item count. Pushes beyond the limit are refused and reported through an event.
 */
using Ixdalin.Collections.Generic.Tuples;

namespace Ixdalin.Vms.Server.LogBook.Commons
{
    public class RestrictedQueueDecorator<T> : QueueDecoratorBase<T>
    {
        private readonly int countLimit;

        /// <summary>
        /// Raised for each refused push, with the rejected item and the wrapped queue.
        /// </summary>
        public event System.EventHandler<GenericEventArgs<Tuple2<T, IQueue<T>>>> LimitReached;

        public RestrictedQueueDecorator(IQueue<T> queue, int countLimit) :
            base(queue)
        {
            this.countLimit = countLimit;
        }


        /// <summary>
        /// With a limit of 100, a push succeeds while the wrapped queue holds 0 to 99 items. At 100
        /// or more it is refused. A limit of 0 or below refuses every push.
        /// </summary>
        public override bool Push(T item)
        {
            if (queue.Count < countLimit)
            {
                return base.Push(item);
            }
            FireLimitReached(item);
            return false;
        }

        /// <summary>
        /// Nothing is raised when no handler is attached. The item is then simply discarded.
        /// </summary>
        private void FireLimitReached(T item)
        {
            if (LimitReached != null)
            {
                LimitReached(this, new GenericEventArgs<Tuple2<T, IQueue<T>>>(new Tuple2<T, IQueue<T>>(item, queue)));
            }
        }
    }
}

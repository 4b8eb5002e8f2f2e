namespace Ixdalin.ActiveDispatcherQueue
{
    /// <summary>
    /// A queue that hands its items to a callback on its own thread, in the order they were enqueued.
    /// </summary>
    public interface IActiveDispatcherQueue<T>
    {
        /// <summary>
        /// Number of items waiting to be dispatched.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Starts the dispatching thread; items enqueued before wait until then.
        /// </summary>
        void Start();

        void Enqueue(T item);
    }
}

using System;
using System.Threading;

namespace Ixdalin.Vms.Server.LogBook.Commons
{
    /// <summary>
    /// The members of a queue that do not depend on the item type.
    /// </summary>
    public interface IQueue
    {
        void Clear();

        int Count { get; }

        /// <summary>Lock object shared by everyone who must see the queue unchanged over several calls.</summary>
        object Lock { get; }

        /// <summary>Signaled while the queue is empty.</summary>
        WaitHandle Empty { get; }

        /// <summary>Signaled while the queue holds at least one item.</summary>
        WaitHandle NotEmpty { get; }
    }

    /// <summary>
    /// A thread-safe FIFO queue; Push returns false when the queue refuses the item.
    /// </summary>
    public interface IQueue<T> : IQueue
    {
        T Peek();

        T Pop();

        T Pop(out int countAfterPop);

        bool Push(T item);

        /// <summary>Waits up to milliseconds for an item; false on timeout.</summary>
        bool PopBlocking(int milliseconds, out T item);

        bool PopBlocking(int milliseconds, out int countAfterPop, out T item);

        /// <summary>Removes every item the predicate matches; true if one was removed.</summary>
        bool Remove(Converter<T, bool> pred);
    }

    /// <summary>
    /// Takes items one at a time; CanAcceptItem is asked first.
    /// </summary>
    public interface IItemSink<T>
    {
        bool CanAcceptItem(T item);

        void AcceptItem(T item);
    }

    /// <summary>
    /// One step of work that a thread runs repeatedly.
    /// </summary>
    public interface IRunnable<P>
    {
        void Run(P t);
    }

    /// <summary>
    /// Moves the items of a queue somewhere else.
    /// </summary>
    public interface IQueueConsumer<T, P>
    {
        IQueue<T> Queue { get; }
    }

    /// <summary>
    /// Sends system messages (errors, warnings, infos) that operators see.
    /// </summary>
    public interface ISystemLogger
    {
        void SendSystemError(string text);

        void SendSystemWarning(string text);

        void SendSystemInfo(string text);
    }

    /// <summary>
    /// A thread (see ThreadProxy).
    /// </summary>
    public interface IThread
    {
        string Name { get; set; }

        bool IsBackground { get; set; }

        bool IsInitialized { get; }

        ThreadState ThreadState { get; }

        int Id { get; }

        void Initialize(ThreadStart threadProc);

        void Initialize(ParameterizedThreadStart threadProc);

        void Start();

        void Start(object param);

        bool Join(int milliseconds);

        void Abort();

        void SetApartmentState(ApartmentState state);

        bool IsBlocking();
    }
}

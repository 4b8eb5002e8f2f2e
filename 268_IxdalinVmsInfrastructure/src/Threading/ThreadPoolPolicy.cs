namespace Ixdalin.Vms.Infrastructure.Threading.ThreadPool
{
    /// <summary>What a work queue does with new work once it holds its maximum (its callers see it beside the pool).</summary>
    public enum QueueOverflowStrategy
    {
        FailFast,
        AcceptNewWithWarning
    }
}

namespace Ixdalin.Vms.Infrastructure.Threading
{
    using Ixdalin.Vms.Infrastructure.Threading.ThreadPool;

    /// <summary>The length of a pool's queue and what happens past it.</summary>
    public class ThreadPoolQueuePolicy
    {
        public ThreadPoolQueuePolicy(int maxQueueLength, QueueOverflowStrategy overflowStrategy)
        {
            MaxQueueLength = maxQueueLength;
            OverflowStrategy = overflowStrategy;
        }

        public int MaxQueueLength { get; }
        public QueueOverflowStrategy OverflowStrategy { get; }
    }

    public class ThreadPoolPolicy
    {
        public ThreadPoolPolicy(ThreadPoolQueuePolicy queuePolicy)
        {
            QueuePolicy = queuePolicy;
        }

        public ThreadPoolQueuePolicy QueuePolicy { get; }
    }
}

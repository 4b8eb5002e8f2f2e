// Gap fill: the pool contracts of Ixdalin.Vms.Client.OpClient.Pooling, which no file of the first commit
// declares; members are the ones ObjectPool<T> and ObjectPoolFactory<T> implement.
namespace Ixdalin.Vms.Client.OpClient.Pooling
{
    /// <summary>A pool that leases objects up to a capacity limit.</summary>
    public interface IObjectPool<T>
    {
        bool CanAcquire { get; }

        T Acquire();

        bool TryAcquire(out T objectToLease);

        bool Release(T objectToRelease);
    }

    /// <summary>Creates the objects a pool hands out.</summary>
    public interface IPoolableObjectFactory<T>
    {
        T Create();
    }

    /// <summary>Creates pools.</summary>
    public interface IObjectPoolFactory<T>
    {
        IObjectPool<T> Create();
    }
}

/*
 * Declares a keyed async cache that calls a factory on a miss, a tile provider with a synchronous
 * cached lookup, and a file-access notification hook.
 */
using System;
using System.Threading.Tasks;

namespace Ixdalin.Vms.Frontend.Shared.Controls.MapControl.Cache
{
    public interface IAsyncCache<in TKey, TValue>
    {
        Task<TValue> AddOrGetExistingAsync(TKey key, Func<Task<TValue>> createValueAsync);

        bool TryGetExisting(TKey key, out TValue value);
    }

    internal interface ICachingTileProvider : ITileProvider
    {
        byte[] GetCachedOrDefault(TileDescriptor descriptor);
    }

    internal interface IFileCacheCleanupScheduler
    {
        void NotifyFileAccessed();
    }
}

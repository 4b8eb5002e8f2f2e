/*
 * Wraps a tile provider so that tile bytes are read through an async cache. The cache key is built
 * from the tile source id, the zoom and the tile coordinates. GetAsync hands the parent fetch to
 * the cache, while GetCachedOrDefault only reads the cache. TileSource and TestAccessAsync pass
 * straight through to the parent.
 */
using Ixdalin.Vms.Frontend.Shared.Controls.MapControl.TileSources;
using System;
using System.Threading.Tasks;

namespace Ixdalin.Vms.Frontend.Shared.Controls.MapControl.Cache
{
    public class CachingTileProviderDecorator : ICachingTileProvider, ITileProvider
    {
        private readonly ITileProvider parent;
        private readonly IAsyncCache<string, byte[]> cache;

        public CachingTileProviderDecorator(ITileProvider parent, IAsyncCache<string, byte[]> cache)
        {
            this.parent = parent ?? throw new ArgumentNullException(nameof(parent));
            this.cache = cache ?? throw new ArgumentNullException(nameof(cache));
        }

        public ITileSource TileSource => this.parent.TileSource;

        public Task<string> TestAccessAsync()
        {
            return this.parent.TestAccessAsync();
        }

        public Task<byte[]> GetAsync(TileDescriptor descriptor)
        {
            var key = this.GetKeyForDescriptor(descriptor);
            // The parent fetch is passed as a lambda rather than started here, so the cache
            // controls whether it runs.
            return this.cache.AddOrGetExistingAsync(key, () => this.parent.GetAsync(descriptor));
        }

        public byte[] GetCachedOrDefault(TileDescriptor descriptor)
        {
            var key = this.GetKeyForDescriptor(descriptor);
            // A miss returns null and never starts a fetch.
            return this.cache.TryGetExisting(key, out var existing) ? existing : null;
        }

        private string GetKeyForDescriptor(TileDescriptor descriptor)
        {
            // For example, source id "osm", zoom 5, X 17 and Y 3 give the key
            // osm\05\000017.000003.
            return $"{this.TileSource.Id}\\{descriptor.Zoom:D2}\\{descriptor.X:D6}.{descriptor.Y:D6}";
        }
    }
}

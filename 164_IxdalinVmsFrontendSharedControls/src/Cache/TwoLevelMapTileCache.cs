using System;
using System.Threading.Tasks;

namespace Ixdalin.Vms.Frontend.Shared.Controls.MapControl.Cache
{
    /// <summary>
    /// Provides a two-staged cache of map tiles that is suitable for
    /// being shared by multiple instances of the Map Control.
    ///
    /// Each stage - the memory cache and the file system cache - can be
    /// turned off independently.
    /// </summary>
    public sealed class TwoLevelMapTileCache : IAsyncCache<string, byte[]>, IDisposable
    {
        /// <summary>
        /// Entropy used to encrypt/decrypt map tiles on hard disk using Windows DPAPI.
        /// </summary>
        /// <Remarks>
        /// The purpose of this entropy is to make sure that the data on the hard disk
        /// is not easily readable by humans in case the hard disk is lost.
        /// </Remarks>
        private static readonly byte[] TileData = new byte[32]; // Placeholder entropy

        private readonly FileCache fileCache;

        private readonly MemoryCache<string, byte[]> memoryCache;

        /// <summary>
        /// Passing a zero count turns off the memory level, and a zero size or empty path turns off
        /// the file level.
        /// </summary>
        public TwoLevelMapTileCache(int maxMemoryCacheEntryCount, int maxMemoryCacheEntryAgeInHours, string fileCachePath, long maxFileCacheSizeInMegaBytes, int maxFileCacheEntryAgeInDays)
        {
            if (maxMemoryCacheEntryCount > 0)
            {
                memoryCache = new MemoryCache<string, byte[]>(maxMemoryCacheEntryCount, TimeSpan.FromHours(maxMemoryCacheEntryAgeInHours));
            }

            if (maxFileCacheSizeInMegaBytes > 0 && !string.IsNullOrEmpty(fileCachePath))
            {
                // For example, 50 MB becomes 50 * 1024 * 1024 = 52,428,800 bytes. The long
                // arithmetic keeps large sizes from overflowing. Environment variables in the path
                // are expanded.
                fileCache = new FileCache(maxFileCacheSizeInMegaBytes * 1024L * 1024L, TimeSpan.FromDays(maxFileCacheEntryAgeInDays), Environment.ExpandEnvironmentVariables(fileCachePath), "{0}.tile", null, new EncryptedFileAccess(TileData), null);
            }
        }

        public Task<byte[]> AddOrGetExistingAsync(string key, Func<Task<byte[]>> createValueAsync)
        {
            if (memoryCache == null)
            {
                return SecondLevelAddOrGetExistingAsync(key, createValueAsync);
            }

            // On a memory miss the file level is asked next, and only after that does the factory
            // run.
            return memoryCache.AddOrGetExistingAsync(key, () => SecondLevelAddOrGetExistingAsync(key, createValueAsync));
        }

        public bool TryGetExisting(string key, out byte[] value)
        {
            if (memoryCache != null && memoryCache.TryGetExisting(key, out value))
            {
                return true;
            }

            if (fileCache != null && fileCache.TryGetExisting(key, out value))
            {
                // A hit on disk is promoted to memory so that later reads skip decryption.
                memoryCache?.AddOrUpdate(key, value); // Add tile to faster memory based cache
                return true;
            }

            value = null;
            return false;
        }

        private Task<byte[]> SecondLevelAddOrGetExistingAsync(string key, Func<Task<byte[]>> createValueAsync)
        {
            if (fileCache == null)
            {
                return createValueAsync();
            }

            return fileCache.AddOrGetExistingAsync(key, createValueAsync);
        }

        /// <summary>
        /// Only the file cache is disposed, because the memory cache holds nothing that needs
        /// disposing.
        /// </summary>
        public void Dispose()
        {
            fileCache?.Dispose();
        }
    }
}

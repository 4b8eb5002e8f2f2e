using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Ixdalin.Utilities;
using log4net;

namespace Ixdalin.Vms.Frontend.Shared.Controls.MapControl.Cache
{
    /// <summary>
    /// Keeps values as files in a folder (one file a key, named by the file name format). Entries older than the
    /// maximum age are not handed out; a cleanup after file accesses removes them and then the oldest files until
    /// the folder is within its maximum size.
    /// </summary>
    internal sealed class FileCache : IAsyncCache<string, byte[]>, IDisposable
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(FileCache));

        private readonly long maxSizeInBytes;
        private readonly TimeSpan maxEntryAge;
        private readonly string directory;
        private readonly string fileNameFormat;
        private readonly Func<string, string> keyToFileName;
        private readonly IFileAccess fileAccess;
        private readonly IFileCacheCleanupScheduler cleanupScheduler;
        private readonly FileCacheCleanupScheduler ownCleanupScheduler;
        private readonly object cleanupLock = new object();

        /// <param name="keyToFileName">Turns a key into the file name part; null takes the key as it is.</param>
        /// <param name="cleanupScheduler">Told of each file access; null schedules this cache's own cleanup.</param>
        public FileCache(long maxSizeInBytes, TimeSpan maxEntryAge, string directory, string fileNameFormat,
            Func<string, string> keyToFileName, IFileAccess fileAccess, IFileCacheCleanupScheduler cleanupScheduler)
        {
            this.maxSizeInBytes = maxSizeInBytes;
            this.maxEntryAge = maxEntryAge;
            this.directory = directory;
            this.fileNameFormat = fileNameFormat;
            this.keyToFileName = keyToFileName ?? (key => key);
            this.fileAccess = fileAccess ?? throw new ArgumentNullException(nameof(fileAccess));
            if (cleanupScheduler == null)
            {
                ownCleanupScheduler = new FileCacheCleanupScheduler(Cleanup);
                cleanupScheduler = ownCleanupScheduler;
            }
            this.cleanupScheduler = cleanupScheduler;
        }

        public async Task<byte[]> AddOrGetExistingAsync(string key, Func<Task<byte[]>> createValueAsync)
        {
            if (TryGetExisting(key, out var existing))
            {
                return existing;
            }

            var value = await createValueAsync().ConfigureAwait(false);
            if (value != null)
            {
                try
                {
                    var path = GetPath(key);
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    fileAccess.WriteAllBytesToFile(path, value);
                    cleanupScheduler.NotifyFileAccessed();
                }
                catch (Exception ex) when (!ExceptionHandler.IsCritical(ex))
                {
                    Logger.Warn($"Could not write the cache file of '{key}'.", ex);
                }
            }
            return value;
        }

        public bool TryGetExisting(string key, out byte[] value)
        {
            value = null;
            var path = GetPath(key);
            try
            {
                var file = new FileInfo(path);
                if (!file.Exists || DateTime.UtcNow - file.LastWriteTimeUtc > maxEntryAge)
                {
                    return false;
                }
                value = fileAccess.ReadAllBytesFromFile(path);
                file.LastAccessTimeUtc = DateTime.UtcNow;
                cleanupScheduler.NotifyFileAccessed();
                return true;
            }
            catch (Exception ex) when (!ExceptionHandler.IsCritical(ex))
            {
                Logger.Warn($"Could not read the cache file of '{key}'.", ex);
                value = null;
                return false;
            }
        }

        /// <summary>
        /// Removes the files older than the maximum age, then the least recently used ones until the folder holds no
        /// more than the maximum size.
        /// </summary>
        internal void Cleanup()
        {
            lock (cleanupLock)
            {
                if (!Directory.Exists(directory))
                {
                    return;
                }

                var now = DateTime.UtcNow;
                var files = new DirectoryInfo(directory).GetFiles("*", SearchOption.AllDirectories)
                    .OrderBy(f => f.LastAccessTimeUtc > f.LastWriteTimeUtc ? f.LastAccessTimeUtc : f.LastWriteTimeUtc)
                    .ToList();
                var size = files.Sum(f => f.Length);
                foreach (var file in files)
                {
                    if (now - file.LastWriteTimeUtc <= maxEntryAge && size <= maxSizeInBytes)
                    {
                        continue;
                    }
                    try
                    {
                        var length = file.Length;
                        file.Delete();
                        size -= length;
                    }
                    catch (IOException ex)
                    {
                        Logger.Warn($"Could not delete the cache file '{file.FullName}'.", ex);
                    }
                }
            }
        }

        public void Dispose()
        {
            ownCleanupScheduler?.Dispose();
        }

        private string GetPath(string key) => Path.Combine(directory, string.Format(fileNameFormat, keyToFileName(key)));
    }
}

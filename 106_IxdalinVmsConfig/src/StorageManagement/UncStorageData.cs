/*
 * Holds a UNC path together with its total and free sizes, all fixed by the constructor and
 * exposed read-only.
 */
namespace Ixdalin.Vms.Config.StorageManagement
{
    internal class UncStorageData
    {
        private string uncPath;
        /// <summary>
        /// Sizes are stored exactly as passed, with no unit conversion.
        /// </summary>
        private long totalSize;
        private long freeSize;

        public UncStorageData(string uncPath, long totalSize, long freeSize)
        {
            this.uncPath = uncPath;
            this.totalSize = totalSize;
            this.freeSize = freeSize;
        }

        public string UncPath
        {
            get { return this.uncPath; }
        }

        public long TotalSize
        {
            get { return this.totalSize; }
        }

        public long FreeSize
        {
            get { return this.freeSize; }
        }
    }
}

/*
 * Treats a stream as a heap of fixed 16384-byte clusters. Allocation maps, which are bitmaps
 * chained through the stream, record which clusters are in use, and a write-back cache holds
 * cluster contents until they are written. Allocate takes a free bit from the maps, adds a new map
 * when all are full, and raises OnExceedCapacity when the cluster ends past Capacity. Read and
 * Write work inside one cluster through the cache and load clusters on a miss. Clusters from 32768
 * on are encrypted with BlockEncryption when it is set. Once the cache reaches CacheSize entries,
 * dirty clusters are written and only recently touched ones stay cached.
 */
using System;
using System.Collections;
using System.IO;
using ObjectRepository.Storage.FileStorage.Encryption;

namespace ObjectRepository.Storage.FileStorage
{


    internal class ClusterHeap
    {

        #region 'Public' members

        /// <summary>
        /// Assignable only while no encryption is set; once it is non-null, any further assignment
        /// throws RepositoryException.
        /// </summary>
        public IBlockEncryption BlockEncryption {
            get => blockEncryption;
            set {
                if (blockEncryption != null) throw new RepositoryException("Wrong handling of encryption: BlockEncryption can only be set once.");
                blockEncryption = value;
            }
        }

        public const int ClusterSize = 16384; // 16k
        /// <summary>
        /// Clusters below NumberOfUnencryptedBlocks * ClusterSize, that is bytes 0 to 32767 (the
        /// reserved header and the first allocation map), are always stored without encryption.
        /// </summary>
        public const int NumberOfUnencryptedBlocks = 2;
        /// <summary>
        /// The first cluster is reserved as a header, so the first allocation map starts at 16384.
        /// </summary>
        public const int ReservedHeaderSize = ClusterSize;

        internal delegate void ExceedCapacityDelegate(long requestedSize);

        /// <summary>
        /// Raised by Allocate when a new cluster ends beyond Capacity; the argument is the cluster
        /// position plus 32768.
        /// </summary>
        internal event ExceedCapacityDelegate OnExceedCapacity;

        /// <summary>
        /// Entry count at which UpdateCacheUsage trims the cache; zero makes Read and Write go
        /// straight to the stream.
        /// </summary>
        private int cacheSize;
        private int cacheCleanupSize;
        /// <summary>
        /// Ring of the positions of the most recently loaded or allocated clusters; only these
        /// survive a cache trim.
        /// </summary>
        private long[] recentClusters;
        private int recentClusterIndex;
        private IBlockEncryption blockEncryption;

        #endregion

        #region Properties

        public int CacheSize
        {
            get
            {
                return cacheSize;
            }
            set
            {
                // Setting rebuilds the ring at half the cache size. For example, 100 gives 50
                // slots, so at most 50 clusters stay after a trim. An odd size rounds down, and a
                // size of 1 gives an empty ring that keeps nothing.
                cacheSize = value;
                cacheCleanupSize = cacheSize / 2;
                recentClusters = new long[cacheCleanupSize];
                recentClusterIndex = 0;
            }
        }

        public long Capacity
        {
            get
            {
                return capacity;
            }
            set
            {
                capacity = value;
            }
        }

        public Stream Stream
        {
            get
            {
                return stream;
            }
            set
            {
                stream = value;
            }
        }

        #endregion

        #region Private fields

        private Stream stream;
        /// <summary>
        /// Keys are aligned cluster positions boxed as long, so lookups must also use long values
        /// to match.
        /// </summary>
        private Hashtable clusterCache = new Hashtable();
        private long capacity;

        // AllocationMaps are at clusterposition 16384, 2146451456, 4292886528, 6439321600 ...
        // The formula is 2146435072 * n + 16384
        // Each AllocationMap manages 16376 * 8 * 16384 = 2146435072 Bytes

        // Format of the AllocationMaps
        // | 16376 byte index (bit = cluster) | 8 byte - next AllocationMap address |
        private ArrayList allocationMaps = new ArrayList();

        #endregion

        #region Constructors

        /// <summary>
        /// CacheSize is assigned before Invalidate because Invalidate walks the ring array that the
        /// setter creates. For an empty stream, Invalidate(false) also writes the newly created
        /// first map.
        /// </summary>
        public ClusterHeap(Stream stream, long capacity, int cacheSize
            )
        {
            this.stream = stream;
            this.capacity = capacity;
            CacheSize = cacheSize;
            ReadAllocationMaps();
            Invalidate(false);
        }

        #endregion

        #region Serialisation and Deserialization of allocation maps

        private void ReadAllocationMaps()
        {
            allocationMaps.Clear();

            long nextMapPosition = ReservedHeaderSize; // 16384

            // An empty stream becomes a new heap of 32768 bytes: the header plus one fresh map,
            // which stays dirty until the next Flush.
            if (stream.Length == 0)
            {
                capacity = ReservedHeaderSize * 2; // 32768;
                stream.SetLength(capacity);
                allocationMaps.Add(new AllocationMap(nextMapPosition));
            }
            else
            {
                AllocationMap allocationMap;
                // Otherwise the chain is followed from 16384 through each map's stored next
                // position until a map stores zero or a negative value.
                do
                {
                    allocationMap = new AllocationMap(ReadCluster(stream, BlockEncryption, nextMapPosition));
                    allocationMaps.Add(allocationMap);
                    nextMapPosition = allocationMap.NextMapPosition;
                } while (nextMapPosition > 0);
            }
        }

        /// <summary>
        /// In-memory copy of one cluster, always kept as plaintext; Dirty marks contents not yet
        /// written back, and WriteCluster clears it.
        /// </summary>
        internal class DataCluster
        {
            public long Position;
            public byte[] Data;
            public bool Dirty;

            public DataCluster(long position)
            {
                Position = position;
                Data = new byte[ClusterSize];
                Dirty = false;
            }
        }

        /// <summary>
        /// Reads one full cluster at the position, decrypting it unless it lies in the first two
        /// clusters or no encryption is set. A single Stream.Read call is made, so bytes past the
        /// stream end stay zero.
        /// </summary>
        internal static DataCluster ReadCluster(System.IO.Stream stream, IBlockEncryption blockEncryption, long position)
        {
            DataCluster cluster = new DataCluster(position);

            stream.Position = position;
            if (position < (NumberOfUnencryptedBlocks * ClusterSize) || blockEncryption == null)
            {
                // Header partition or decryption switched off use default reading
                stream.Read(cluster.Data, 0, ClusterSize);
            }
            else
            {
                // Use decryption partition
                byte[] encryptedData = new byte[ClusterSize];
                stream.Read(encryptedData, 0, ClusterSize);
                blockEncryption.DecryptBuffer(encryptedData, cluster.Data);
            }

            return cluster;
        }

        /// <summary>
        /// Mirror of ReadCluster. It encrypts into a separate buffer so that cluster.Data stays
        /// plaintext for the cache, then clears Dirty.
        /// </summary>
        internal static void WriteCluster(System.IO.Stream stream, IBlockEncryption blockEncryption, DataCluster cluster)
        {
            stream.Position = cluster.Position;

            if (cluster.Position < (NumberOfUnencryptedBlocks * ClusterSize) || blockEncryption == null)
            {
                // Header partition or encryption switched off use default writing
                stream.Write(cluster.Data, 0, ClusterSize);
            }
            else
            {
                // Use encryption partition
                byte[] encryptedData = new byte[ClusterSize];
                blockEncryption.EncryptBuffer(cluster.Data, encryptedData);
                stream.Write(encryptedData, 0, ClusterSize);
            }

            cluster.Dirty = false;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Records the position in the ring, overwriting the oldest slot. When the cache holds
        /// cacheSize entries, it writes all dirty clusters first, so dropped ones lose nothing, and
        /// rebuilds the cache from the ring's positions alone. For example, with cacheSize 4 and a
        /// 2-slot ring, the fourth cached cluster shrinks the cache to the two most recently
        /// recorded clusters.
        /// </summary>
        private void UpdateCacheUsage(long recentClusterPosition)
        {
            if (recentClusters.Length != 0)
            {
                recentClusters[recentClusterIndex++] = recentClusterPosition;
                if (!(recentClusterIndex < recentClusters.Length))
                    recentClusterIndex = 0;
            }

            if (clusterCache.Count < cacheSize)
                return;

            WriteCache();

            Hashtable cleanedUpClusterCache = new Hashtable(cacheCleanupSize);
            for (int cacheIndex = 0; cacheIndex < recentClusters.Length; ++cacheIndex)
            {
                // Zero marks a ring slot that was never filled or was cleared by Invalidate.
                if (recentClusters[cacheIndex] == 0)
                    continue;
                DataCluster dc = clusterCache[recentClusters[cacheIndex]] as DataCluster;
                if (dc != null)
                {
                    cleanedUpClusterCache[dc.Position] = dc;
                }
            }

            clusterCache = cleanedUpClusterCache;
        }

        private void WriteCache()
        {
            // Dirty clusters are written in ascending position order; clean ones are skipped.
            SortedList sortedClusters = new SortedList();
            foreach (DataCluster cluster in clusterCache.Values)
                if (cluster.Dirty)
                    sortedClusters.Add(cluster.Position, cluster);
            foreach (DataCluster cluster in sortedClusters.Values)
            {
                WriteCluster(stream, BlockEncryption, cluster);
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Writes the cached data clusters, then the dirty allocation-map clusters, which live
        /// outside the cache, then flushes the stream.
        /// </summary>
        public void Flush()
        {
            WriteCache();

            // WriteAllocationMaps
            foreach (AllocationMap map in allocationMaps)
            {
                if (map.Cluster.Dirty)
                {
                    WriteCluster(stream, BlockEncryption, map.Cluster);
                }
            }
            stream.Flush();
        }

        /// <summary>
        /// Empties the stream, resets each map so that only its own cluster is marked used, and
        /// drops cached clusters without writing them. The maps are left dirty for the next Flush.
        /// </summary>
        public void Clear()
        {
            stream.SetLength(0);

            foreach (AllocationMap map in allocationMaps)
                map.Clear();

            clusterCache.Clear();
            recentClusterIndex = 0;
        }

        public long Allocate()
        {
            long clusterPosition = -1;
            // Takes a cluster from the first map that has a free one; AllocateCluster returns -1
            // for a full map.
            foreach (AllocationMap map in allocationMaps)
            {
                clusterPosition = map.AllocateCluster();
                if (clusterPosition > 0)
                {
                    break;
                }
            }

            // When every map is full, a new map goes at AllocationSize * mapCount + 16384 (for
            // example 2146451456 for the second map) and is linked from the previous last map. Its
            // first free cluster is the one right after the map, because the map marks itself
            // used.
            if (clusterPosition < 0)
            {
                AllocationMap am = new AllocationMap(AllocationMap.AllocationSize * allocationMaps.Count + ReservedHeaderSize);
                if (allocationMaps.Count > 0)
                    ((AllocationMap)allocationMaps[allocationMaps.Count - 1]).NextMapPosition = am.Cluster.Position;
                    allocationMaps.Add(am);
                clusterPosition = am.AllocateCluster();
            }

            // Listeners receive position + 32768; nothing here changes capacity itself.
            if (clusterPosition + ClusterSize > capacity)
                if (OnExceedCapacity != null)
                    OnExceedCapacity(clusterPosition + 2 * ReservedHeaderSize);

            // A zeroed, clean cluster is cached without reading the stream, so it reaches the
            // stream only if a later Write dirties it.
            DataCluster cluster = new DataCluster(clusterPosition);
            clusterCache[clusterPosition] = cluster;
            UpdateCacheUsage(cluster.Position);
            return clusterPosition;
        }

        public void Free(long clusterPosition)
        {
            // Removes the header offset and divides by AllocationSize to find the owning map. For
            // example, 2146467840 gives (2146467840 - 16384) / 2146435072 = 1, the second map. A
            // position past the last map makes the ArrayList indexer throw.
            int allocationMapIndex = (int)((clusterPosition - ReservedHeaderSize) / AllocationMap.AllocationSize);

            AllocationMap am = allocationMaps[allocationMapIndex] as AllocationMap;
            if (am != null)
                am.FreeCluster(clusterPosition);
        }

        /// <summary>
        /// With caching off, this reads straight from the stream and returns the stream's count.
        /// Otherwise the range must lie inside one cluster: 40000 rounds to cluster 32768 with
        /// offset 7232. The cluster is loaded on a miss, and count is returned as copied.
        /// </summary>
        public int Read(long position, byte[] buffer, int offset, int count)
        {
            if (cacheSize == 0)
            {
                stream.Position = position;
                return stream.Read(buffer, offset, count);
            }
            long alignedPosition = (position / ClusterSize) * ClusterSize;
            int blockOffset = (int)(position - alignedPosition);
            DataCluster cluster = clusterCache[alignedPosition] as DataCluster;
            if (cluster == null)
            {
                cluster = ReadCluster(stream, BlockEncryption, alignedPosition);
                clusterCache.Add(alignedPosition, cluster);
                UpdateCacheUsage(cluster.Position);
            }
            Array.Copy(cluster.Data, blockOffset, buffer, offset, count);

            return count;
        }

        /// <summary>
        /// Copies into the cached cluster and marks it dirty. On a miss the whole cluster is read
        /// first, so bytes around the written range are kept. Nothing reaches the stream until
        /// Flush, a cache trim or Invalidate(false).
        /// </summary>
        public int Write(long position, byte[] buffer, int offset, int count)
        {
            if (cacheSize == 0)
            {
                stream.Position = position;
                stream.Write(buffer, offset, count);
                return count;
            }
            long alignedPosition = (position / ClusterSize) * ClusterSize;
            int blockOffset = (int)(position - alignedPosition);
            DataCluster cluster = clusterCache[alignedPosition] as DataCluster;
            if (cluster == null)
            {
                cluster = ReadCluster(stream, BlockEncryption, alignedPosition);
                Array.Copy(buffer, offset, cluster.Data, blockOffset, count);
                cluster.Dirty = true;
                clusterCache.Add(alignedPosition, cluster);
                UpdateCacheUsage(cluster.Position);
            }
            else
            {
                Array.Copy(buffer, offset, cluster.Data, blockOffset, count);
                cluster.Dirty = true;
            }
            return count;
        }

        /// <summary>
        /// Drops all cached clusters so that later reads come from the stream. With readOnly false,
        /// pending writes and maps are flushed first; otherwise unwritten cached changes are
        /// discarded. Allocation maps stay in memory.
        /// </summary>
        public void Invalidate(bool readOnly)
        {
            if (!readOnly)
                Flush();
            for (int cacheIndex = 0; cacheIndex < recentClusters.Length; ++cacheIndex)
                recentClusters[cacheIndex] = 0;
            clusterCache.Clear();
            recentClusterIndex = 0;
        }

        #endregion

        #region AllocationMap

        /// <summary>
        /// Manage allocation for AllocationSize
        /// </summary>
        private class AllocationMap
        {
            private DataCluster cluster;
            /// <summary>
            /// Hint for the first bitmap byte with a clear bit; -1 means the bitmap has not been
            /// searched yet.
            /// </summary>
            private int firstFreeIndex;

            private const int AllocationItems = ClusterSize - 8;
            /// <summary>
            /// 16376 bytes × 8 bits × 16384 bytes per cluster = 2146435072 bytes covered per map,
            /// counted from the map's own position.
            /// </summary>
            public const long AllocationSize = (long)AllocationItems * 8 * ClusterSize;

            /// <summary>
            /// Wraps a cluster read from the stream and sets bit 0, the map's own cluster, in
            /// memory without marking it dirty.
            /// </summary>
            public AllocationMap(ClusterHeap.DataCluster cluster)
            {
                this.cluster = cluster;
                firstFreeIndex = -1;
                Cluster.Data[0] |= 1;
                // Mark in itself as allocated (next cluster only)
            }

            /// <summary>
            /// Chains to the other constructor, then replaces its cluster with a new zeroed one
            /// whose only set bit is the map itself. That cluster is marked dirty so that Flush
            /// writes it.
            /// </summary>
            public AllocationMap(long clusterPosition)
                : this(new DataCluster(clusterPosition))
            {
                cluster = new DataCluster(clusterPosition);
                firstFreeIndex = -1;
                cluster.Data[0] = 1;
                cluster.Dirty = true;
            }

            /// <summary>
            /// Moves past full bytes (255) from the hint and returns AllocationItems when every
            /// byte is full. A hint that still points at a byte with a clear bit is returned
            /// without scanning.
            /// </summary>
            private int FirstFreeIndex
            {
                get
                {
                    if (firstFreeIndex < 0 || cluster.Data[firstFreeIndex] == 255)
                        do
                            ++firstFreeIndex;
                        while (firstFreeIndex < AllocationItems && cluster.Data[firstFreeIndex] == 255);
                    return firstFreeIndex;
                }
            }

            /// <summary>
            /// Sets the lowest clear bit in the first non-full byte and returns map position +
            /// (byteIndex * 8 + bit) * 16384. For example, byte 0 = 0b00000111 gives bit 3 and map
            /// position + 49152. Returns -1 when the map is full.
            /// </summary>
            public long AllocateCluster()
            {
                int freeIndex = FirstFreeIndex;

                if (freeIndex == AllocationItems)
                    return -1;

                byte mask = 1;
                long clusterPosition = cluster.Position;
                for (int bitIndex = 0; (bitIndex < 8); ++bitIndex)
                {
                    if ((cluster.Data[freeIndex] & mask) == 0)
                    {
                        clusterPosition += (freeIndex * 8 + bitIndex) * ClusterSize;
                        cluster.Data[freeIndex] |= mask;
                        break;
                    }
                    mask <<= 1;
                }
                cluster.Dirty = true;

                return clusterPosition;
            }

            /// <summary>
            /// Inverse of AllocateCluster: map position + 49152 gives index 3, byte 0 and mask
            /// 0b11110111. The hint moves back if the freed byte comes earlier.
            /// </summary>
            public void FreeCluster(long position)
            {
                int index = (int)((position - cluster.Position) / ClusterSize);
                int shift = index % 8;
                index /= 8;
                byte mask = (byte)~(1 << shift);
                cluster.Data[index] &= mask;
                if (firstFreeIndex > index)
                    firstFreeIndex = index;
                cluster.Dirty = true;
            }

            /// <summary>
            /// Eight bytes at offset 16376, in BitConverter's platform byte order; zero ends the
            /// chain in ReadAllocationMaps.
            /// </summary>
            public long NextMapPosition
            {
                get
                {
                    return BitConverter.ToInt64(cluster.Data, AllocationItems);
                }
                set
                {
                    byte[] positionBytes = BitConverter.GetBytes(value);
                    Array.Copy(positionBytes, 0, cluster.Data, AllocationItems, 8);
                    cluster.Dirty = true;
                }
            }

            public DataCluster Cluster
            {
                get
                {
                    return cluster;
                }
            }

            /// <summary>
            /// Zeros the bitmap but keeps the next-map pointer, then marks the map's own cluster
            /// used again.
            /// </summary>
            public void Clear()
            {
                for (int index = 0; index < AllocationItems; ++index)
                    cluster.Data[index] = 0;
                firstFreeIndex = -1;
                cluster.Data[0] = 1;
                cluster.Dirty = true;
            }
        }

        #endregion

    }
}

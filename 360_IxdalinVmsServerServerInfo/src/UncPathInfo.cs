using System;

namespace Ixdalin.Vms.Server.ServerInfo
{
    /// <summary>The size and free space of a network share, in bytes.</summary>
    [Serializable]
    public class UncPathInfo
    {
        public UncPathInfo(long totalSize, long totalFreeSpace)
        {
            TotalSize = totalSize;
            TotalFreeSpace = totalFreeSpace;
        }

        public long TotalSize { get; private set; }

        public long TotalFreeSpace { get; private set; }
    }
}

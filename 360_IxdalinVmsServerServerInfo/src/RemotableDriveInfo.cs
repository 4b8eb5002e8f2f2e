using System;

namespace Ixdalin.Vms.Server.ServerInfo
{
    /// <summary>
    /// A drive's name, label and sizes, copied so they can be sent to another process. Made from a path alone it
    /// holds only the name.
    /// </summary>
    [Serializable]
    public class RemotableDriveInfo
    {
        public RemotableDriveInfo(string drivePath)
        {
            Name = drivePath;
        }

        public string Name { get; private set; }

        public string VolumeLabel { get; private set; }

        public long TotalSize { get; private set; }

        public long TotalFreeSpace { get; private set; }
    }
}

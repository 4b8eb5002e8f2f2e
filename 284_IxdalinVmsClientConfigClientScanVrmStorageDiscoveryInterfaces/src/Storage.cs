using System.Collections.Generic;

namespace Ixdalin.Vms.Client.ConfigClient.Scan.VrmStorageDiscovery.Interfaces
{
    /// <summary>
    /// An iSCSI storage, named by its IP address, with the targets a discovery found on it.
    /// </summary>
    public class Storage
    {
        private readonly List<Target> targets = new List<Target>();

        public Storage(string ipAddress)
        {
            IpAddress = ipAddress;
        }

        public string IpAddress { get; private set; }

        public Target[] Targets
        {
            get { return targets.ToArray(); }
        }

        public void Add(Target target)
        {
            targets.Add(target);
        }

        public void Remove(Target target)
        {
            targets.Remove(target);
        }
    }

    /// <summary>
    /// One iSCSI target of a storage with its luns.
    /// </summary>
    public class Target
    {
        private readonly List<Lun> luns = new List<Lun>();

        public Target(int id)
        {
            Id = id;
        }

        public int Id { get; private set; }

        public Lun[] Luns
        {
            get { return luns.ToArray(); }
        }

        public void Add(Lun lun)
        {
            luns.Add(lun);
        }
    }

    /// <summary>
    /// One lun of a target and its size in megabytes.
    /// </summary>
    public class Lun
    {
        public Lun(int id, int sizeMB)
        {
            Id = id;
            SizeMB = sizeMB;
        }

        public int Id { get; private set; }

        public int SizeMB { get; private set; }
    }
}

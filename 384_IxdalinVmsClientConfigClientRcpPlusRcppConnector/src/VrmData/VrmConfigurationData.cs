using System.Collections.Generic;

namespace Ixdalin.Vms.Client.ConfigClient.RcpPlus.RcppConnector.VrmData
{
    /// <summary>
    /// A VRM's configuration as read from it: its pools.
    /// </summary>
    public class VrmConfigurationData
    {
        public IList<VrmPoolData> Pools { get; } = new List<VrmPoolData>();
    }

    /// <summary>
    /// A pool of the VRM with its storages.
    /// </summary>
    public class VrmPoolData
    {
        public IList<VrmStorageData> Storages { get; } = new List<VrmStorageData>();
    }

    /// <summary>
    /// A storage (iSCSI target) of a pool: its id (the target's address) and the hard limits the VRM keeps for it.
    /// </summary>
    public class VrmStorageData
    {
        public string Id { get; set; }

        public int PerformanceHardlimit { get; set; }

        public int ConnectionsHardlimit { get; set; }
    }
}

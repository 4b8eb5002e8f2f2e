using System;

namespace Ixdalin.Vms.Client.ConfigClient.Scan.VrmStorageDiscovery.Interfaces
{
    /// <summary>
    /// The storage a discovery found (null when the reply could not be read) and how the discovery went.
    /// </summary>
    public class DiscoveryFinishedArgs : EventArgs
    {
        public DiscoveryFinishedArgs(Storage storage, StorageDiscoveryError storageDiscoveryError)
        {
            Storage = storage;
            StorageDiscoveryError = storageDiscoveryError;
        }

        public Storage Storage { get; private set; }

        public StorageDiscoveryError StorageDiscoveryError { get; private set; }
    }
}

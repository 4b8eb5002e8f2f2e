using System;

namespace Ixdalin.Vms.Client.ConfigClient.Scan.VrmStorageDiscovery.Interfaces
{
    /// <summary>
    /// Asks a recording manager which targets and luns an iSCSI storage offers.
    /// </summary>
    public interface IStorageDiscoverer
    {
        /// <summary>
        /// Starts the discovery of the storage at iScsiIPAdress through the recording manager at vrmUrl; the result
        /// comes with DiscoveryFinished.
        /// </summary>
        void StartDiscovery(string vrmUrl, string iScsiIPAdress);

        /// <summary>Occurs when a discovery has finished.</summary>
        event EventHandler<DiscoveryFinishedArgs> DiscoveryFinished;
    }
}

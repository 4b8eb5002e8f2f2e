using System;
using Ixdalin.Vms.Client.ConfigClient.RcpPlus.RcppConnector.VrmData;

namespace Ixdalin.Vms.Client.ConfigClient.RcpPlus.RcppConnector
{
    /// <summary>
    /// Reads a VRM's configuration (its pools and their storages) over RCP+ and hands it to the callback, null when
    /// it could not be read (111's E-Series load balancing dialog).
    /// </summary>
    public interface IVrmConfigReader
    {
        void ReadConfigurationAsynchronously(string protocol, string networkAddress, string userName, string password, Action<VrmConfigurationData> callback);
    }
}

/*
 * Holds a connection manager together with a device's protocol, network address, password and
 * live-user flag. All of these are set once in the constructor and are read-only afterwards.
 */
using Ixdalin.Vms.Frontend.Shared.RcppCapabilities;

namespace Ixdalin.Vms.Client.ConfigClient.RcpPlus.RcppConnector.Imp
{
    /// <summary>
    /// An RCP+ connector to one device on its own connection manager (made by RcppClientConnectorFactory).
    /// </summary>
    internal class RcppClientConnector : IRcppClientConnector
    {
        private readonly IRcppConnectionManager rcppConnectionManager;
        private readonly string protocol;
        private readonly string networkAddress;
        private readonly string password;
        private readonly bool hasLiveUser;

        /// <summary>
        /// Stores the values as given without checking them, so a null manager or address is kept
        /// as it is.
        /// </summary>
        public RcppClientConnector(IRcppConnectionManager rcppConnectionManager, string protocol, string networkAddress, string password, bool hasLiveUser)
        {
            this.rcppConnectionManager = rcppConnectionManager;
            this.protocol = protocol;
            this.networkAddress = networkAddress;
            this.password = password;
            this.hasLiveUser = hasLiveUser;
        }
    }
}

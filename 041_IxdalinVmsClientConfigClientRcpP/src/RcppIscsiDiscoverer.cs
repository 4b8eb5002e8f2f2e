/*
 * Stores the protocol, VRM address, user name and password for a discovery, together with the
 * factory that makes connection managers. All are fixed at construction.
 */
using Ixdalin.Vms.Frontend.Shared.RcppCapabilities;

namespace Ixdalin.Vms.Client.ConfigClient.RcpPlus.RcppConnector.Imp
{
    /// <summary>
    /// Finds the iSCSI LUNs behind a VRM (made by RcppIscsiDiscovererFactory).
    /// </summary>
    internal class RcppIscsiDiscoverer : IRcppIscsiDiscoverer
    {
        private readonly string protocol;
        private readonly string vrm;
        private readonly string username;
        private readonly string password;
        /// <summary>
        /// Kept as a factory; the constructor makes no manager from it.
        /// </summary>
        private readonly IRcppConnectionManagerFactory rcppConnectionManagerFactory;

        /// <summary>
        /// Arguments are stored unchecked, and null values are kept as they are.
        /// </summary>
        public RcppIscsiDiscoverer(string protocol, string vrm, string username, string password, IRcppConnectionManagerFactory rcppConnectionManagerFactory)
        {
            this.protocol = protocol;
            this.vrm = vrm;
            this.username = username;
            this.password = password;
            this.rcppConnectionManagerFactory = rcppConnectionManagerFactory;
        }
    }
}

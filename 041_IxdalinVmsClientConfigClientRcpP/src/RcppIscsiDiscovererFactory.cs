/*
 * Creates an RcppIscsiDiscoverer for one VRM, passing the protocol, credentials and shared
 * connection manager factory through unchanged.
 */
using Ixdalin.Vms.Frontend.Shared.RcppCapabilities;

namespace Ixdalin.Vms.Client.ConfigClient.RcpPlus.RcppConnector.Imp
{
	public class RcppIscsiDiscovererFactory : IRcppIscsiDiscovererFactory
	{
		private readonly IRcppConnectionManagerFactory rcppConnectionManagerFactory;

		public RcppIscsiDiscovererFactory( IRcppConnectionManagerFactory rcppConnectionManagerFactory )
		{
			this.rcppConnectionManagerFactory = rcppConnectionManagerFactory;
		}
		public IRcppIscsiDiscoverer Create( string protocol, string vrm, string username, string password )
		{
			return new RcppIscsiDiscoverer(protocol, vrm, username, password, rcppConnectionManagerFactory);
		}
	}
}

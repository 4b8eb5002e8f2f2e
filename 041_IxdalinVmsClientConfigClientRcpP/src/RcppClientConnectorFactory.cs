/*
 * Builds connectors for one device. Each new RcppClientConnector gets its own connection manager
 * from the shared factory, along with the protocol, address, password and live-user flag.
 */
using Ixdalin.Vms.Frontend.Shared.RcppCapabilities;

namespace Ixdalin.Vms.Client.ConfigClient.RcpPlus.RcppConnector.Imp
{
	public class RcppClientConnectorFactory : IRcppClientConnectorFactory
	{
		private readonly IRcppConnectionManagerFactory rcppConnectionManagerFactory;

		public RcppClientConnectorFactory(IRcppConnectionManagerFactory rcppConnectionManagerFactory)
		{
			this.rcppConnectionManagerFactory = rcppConnectionManagerFactory;
		}

		public IRcppClientConnector Create(string protocol, string networkAddress, string password, bool hasLiveUser)
		{
			return new RcppClientConnector(rcppConnectionManagerFactory.Create(), protocol, networkAddress, password, hasLiveUser);
		}
	}
}

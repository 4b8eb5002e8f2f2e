/*
 * Creates RcppConnection instances that use the five-second default timeout; each builds its own
 * connection manager from the shared factory.
 */
using Ixdalin.Vms.Frontend.Shared.RcppCapabilities;

namespace Ixdalin.Vms.Client.ConfigClient.RcpPlus.RcppConnector.Imp
{
	internal class RcppConnectionFactory : IRcppConnectionFactory
	{
		private readonly IRcppConnectionManagerFactory rcppConnectionManagerFactory;

		public RcppConnectionFactory(IRcppConnectionManagerFactory rcppConnectionManagerFactory)
		{
			this.rcppConnectionManagerFactory = rcppConnectionManagerFactory;
		}

		public IRcppConnection Create()
		{
			return new RcppConnection(rcppConnectionManagerFactory);
		}
	}
}

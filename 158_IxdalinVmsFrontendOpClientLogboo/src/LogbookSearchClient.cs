/*
 * Supplies logbook search connections from a single-site client, wrapping the client's session in
 * a new connection object.
 */
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Shared.Communication.Client;
using Ixdalin.Vms.Shared.WebServices.Contracts.LogbookSearch;

namespace Ixdalin.Vms.Frontend.OpClient.LogbookSearchService
{
    public sealed class LogbookSearchClient : SingleSiteClient<ILogbookSearchService, ILogbookSearchClient>,
        ILogbookSearchClient
    {
        public LogbookSearchClient(
            ICentralServerProxyInfo parent,
            IClient<ILogbookSearchService> communicationClient)
          : base(parent, communicationClient)
        {
        }

        /// <summary>
        /// Each call builds a new LogbookSearchConnection on the session Client exposes at that
        /// moment; nothing is cached here.
        /// </summary>
        public LogbookSearchConnection CreateConnection()
        {
            return new LogbookSearchConnection(Client.Session);
        }
    }
}

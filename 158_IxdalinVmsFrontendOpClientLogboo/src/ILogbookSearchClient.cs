/*
 * Declares the one operation a logbook search client offers: creating a search connection.
 */
using Ixdalin.Vms.Shared.Communication.Client;
using Ixdalin.Vms.Shared.WebServices.Contracts.LogbookSearch;

namespace Ixdalin.Vms.Frontend.OpClient.LogbookSearchService
{
    public interface ILogbookSearchClient
    {
        LogbookSearchConnection CreateConnection();
    }
}

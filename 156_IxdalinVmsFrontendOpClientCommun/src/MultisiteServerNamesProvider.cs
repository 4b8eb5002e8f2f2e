/*
 * Serves IServerNamesProvider by passing the request for server names with an available
 * configuration straight to the central server manager, returning its list without copying or
 * filtering.
 */
using System.Collections.Generic;

using Ixdalin.Vms.Shared.BvipArchiveAccess;

namespace Ixdalin.Vms.Frontend.OpClient.Communication
{
    public class MultisiteServerNamesProvider : IServerNamesProvider
    {
        private readonly ICentralServerManager centralServerManager;

        public MultisiteServerNamesProvider(ICentralServerManager centralServerManager)
        {
            this.centralServerManager = centralServerManager;
        }

        public IList<string> GetAllServerNamesWithAvailableConfig()
        {
            return this.centralServerManager.GetAllServerNamesWithAvailableConfig();
        }
    }
}

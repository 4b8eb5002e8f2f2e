/*
 * Implements IServerNamesProvider by returning a new, empty list on each call.
 */
using System.Collections.Generic;

namespace Ixdalin.Vms.Shared.BvipArchiveAccess.Imp
{
    public class EmptyServerNamesProvider : IServerNamesProvider
    {
        public IList<string> GetAllServerNamesWithAvailableConfig()
        {
            return new List<string>();
        }
    }
}

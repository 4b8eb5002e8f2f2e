// Type of the missing assembly Ixdalin.Vms.Shared.BvipArchiveAccess (implemented by 156 and 194, used by 071 and
// 157), kept here until that assembly gets a part of its own.
using System.Collections.Generic;

namespace Ixdalin.Vms.Shared.BvipArchiveAccess
{
    /// <summary>
    /// Names of the servers whose configuration is available to the client.
    /// </summary>
    public interface IServerNamesProvider
    {
        IList<string> GetAllServerNamesWithAvailableConfig();
    }
}

using System;

namespace Ixdalin.Vms.Shared.Infrastructure.Services
{
    /// <summary>Finds a configured object by its id on a server (Guid.Empty: the local one).</summary>
    public interface IObjectDiscoveryService
    {
        T FindObject<T>(Guid objectId, Guid serverId) where T : class;
    }
}

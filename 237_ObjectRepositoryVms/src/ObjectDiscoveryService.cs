using System;
using ObjectRepository;
using Ixdalin.Vms.Shared.Infrastructure.Services;

namespace ObjectRepository.Vms
{
    /// <summary>The server's object discovery: finds configured objects in its repository broker (server id
    /// Guid.Empty: any server).</summary>
    public class ObjectDiscoveryService : IObjectDiscoveryService
    {
        private readonly ObjectBroker broker;

        public ObjectDiscoveryService(ObjectBroker broker)
        {
            this.broker = broker;
        }

        public T FindObject<T>(Guid objectId, Guid serverId) where T : class
        {
            return broker.GetObjectById(objectId, serverId) as T;
        }
    }
}

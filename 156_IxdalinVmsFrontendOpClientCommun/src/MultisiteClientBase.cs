/*
 * Keeps one single-site client per server id for a multisite client, where T is the service
 * interface the client exposes and TSingle is the per-site client type. Clients are added and
 * removed through AddSingleSiteClient and RemoveServiceProxy and read through Clients, and the
 * main-server hooks do nothing here so that derived classes can override them.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Infrastructure.ArgumentGuard;

namespace Ixdalin.Vms.Frontend.OpClient.Communication
{
    public abstract class MultisiteClientBase<T, TSingle> : IMultisiteClient
        where T : class
        where TSingle : class
    {
        private readonly ConcurrentDictionary<Guid, TSingle> clients =
            new ConcurrentDictionary<Guid, TSingle>();

        protected MultisiteClientBase()
        {
            // A class type for T fails at construction, before any client can be stored.
            if (!typeof(T).IsInterface)
            {
                throw new ArgumentException(string.Format("First generic argument {0} must be an interface", typeof(T)));
            }
        }

        /// <summary>
        /// ConcurrentDictionary has no defined order, so this returns whichever client comes first;
        /// First throws InvalidOperationException while no client has been added.
        /// </summary>
        protected TSingle Service => this.Clients.Values.First();

        protected TSingle SingleProxyObject => this.Service;

        public virtual void SetMainServerSingleSiteClient(ICentralServerProxyInfo serverProxyInfo, ISingleSiteClient singleSiteClient)
        {
            // Virtual empty method for specialized multisite client.
        }

        public virtual void RemoveMainServerClient()
        {
            // Virtual empty method for specialized multisite client.
        }

        public virtual void AddSingleSiteClient(ICentralServerProxyInfo serverProxyInfo, ISingleSiteClient singleSiteClient)
        {
            ArgumentGuard.VerifyNullObject(serverProxyInfo, nameof(serverProxyInfo));
            ArgumentGuard.VerifyNullAndType<TSingle>(singleSiteClient, nameof(singleSiteClient));
            // Indexer assignment adds or replaces, so a second client for the same server id
            // overwrites the first. The cast follows the TSingle type check above.
            clients[serverProxyInfo.ServerId] = (TSingle)singleSiteClient;
        }

        public virtual void RemoveServiceProxy(ICentralServerProxyInfo serverProxyInfo)
        {
            ArgumentGuard.VerifyNullObject(serverProxyInfo, nameof(serverProxyInfo));
            // Removing a server id that has no client is a no-op.
            this.clients.TryRemove(serverProxyInfo.ServerId, out _);
        }

        public Type ClientType => typeof(T);

        public IReadOnlyDictionary<Guid, TSingle> Clients => this.clients;
    }
}

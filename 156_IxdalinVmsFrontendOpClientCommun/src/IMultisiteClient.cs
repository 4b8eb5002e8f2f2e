namespace Ixdalin.Vms.Frontend.OpClient.Communication
{
    using System;

    /// <summary>
    /// Used to access multisite clients on main and network servers.
    /// </summary>
    public interface IMultisiteClient
    {
        /// <summary>
        /// Gets the type provided by this multisite client.
        /// </summary>
        Type ClientType { get; }

        /// <summary>
        /// Sets the single site client used on the main server.
        /// </summary>
        /// <param name="serverProxyInfo">The server the client accesses.</param>
        /// <param name="singleSiteClient">The client.</param>
        void SetMainServerSingleSiteClient(ICentralServerProxyInfo serverProxyInfo, ISingleSiteClient singleSiteClient);

        /// <summary>
        /// Removes the single site client used on the main server and removes the multisite client from the repository, if no other network client is available.
        /// </summary>
        void RemoveMainServerClient();

        /// <summary>
        /// Adds a single site client as a service for the given server.
        /// </summary>
        /// <param name="serverProxyInfo">The proxyInfo of the server hosting the client.</param>
        /// <param name="singleSiteClient">The client.</param>
        void AddSingleSiteClient(ICentralServerProxyInfo serverProxyInfo, ISingleSiteClient singleSiteClient);

        /// <summary>
        /// Removes a single site client running on a network server.
        /// </summary>
        /// <param name="serverProxyInfo">The proxyInfo of the server hosting the client.</param>
        void RemoveServiceProxy(ICentralServerProxyInfo serverProxyInfo);
    }
}

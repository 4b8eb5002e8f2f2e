namespace Ixdalin.Vms.Frontend.OpClient.Communication
{
    using System;

    /// <summary>
    /// Provides access to server ids.
    /// </summary>
    public interface IServerIdProvider
    {
        /// <summary>
        /// Calculates the id for the provided server.
        /// </summary>
        /// <param name="serverProxy">The server whose id should be calculated.</param>
        /// <returns>The server id</returns>
        Guid GetServerId(ICentralServerProxyInfo serverProxy);
    }
}

/*
 * Finds the logged-on user's profile on a central server taken from the ICentralServerManager: the
 * main server's, or that of a server picked by id. Nothing is cached; each call reads the manager
 * anew, and a server that cannot be found gives null.
 */
namespace Ixdalin.Vms.Frontend.OpClient.ServerManagement
{
    using System;
    using Ixdalin.Vms.Frontend.OpClient.Communication;
    using Ixdalin.Vms.Shared.UserService;

    /// <summary>
    /// The profile of the logged-on user (wired as "UserProfile"): the main server's, or that of the given server.
    /// </summary>
    public class OperatorClientProfileDiscoveryService : IUserProfileDiscoveryService
    {
        private readonly ICentralServerManager centralServerManager;

        public OperatorClientProfileDiscoveryService(ICentralServerManager centralServerManager)
        {
            this.centralServerManager = centralServerManager;
        }

        public IUserProfile CurrentProfile => centralServerManager.MainServer?.OperatorClientUserProfile;

        public IUserProfile GetCurrentProfile(Guid serverId)
        {
            var server = centralServerManager.TryGetServer(serverId);
            // When TryGetServer finds nothing, the main server is still tried by its own id before
            // the lookup gives up with null.
            if (server == null && centralServerManager.MainServer != null && centralServerManager.MainServer.ServerId == serverId)
            {
                server = centralServerManager.MainServer;
            }

            return server?.OperatorClientUserProfile;
        }
    }
}

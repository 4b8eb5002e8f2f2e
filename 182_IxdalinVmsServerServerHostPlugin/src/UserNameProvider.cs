using Ixdalin.Vms.Shared.UserService;

namespace Ixdalin.Vms.Server.ServerHostPlugins.AlarmService.Impl
{
    /// <summary>
    /// The login name of the calling session's user, from the server's session user profile; null when no session
    /// calls (the server itself raises or drops the alarm).
    /// </summary>
    internal class UserNameProvider : IUserNameProvider
    {
        private readonly IUserProfileDiscoveryService userProfileDiscoveryService;

        internal UserNameProvider(IUserProfileDiscoveryService userProfileDiscoveryService)
        {
            this.userProfileDiscoveryService = userProfileDiscoveryService;
        }

        public string CurrentUserName => userProfileDiscoveryService.CurrentProfile?.UserName;
    }
}

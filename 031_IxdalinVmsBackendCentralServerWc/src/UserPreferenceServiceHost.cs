/*
 * Stores the preference accessor and session channel registry in static properties, so service
 * instances built without arguments can read them; a host must exist before any call is served.
 */
using Ixdalin.Vms.Server;
using Ixdalin.Vms.Backend.Shared.WebServiceFramework;
using Ixdalin.Vms.Shared.UserService;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.UserPreferenceService
{
    public sealed class UserPreferenceServiceHost : StartAwareServiceHostMgr<UserPreferenceServiceImpl>
    {
        internal static IUserPreferenceAccessor UserPreferenceAccessor { get; private set; }

        internal static ISessionChannelRegistry SessionChannelRegistry { get; private set; }

        public UserPreferenceServiceHost(
           IUserPreferenceAccessor userPreferenceAccessor,
           ISessionChannelRegistry sessionChannelRegistry)
        {
            // Each new host overwrites these values for every later service instance.
            UserPreferenceAccessor = userPreferenceAccessor;
            SessionChannelRegistry = sessionChannelRegistry;
        }
    }
}

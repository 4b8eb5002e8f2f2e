using Ixdalin.Vms.Backend.CentralServer.WcfServices.AlarmService.Cache;
using Ixdalin.Vms.Backend.Shared.WebServiceFramework;
using Ixdalin.Vms.Server;
using Ixdalin.Vms.Server.ServerHostPlugins.AlarmService;
using Ixdalin.Vms.Server.ServerHostPlugins.ServerAlarmDispatcher;
using Ixdalin.Vms.Service.Shared.Infrastructure.Services;
using Ixdalin.Vms.Shared.WcfServiceHost;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.AlarmService
{
    /// <summary>
    /// Hosts the alarm service (its endpoint in 213's app.config) on the server's alarm list, the descriptors of the
    /// alarm service cache and the state change service for remote sessions (183). Each call runs with the calling
    /// session as the thread's security context (034's session context behavior), which the state change service
    /// takes as the alarm's owner and the alarm logger names the user by.
    /// </summary>
    public class AlarmServiceHost : StartAwareServiceHostMgr<AlarmServiceImpl>
    {
        public AlarmServiceHost(IAlarmProvider alarmProvider, IAlarmServiceCache alarmServiceCache,
            RemotingAlarmStateChangeService alarmStateChangeService, ISessionChannelRegistry sessionChannelRegistry)
        {
            AlarmProvider = alarmProvider;
            AlarmServiceCache = alarmServiceCache;
            AlarmStateChangeService = alarmStateChangeService;
            SessionChannelRegistry = sessionChannelRegistry;
        }

        internal static IAlarmProvider AlarmProvider { get; private set; }

        internal static IAlarmServiceCache AlarmServiceCache { get; private set; }

        internal static RemotingAlarmStateChangeService AlarmStateChangeService { get; private set; }

        internal static ISessionChannelRegistry SessionChannelRegistry { get; private set; }

        /// <summary>
        /// The descriptors are made from the alarm actions the event/action engine (DeviceIndex, started before) has
        /// loaded from the configuration.
        /// </summary>
        public override void StartModule(StartContext context)
        {
            AlarmServiceCache.Invalidate();
            base.StartModule(context);
        }

        protected override void OnOpening(ServiceHostEx serviceHostEx)
        {
            foreach (var endpoint in serviceHostEx.Description.Endpoints)
            {
                endpoint.Behaviors.Add(new SessionContextEndpointBehavior());
            }
        }
    }
}

/*
 * Runs the WCF service host for OpClientSdkServiceImpl and publishes the dependencies handed to
 * its constructor through internal static properties, so they can be reached from anywhere in the
 * assembly without passing an instance around. Because the properties are static, constructing
 * another host overwrites every value, and the most recently constructed host's dependencies are
 * the ones seen. Before the host opens, OnOpening generates a server certificate and attaches it
 * to the host's credentials. StopAsynchronously is exposed through IServiceHostMgr only and
 * forwards to the base implementation.
 */
namespace Ixdalin.Vms.ClientSDK
{
    using System;
    using System.ServiceModel;
    using System.ServiceModel.Description;

    using Ixdalin.HostApplication.Api.Time;
    using Ixdalin.HostApplication.GuiHost;
    using Ixdalin.IoCServiceProvider;
    using Ixdalin.Utilities;
    using Ixdalin.Vms.ClientSDK.ManagersOpClient;
    using Ixdalin.Vms.Core;
    using Ixdalin.Vms.Frontend.OpClient.Communication;
    using Ixdalin.Vms.Shared.UserService;
    using Ixdalin.Vms.Shared.WcfServiceHost;
    using ObjectRepository;
    using Ixdalin.Vms.Client.OpClient.Playback.TimelineService;

    /// <summary>
    /// Implementation of IServiceHostMgr.
    /// This is the main engine for the ClientSdk wcf host.
    /// </summary>
    public class OpClientSdkServiceHost : ServiceHostMgr<OpClientSdkServiceImpl>, IServiceHostMgr
    {
        /// <summary>
        /// Shared by all instances and readable across the assembly; stays null until the first
        /// host is constructed.
        /// </summary>
        internal static IObjectBroker CurrentObjectBroker { get; private set; }

        internal static IUserPermissions UserPermissions { get; private set; }

        internal static ICentralServerManagerInfo CentralServerManagerInfo { get; private set; }

        internal static ITimelineService TimelineService { get; private set; }

        /// <summary>
        /// Unlike the private-set properties, these three have internal setters, so other code in
        /// the assembly can replace them after construction.
        /// </summary>
        internal static ContentManager ContentManager { get; set; }

        internal static IMultisiteStatusProvider MultisiteStatusProvider { get; set; }

        internal static ITimeZoneService TimeZoneService { get; set; }

        internal static IInvokationService InvokationService { get; private set; }

        internal static IMediator Mediator { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="OpClientSdkServiceHost"/> class.
        /// </summary>
        internal OpClientSdkServiceHost(
            IObjectBroker currentObjectBroker,
            IUserPermissions userPermissions,
            ICentralServerManagerInfo centralServerManagerInfo,
            ITimelineService timelineService,
            ContentManager contentManager,
            IMultisiteStatusProvider multisiteStatusProvider,
            ITimeZoneService timeZoneService,
            IInvokationService invokationService,
            IMediator mediator)
        {
            // Each assignment writes a static, replacing whatever an earlier host instance had
            // stored.
            CurrentObjectBroker = currentObjectBroker;
            UserPermissions = userPermissions;
            CentralServerManagerInfo = centralServerManagerInfo;
            TimelineService = timelineService;
            ContentManager = contentManager;
            MultisiteStatusProvider = multisiteStatusProvider;
            TimeZoneService = timeZoneService;
            InvokationService = invokationService;
            Mediator = mediator;
        }

        protected override void OnOpening(ServiceHostEx serviceHostEx)
        {
            // Runs on every opening, so a certificate is created each time; its validity starts 30
            // days before the local clock's current time and ends 100 years after it.
            var certificate = CertificateMgr.CreateSelfSignedSslTlsServerCertificatePfx("CN=IxdalinVms", DateTime.Now.Subtract(TimeSpan.FromDays(30)), DateTime.Now.AddYears(100));
            // The generated certificate is wrapped in an X509Certificate2 and set as the service
            // certificate the host presents to clients.
            serviceHostEx.Credentials.ServiceCertificate.Certificate = new System.Security.Cryptography.X509Certificates.X509Certificate2(certificate);
        }

        /// <summary>
        /// Explicit interface implementation: the call is reachable only through an IServiceHostMgr
        /// reference and forwards to the base class version.
        /// </summary>
        void IServiceHostMgr.StopAsynchronously()
        {
            base.StopAsynchronously();
        }
    }
}

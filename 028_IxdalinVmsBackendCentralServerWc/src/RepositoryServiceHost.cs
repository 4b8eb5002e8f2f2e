/*
 * Hosts the per-session repository service and publishes the element service and session channel
 * registry as static properties. Service instances read these statics in their constructors, so a
 * host must be constructed before any session opens. Start, OnOpening and Stop add nothing to the
 * base behaviour.
 */
using System;
using Ixdalin.Vms.Backend.Shared.WebServiceFramework;
using Ixdalin.Vms.Server;
using Ixdalin.Vms.Shared.WcfServiceHost;
using ObjectRepository.Storage;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.RepositoryService
{
    internal class RepositoryServiceHost : StartAwareServiceHostMgr<RepositoryServiceImpl>
    {
        /// <summary>
        /// Static and reassigned by every constructor call, so a second host replaces both values
        /// for all sessions opened after it.
        /// </summary>
        internal static IElementService ElementService { get; private set; }
        internal static ISessionChannelRegistry SessionChannelRegistry { get; private set; }

        public RepositoryServiceHost(IElementService elementService, ISessionChannelRegistry sessionChannelRegistry)
        {
            ElementService = elementService;
            // The registry is required here, while the element service is stored exactly as given.
            SessionChannelRegistry = sessionChannelRegistry ?? throw new ArgumentNullException(nameof(sessionChannelRegistry));
        }

        public override void Start()
        {
            base.Start();
        }

        protected override void OnOpening(ServiceHostEx serviceHostEx)
        {
            base.OnOpening(serviceHostEx);
        }

        public override void Stop()
        {
            base.Stop();
        }
    }
}

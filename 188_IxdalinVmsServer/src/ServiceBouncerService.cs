using System;
using System.Collections.Generic;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.SDK;
using Ixdalin.Vms.SDK.Internal;
using Ixdalin.Vms.Service.Shared.Infrastructure.Services;
using log4net;

namespace Ixdalin.Vms.Server
{
    /// <summary>
    /// The server's side of IServiceBouncerService, published as "ServiceBouncerService.rem" on the server's remoting
    /// channels: clients ask it for each remote service by name. It hands out the SDK's ticket-based authentication and
    /// is enabled while the start coordinator runs it.
    /// </summary>
    public class ServiceBouncerService : MarshalByRefObject, IServiceBouncerService, IStartAware
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(ServiceBouncerService));
        private readonly Dictionary<string, MarshalByRefObject> services = new Dictionary<string, MarshalByRefObject>();

        public ServiceBouncerService(UserAuthenticationServiceBase userAuthenticationService)
        {
            services[nameof(ITicketBasedAuthentication)] = new SdkTicketAuthentication(userAuthenticationService);
        }

        public bool Enabled { get; private set; }

        public MarshalByRefObject RequestService(string remoteName)
        {
            services.TryGetValue(remoteName ?? string.Empty, out var service);
            Logger.InfoFormat("Service '{0}' requested: {1}", remoteName, service != null ? "handed out" : "refused");
            return service;
        }

        public override object InitializeLifetimeService() => null;

        public void InitializeModule()
        {
            System.Runtime.Remoting.RemotingServices.Marshal(this, "ServiceBouncerService.rem");
        }

        public void StartModule(StartContext context) => Enabled = true;

        public void StopModule(StartContext context) => Enabled = false;

        public void ShutdownModule()
        {
            System.Runtime.Remoting.RemotingServices.Disconnect(this);
        }

        /// <summary>
        /// The SDK's log-on: a ticket for the SDK application type, then the credentials with the decrypted ticket.
        /// </summary>
        private sealed class SdkTicketAuthentication : MarshalByRefObject, ITicketBasedAuthentication
        {
            private readonly IUserAuthenticationService userAuthenticationService;

            public SdkTicketAuthentication(IUserAuthenticationService userAuthenticationService)
            {
                this.userAuthenticationService = userAuthenticationService;
            }

            public bool IsAuthenticatedSession => userAuthenticationService.GetAuthenticationContext() != null;

            public bool Authenticate(SdkUserCredentials credentials, byte[] ticket)
            {
                return userAuthenticationService.Authenticate(credentials, ticket) == AuthenticationResult.Ok;
            }

            public byte[] GetTicket() => userAuthenticationService.GetTicket(AuthApplicationType.SDK);

            public override object InitializeLifetimeService() => null;
        }
    }
}

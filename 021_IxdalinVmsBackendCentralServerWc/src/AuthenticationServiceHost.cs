/*
 * Hosts the authentication service implementation and passes the services it is built with to
 * every per-session instance through static properties, because those instances are created
 * without arguments. Starting the module also registers PKI encryption of user credentials, based
 * on the host's service certificate.
 */
using Ixdalin.Vms.Backend.Shared.WebServiceFramework;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Server;
using Ixdalin.Vms.Service.Shared.Infrastructure.Services;
using ObjectRepository;
using System;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.AuthenticationService
{
    public sealed class AuthenticationServiceHost : StartAwareServiceHostMgr<AuthenticationServiceImpl>
    {
        public AuthenticationServiceHost(UserAuthenticationServiceBase userAuthenticationService, IObjectBroker objectBroker, ISessionChannelRegistry sessionChannelRegistry)
        {
            UserAuthenticationService = userAuthenticationService ?? throw new ArgumentNullException(nameof(userAuthenticationService));
            ObjectBroker = objectBroker;
            SessionChannelRegistry = sessionChannelRegistry ?? throw new ArgumentNullException(nameof(sessionChannelRegistry));
        }

        public static UserAuthenticationServiceBase UserAuthenticationService { get; private set; }

        public static IObjectBroker ObjectBroker { get; private set; }

        public static ISessionChannelRegistry SessionChannelRegistry { get; private set; }

        public override void StartModule(StartContext context)
        {
            base.StartModule(context);

            // The certificate is read through a lambda each time it is needed rather than here, so
            // encryption uses whatever certificate the running host holds at that moment.
            UserCredentials.AddSupportedEncryption(new PkiEncryption(() => ServiceHost.Credentials.ServiceCertificate.Certificate));
        }
    }
}

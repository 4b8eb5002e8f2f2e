using Ixdalin.Configuration;
using Ixdalin.HostApplication.Api.Support;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Vms.Client.Shared.Authentication;
using Ixdalin.Vms.Shared.Communication.WcfClient;
using Ixdalin.Vms.Shared.WebServices.Contracts.ServerInformation;

namespace Ixdalin.Vms.Client.ConfigClient.Application
{
    /// <summary>
    /// The configuration client's log-on dialog (087's): user and password, offering the user of the last log-on, and
    /// whether the central server answers.
    /// </summary>
    internal class ConfigClientLoginForm : BaseClientLoginForm
    {
        internal ConfigClientLoginForm(GuiApplication application, IProgressIncrementer progressIncrementer)
            : base(((Ixdalin.HostApplication.ApiHost.IApplication)application).Name, application.LoginImage, application.ApplicationOverlayImage,
                   application.Icon, new ServerStateMonitor(new ServerConnectionVerifier()), progressIncrementer)
        {
        }

        /// <summary>
        /// The server answers when a channel to its server information service (endpoint "ServerInformationService")
        /// opens. The endpoint's settings are read once with the dialog, on its thread: Mono's configuration is not safe
        /// to read for the first time from the monitor's thread while the dialog's OK reads it for its own channel.
        /// </summary>
        private class ServerConnectionVerifier : IServerConnectionVerifier
        {
            public ServerConnectionVerifier()
            {
                WcfClientFactory.CreateServerChannelFactory<IServerInformationService>("ServerInformationService", ConfigurationMode.RemoteIp, null).Abort();
            }

            public bool IsServerReachable()
            {
                using (var client = WcfClientFactory.CreateWcfClient<IServerInformationService>("ServerInformationService", ConfigurationMode.RemoteIp))
                {
                    return client.Session.CheckConnection();
                }
            }
        }
    }
}

using System;
using System.Configuration;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ixdalin.HostApplication.Api;
using Ixdalin.HostApplication.Api.Support;
using Ixdalin.HostApplication.Gui;
using Ixdalin.Vms.Client.Shared.Authentication;
using Ixdalin.Vms.Client.Shared.ClientFoundation;
using Ixdalin.Vms.Config.Core;
using Ixdalin.Configuration;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Utilities;
using Ixdalin.Vms.Core;
using ObjectRepository.Vms;

namespace Ixdalin.Vms.Client.ConfigClient.Application
{
    /// <summary>
    /// The configuration client: loads its extensions (ConfigClientPlugins.xml) and shows the pages
    /// they publish, one tab each, in its main window.
    /// </summary>
    internal class ConfigClientApplication : GartevoClientApplication
    {
        public ConfigClientApplication()
            : base("ConfigClient", AuthApplicationType.ConfigClient, WindowStyle.Standard, SystemIcons.Application,
                   new Bitmap(1, 1), new Bitmap(1, 1), new Bitmap(1, 1), new StandardAppearance(WindowStyle.Standard))
        {
        }

        protected override string PostAuthenticationCondition()
        {
            return Ixdalin.Vms.Client.Shared.ClientFoundation.ConfigSection.Condition.Allways;
        }

        /// <summary>
        /// Logs on against the central server named by the setting "CentralServer": the user's
        /// credentials go to the repository service, whose channel logs on when it opens. The
        /// credentials come from the command line (/user: /password:, the silent mode), else from
        /// the log-on dialog (ConfigClientAuthentifier).
        /// </summary>
        protected override bool Authenticate()
        {
            string server = ConfigurationManager.AppSettings["CentralServer"];
            ConfigurationMode.SetIpConnection(server);
            if (!IsSilentAuthenticationRequired())
            {
                var authentifier = new ConfigClientAuthentifier(server, (user, password) => LogOn(user, password, server));
                using (var loginForm = new ConfigClientLoginForm(this, authentifier))
                using (var changePasswordForm = new ChangePasswordDuringLogonForm(((Ixdalin.HostApplication.ApiHost.IApplication)this).Name, LoginImage, ApplicationOverlayImage, Icon))
                {
                    changePasswordForm.ChangePasswordDataAvailable += authentifier.OnChangePasswordDataAvailable;
                    return ((IAuthentifier)authentifier).Authenticate(loginForm, changePasswordForm);
                }
            }

            var arguments = new CmdLineArguments(((Ixdalin.HostApplication.ApiHost.Application)(object)GuiHost.Application).CommandlineWithCredentials.ToArray());
            return LogOn(arguments["user"], arguments["password"] ?? string.Empty, server);
        }

        private bool LogOn(string user, string password, string server)
        {
            var repositoryService = ObjectRepositoryAccess.RepositoryService;
            // Over WCF the configuration client logs on as the management client (199's
            // AuthenticationTypeConverter admits no other client type of this kind).
            repositoryService.SetCredentials(user, password, server, AuthApplicationType.ManagementClient);
            bool loggedOn;
            try
            {
                loggedOn = repositoryService.Client.Session.CheckConnection();
            }
            catch (ObjectDisposedException)
            {
                // Under Mono a refused channel takes its channel factory down with it, so asking
                // the client again for a session fails.
                loggedOn = false;
            }

            if (!loggedOn)
            {
                repositoryService.DisposeClient();
                Log.ErrorFormat("Log-on of '{0}' at {1} refused.", user, server);
                return false;
            }

            ConfigClientSessionContext.LoginName = user;
            // The extensions log on at the server's other services with these (102's scan service factory).
            AuthenticationData = new Ixdalin.HostApplication.ApiHost.AuthenticationData { new System.Net.NetworkCredential(user, password) };
            Log.InfoFormat("'{0}' logged on at {1}.", user, server);
            return true;
        }

        /// <summary>
        /// Runs the message loop on the main window until it is closed.
        /// </summary>
        protected override bool Start()
        {
            bool result = base.Start();
            if (result)
            {
                startProgressIndicator.Stop();
                System.Windows.Forms.Application.Run(MainForm);
            }
            return result;
        }

        protected override void OnReadyToAddForms()
        {
            AddForm(new ConfigMainForm(((Ixdalin.HostApplication.ApiHost.IApplication)this).Name, EntryPoint.ConfigurationControls));
            base.OnReadyToAddForms();
        }
    }
}

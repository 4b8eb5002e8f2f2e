using System.Drawing;
using System.Threading;
using Ixdalin.Configuration;
using Ixdalin.HostApplication.Api;
using Ixdalin.HostApplication.Gui;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Vms.Client.OpClient.Application.ClientSupport;
using Ixdalin.Vms.Client.OpClient.Application.ClientSupport.ChangePassword;
using Ixdalin.Vms.Client.OpClient.Application.ClientSupport.Login;
using Ixdalin.Vms.Client.Shared.Authentication;
using Ixdalin.Vms.Client.Shared.ClientFoundation;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Frontend.OpClient.ServerManagement;
using Ixdalin.Vms.Shared.Keyboard;

namespace Ixdalin.Vms.Client.OpClient.Application.NvrClient
{
    /// <summary>
    /// The operator client ("GuiApplication" of the Bootstrap wiring): logs the user on at the main server through
    /// the login dialog (the server manager "CentralServerManager" of the Authentication wiring), then loads the
    /// user interface ("ApplicationUILoader") and runs until its forms are closed.
    /// </summary>
    internal class OperatorClientApplication : GartevoClientApplication
    {
        public OperatorClientApplication()
            : base("Operator Client", AuthApplicationType.OperatorClient, WindowStyle.Standard, SystemIcons.Application,
                   new Bitmap(1, 1), new Bitmap(1, 1), new Bitmap(1, 1), new StandardAppearance(WindowStyle.Standard))
        {
        }

        protected override string PostAuthenticationCondition()
        {
            return Ixdalin.Vms.Client.Shared.ClientFoundation.ConfigSection.Condition.Allways;
        }

        protected override bool Authenticate()
        {
            var centralServerManager = ServiceProvider.GetObject<CentralServerManager>("CentralServerManager");
            // Before any connection was stored (first start) the client connects to this machine.
            var lastUsedServer = GetLastUsedServer(false);
            centralServerManager.SetNewMainServer(string.IsNullOrEmpty(lastUsedServer) ? "127.0.0.1" : lastUsedServer, () => CancellationToken.None);

            var loginDialog = new OcGuiAuthDataProvider(this, AuthApplicationType.OperatorClient, centralServerManager, centralServerManager,
                () => Log.Info("Log-on cancelled."), string.Empty, string.Empty, false);
            loginDialog.OnSiteConnectionChanged += (sender, e) =>
            {
                centralServerManager.SetNewMainServer(ConfigurationMode.RemoteIp, () => CancellationToken.None);
                loginDialog.ServerStateMonitor = new ServerStateMonitor(OcGuiAuthDataProvider.CreateServerConnectionVerifier(centralServerManager));
            };

            var changePasswordDialog = new OcGuiChangePasswordDataProvider(this, AuthApplicationType.OperatorClient, centralServerManager);
            return new OcAuthentifier(centralServerManager).Authenticate(loginDialog, changePasswordDialog);
        }

        /// <summary>
        /// After the log-on's wiring is pushed, makes the objects of the component wiring that work only through the
        /// events they subscribe to: the connector that takes the servers' alarms into the client's alarm service, the
        /// alarm list's controllers, the general controllers (camera logbook entries, always maximized, camera visibility),
        /// the audio intercom's, the runner of the workstation's startup scriptlet, the alarm sound and screen saver break
        /// controllers, the loader of the operator's options and the cameo sequence controller; and starts the
        /// workstation's keyboard.
        /// </summary>
        protected override void Authenticated()
        {
            base.Authenticated();
            ServiceProvider.GetObject<object>("ServerAlarmPullConnector");
            ServiceProvider.GetObject<object>("AlarmListController");
            ServiceProvider.GetObject<object>("AlarmListAlarmTabController");
            ServiceProvider.GetObject<object>("CameraAccessLogController");
            ServiceProvider.GetObject<object>("AlwaysMaximizedHandler");
            ServiceProvider.GetObject<object>("CameraVisibilityTracker");
            ServiceProvider.GetObject<object>("IntercomToolController");
            ServiceProvider.GetObject<object>("ExecuteScriptOnAppStarted");
            ServiceProvider.GetObject<object>("AlarmAudioController");
            ServiceProvider.GetObject<object>("AlarmBreakController");
            ServiceProvider.GetObject<object>("UserOptionsLoader");
            ServiceProvider.GetObject<object>("CameoSequenceController");
            ServiceProvider.GetObject<IKeyboardPlugIn>("KeyboardPlugIn").Start();
        }

        /// <summary>
        /// Runs the message loop until the application stops.
        /// </summary>
        protected override bool Start()
        {
            bool result = base.Start();
            if (result)
            {
                startProgressIndicator.Stop();
                System.Windows.Forms.Application.Run();
            }

            return result;
        }

        protected override void OnReadyToAddForms()
        {
            ServiceProvider.GetObject<IApplicationUILoader>("ApplicationUILoader").Load();
            base.OnReadyToAddForms();
        }
    }
}

using System;
using System.ComponentModel;
using System.Net;
using System.Threading;
using Application = System.Windows.Application;
using Ixdalin.HostApplication.Api.Support;
using Ixdalin.HostApplication.ApiHost;
using Ixdalin.Utilities;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.AuthenticationDataProviders
{
    /// <summary>
    /// Hands the wizard's user to the silent log-on at the central server of the setting "CentralServer", once that
    /// server is alive. The user is read from the settings "ConfigWizardUserName" and "ConfigWizardPassword", so the
    /// data is available as soon as the wizard's application is up (its first activation, on the UI thread).
    /// </summary>
    public abstract class ConfigWizardSilentAuthenticationDataProvider : IAuthenticationDataProvider
    {
        private const int ServerAliveCheckInterval = 1000;

        protected readonly string connectionString = ConfigReader.GetString("CentralServer", null);

        private readonly IServerStateMonitorProvider serverStateMonitorProvider;
        private readonly IPopUpDialogProvider popUpDialogProvider;
        private readonly ICancelInformer cancelInformer;
        private readonly AuthenticationData authenticationData = new AuthenticationData();

        protected ConfigWizardSilentAuthenticationDataProvider(IServerStateMonitorProvider serverStateMonitorProvider,
            IPopUpDialogProvider popUpDialogProvider, ICancelInformer cancelInformer)
        {
            this.serverStateMonitorProvider = serverStateMonitorProvider;
            this.popUpDialogProvider = popUpDialogProvider;
            this.cancelInformer = cancelInformer;
            authenticationData.Add(new NetworkCredential(ConfigReader.GetString("ConfigWizardUserName", string.Empty),
                ConfigReader.GetString("ConfigWizardPassword", string.Empty)));
            if (Application.Current != null)
            {
                Application.Current.Activated += OnApplicationActivated;
            }
        }

        private void OnApplicationActivated(object sender, EventArgs e)
        {
            ((Application)sender).Activated -= OnApplicationActivated;
            AuthenticationDataAvailable?.Invoke(this, new CancelEventArgs());
        }

        public event EventHandler<CancelEventArgs> AuthenticationDataAvailable;

        public AuthenticationData AuthenticationData
        {
            get { return authenticationData; }
        }

        public Guid FirstUserGroupId { get; set; }

        public Guid FourEyesPairGroupGuid { get; set; }

        protected IRemoteServerStateMonitor ServerStateMonitor
        {
            get { return serverStateMonitorProvider.GetServerStateMonitor(); }
        }

        public abstract bool CollectAuthenticationData();

        public bool StoreAuthenticationData()
        {
            return true;
        }

        /// <summary>
        /// Waits, with a notice shown, until the server is alive; false when the user cancelled the wizard.
        /// </summary>
        protected bool WaitForServer()
        {
            bool cancelled = false;
            EventHandler onCancel = (s, e) => cancelled = true;
            cancelInformer.Cancel += onCancel;
            popUpDialogProvider.ShowDialog(connectionString);
            try
            {
                while (!cancelled && !ServerStateMonitor.IsAlive)
                {
                    Thread.Sleep(ServerAliveCheckInterval);
                }

                return !cancelled;
            }
            finally
            {
                popUpDialogProvider.HideDialog();
                cancelInformer.Cancel -= onCancel;
            }
        }
    }
}

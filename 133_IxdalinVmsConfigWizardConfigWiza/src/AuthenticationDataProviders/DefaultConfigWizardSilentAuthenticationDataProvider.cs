/*
 * Points the server state monitor at the connection string, monitors it, and returns true if the
 * server is alive or WaitForServer returns true; monitoring is stopped even on failure.
 */
using Ixdalin.Vms.Client.Shared.Authentication;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.AuthenticationDataProviders
{
	public class DefaultConfigWizardSilentAuthenticationDataProvider :
		ConfigWizardSilentAuthenticationDataProvider
	{
		public DefaultConfigWizardSilentAuthenticationDataProvider(
			IServerStateMonitorProvider serverStateMonitorProvider,
			IPopUpDialogProvider popUpDialogProvider, ICancelInformer cancelInformer)
			: base(serverStateMonitorProvider, popUpDialogProvider, cancelInformer)
		{
		}

		public override bool CollectAuthenticationData()
		{
			try
			{
				// The remote IP is set only when it differs from the connection string.
				if (ServerStateMonitor.GetRemoteIp() != connectionString)
				{
					ServerStateMonitor.SetRemoteIp(connectionString);
				}

				ServerStateMonitor.StartMonitoring();

				// WaitForServer runs only when the server is not already alive.
				return ServerStateMonitor.IsAlive || WaitForServer();
			}
			finally
			{
				ServerStateMonitor.StopMonitoring();
			}
		}
	}
}

using Ixdalin.Vms.Client.Shared.Authentication;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces
{
    /// <summary>
    /// Hands out the monitor of the central server the wizard configures.
    /// </summary>
    public interface IServerStateMonitorProvider
    {
        IRemoteServerStateMonitor GetServerStateMonitor();
    }

    /// <summary>
    /// A server state monitor whose server address can be read and changed.
    /// </summary>
    public interface IRemoteServerStateMonitor : IServerStateMonitor
    {
        string GetRemoteIp();

        void SetRemoteIp(string remoteIp);
    }
}

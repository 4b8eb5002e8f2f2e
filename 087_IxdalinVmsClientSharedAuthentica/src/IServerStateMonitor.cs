namespace Ixdalin.Vms.Client.Shared.Authentication
{
    /// <summary>
    /// Watches, while monitoring, whether the server to log on to is reachable.
    /// </summary>
    public interface IServerStateMonitor
    {
        bool IsAlive { get; }

        bool IsMonitoring { get; }

        void StartMonitoring();

        void StopMonitoring();
    }
}

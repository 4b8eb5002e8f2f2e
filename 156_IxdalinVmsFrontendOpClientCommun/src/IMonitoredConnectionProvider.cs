namespace Ixdalin.Vms.Frontend.OpClient.Communication
{
    using Ixdalin.Vms.Frontend.Shared.ConnectionMonitoring;

    /// <summary>
    /// Provides a monitored connection.
    /// </summary>
    public interface IMonitoredConnectionProvider
    {
        /// <summary>
        /// Gets the monitored connection.
        /// </summary>
        /// <returns>Returns the <see cref="IMonitoredConnection"/> for this proxy.</returns>
        IMonitoredConnection GetConnectionMonitor();
    }
}

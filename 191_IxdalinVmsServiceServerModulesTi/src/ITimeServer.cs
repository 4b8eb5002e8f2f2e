namespace Ixdalin.Vms.Service.Server.Modules.TimeService
{
    /// <summary>
    /// Implementations are expected to warn on failure rather than throw.
    /// </summary>
    public interface ITimeServer
    {
        /// <summary>
        /// Start/initialize time server.
        /// </summary>
        void Start();

        /// <summary>
        /// Stop/shutdown time server.
        /// </summary>
        void Stop();
    }
}

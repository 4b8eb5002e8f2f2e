namespace Ixdalin.Vms.Server
{
    /// <summary>
    /// The server's local event manager as seen by server modules: raises the system events
    /// (error, warning, info) that operators see and the logbook records.
    /// </summary>
    public interface IEventManagerLocal
    {
        void SendSystemError(string text);

        void SendSystemWarning(string text);

        void SendSystemInfo(string text);
    }
}

using log4net;

namespace Ixdalin.Vms.Server
{
    /// <summary>
    /// The central server's local event manager as the server modules see it (IEventManagerLocal):
    /// takes the system events (error, warning, info) that the modules raise and reports them in
    /// the server's log, each at its own level. The server's event distribution to the clients is
    /// missing from the first commit, so the log is where the system events show.
    /// </summary>
    public class EventManagerLocal : IEventManagerLocal
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(EventManagerLocal));

        public void SendSystemError(string text)
        {
            Logger.ErrorFormat("System event (error): {0}", text);
        }

        public void SendSystemWarning(string text)
        {
            Logger.WarnFormat("System event (warning): {0}", text);
        }

        public void SendSystemInfo(string text)
        {
            Logger.InfoFormat("System event (info): {0}", text);
        }
    }
}

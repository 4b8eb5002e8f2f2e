using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using log4net;

namespace Ixdalin.HostApplication.RestarterApi
{
    /// <summary>
    /// Restarts a client: either by itself (a new process of the same program) or by the supervisor
    /// process that watches it, which reads the lines given here from its pipe.
    /// </summary>
    public static class Restarter
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(Restarter));

        /// <summary>
        /// The lines that ask the supervisor to restart the client: "/restart", the message to show
        /// ("/message=..."), then the client's arguments.
        /// </summary>
        public static IList<string> GetSupervisorArgsList(string message, IList<string> applicationArgs)
        {
            return new[] { "/restart", "/message=" + message }.Concat(applicationArgs ?? new List<string>()).ToList();
        }

        /// <summary>
        /// Starts a new process of the running program with the given arguments.
        /// </summary>
        public static void RestartCurrentProcess(string message, string args)
        {
            Logger.InfoFormat("Restarting the current process ({0}) with arguments: {1}", message, args);
            Process.Start(Process.GetCurrentProcess().MainModule.FileName, args ?? string.Empty);
        }
    }
}

/*
 * Command-line entry point. It takes exactly one service name and builds a controller around a
 * wrapped ServiceController, using two-minute timeouts and one attempt per shutdown step. It then
 * runs a restart. Any exception thrown by the restart is logged and turned into the
 * ShutdownImpossible exit code.
 */
#region Using Directives

using System;
using System.Reflection;
using log4net;

#endregion

namespace Ixdalin.ServiceRestarter
{
    public class ServiceRestarter
    {
        private static readonly TimeSpan defaultTimeout = new TimeSpan(0, 2, 0);
        private static readonly IServiceRestarterHelper restarterHelper = new ServiceRestarterHelper();
        private const string extension = ".exe";

        private static readonly ILog logger = LogManager.GetLogger(typeof(ServiceRestarter));
        private static readonly TimeSpan stopTimeout = defaultTimeout;
        private static readonly TimeSpan exitTimeout = defaultTimeout;

        /// <summary>
        /// One attempt each for the graceful stop and for the kill, because the controller loops
        /// only while its retry count is below this value.
        /// </summary>
        private const int defaultRetries = 1;

        public static void Main(string[] args)
        {
            if(args.Length != 1)
            {
                Console.Error.WriteLine(string.Format("Usage: {0} {1}", GenerateFileName(Assembly.GetCallingAssembly().FullName), "<Servicename>"));
                // DoExit on ServiceRestarterHelper calls Environment.Exit, so args[0] below is
                // never read with a wrong argument count.
                restarterHelper.DoExit(ServiceRestarterErrorCodes.WrongCommandLine);
            }

            string name = args[0];


            try
            {
                ServiceRestarterController controller = new ServiceRestarterController(new ServiceControllerWrapper(name), stopTimeout, exitTimeout, defaultRetries, restarterHelper);
                controller.Restart();
            }
            catch (Exception e)
            {
                logger.ErrorFormat("Error on restart: {0}.", e);
                // Reached only when Restart throws; when both shutdown steps fail, Restart has
                // already ended the process itself.
                restarterHelper.DoExit(ServiceRestarterErrorCodes.ShutdownImpossible);
            }
        }

        /// <summary>
        /// Keeps the text before the first comma and appends ".exe": "Restarter, Culture=neutral"
        /// becomes "Restarter.exe", and a name with no comma just gets ".exe" added.
        /// </summary>
        private static string GenerateFileName(string assemblyInformation)
        {
            int indexOfComma = assemblyInformation.IndexOf(',');

            if (indexOfComma == -1)
            {
                return assemblyInformation + extension;
            }
            else
            {
                return assemblyInformation.Remove(indexOfComma) + extension;
            }
        }
    }
}

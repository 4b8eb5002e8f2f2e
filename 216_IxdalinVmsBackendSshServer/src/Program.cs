/*
 * Entry point that configures log4net from a file named in the application configuration and then
 * runs GartevoSshNtService. The service runs under the Service Control Manager, or interactively
 * when the first argument is /console. In console mode the service is started through its public
 * Start method, runs until input is read, and is then stopped. Non-critical exceptions escaping
 * either mode are logged, and Main returns normally.
 */
using System;
using System.IO;
using System.ServiceProcess;

using Ixdalin.IoCServiceProvider;
using Ixdalin.Utilities;
using Ixdalin.Win32;

using log4net;
using log4net.Config;

namespace Ixdalin.Vms.Backend.SshServer
{
    internal class Application
    {
        public const string Name = "IxraDex";
        public const string Description = "IxraDex Service";
        private static readonly ILog Logger = LogManager.GetLogger(typeof(Application));

        [STAThread]
        static void Main(string[] args)
        {
            try
            {
                // The Log4netConfigFile setting is resolved against this assembly's folder; an
                // empty setting leaves just the folder itself.
                string binFolder = Path.GetDirectoryName(System.Reflection.Assembly.GetCallingAssembly().Location) ?? string.Empty;
                string log4netConfigFile = ConfigReader.GetString("Log4netConfigFile", string.Empty);
                var fileInfo = new FileInfo(Path.Combine(binFolder, log4netConfigFile));

                // Set additional environment variable COMMONAPPDATA, this can be used to set the proper location for appenders 
                // of log4net xml config file
                int errVal = Kernel.SetEnvironmentVariable("COMMONAPPDATA", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));
                // A zero return is treated as failure; the variable has to exist before
                // ConfigureAndWatch so that the XML configuration can reference it.
                if (errVal == 0)
                {
                    Logger.ErrorFormat("Setting environment variable COMMONAPPDATA failed with return value {0}.", errVal);
                }

                // The file is also watched, so edits to the log4net configuration take effect
                // while the service keeps running.
                XmlConfigurator.ConfigureAndWatch(fileInfo);

                Logger.Info("Service starting");

                Run(args);

                Logger.Info("Service stopped");
            }
            catch (Exception exception)
            {
                Logger.Error("Application", exception);

                if (ExceptionHandler.IsCritical(exception))
                {
                    throw;
                }
            }
        }

        private static void Run(string[] args)
        {
            //runs along the console or service mode 
            string parameter = string.Empty;
            // Only the first argument counts, compared case-insensitively: "/console" and
            // "/Console" both select console mode, while no arguments or anything else runs as a
            // service.
            if (args.Length > 0)
            {
                parameter = args[0].ToUpperInvariant();
            }

            if (parameter == "/CONSOLE")
            {
                RunConsole();
            }
            else
            {
                RunService();
            }
        }

        private static void RunService()
        {
            var services = new ServiceBase[] { new GartevoSshNtService(Name) };
            ServiceBase.Run(services);
        }

        private static void RunConsole()
        {
            Console.ForegroundColor = ConsoleColor.White;
            Console.WriteLine();

            var service = new GartevoSshNtService(Name);
            service.Start();

            Console.WriteLine(string.Format(Properties.Resources.ConsoleStartMessageFormat, Name));
            // Blocks until the console delivers input, normally after Enter, and then falls
            // through to stop the service.
            Console.Read();

            string exitMessage = string.Format(Properties.Resources.ConsoleExitMessageFormat, Name);
            Console.WriteLine();
            Console.WriteLine(exitMessage);

            service.Stop();
        }
    }
}

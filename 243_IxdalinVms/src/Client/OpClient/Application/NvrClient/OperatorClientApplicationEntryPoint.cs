using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Reflection;
using System.Text;
using System.Threading;
using Ixdalin.HostApplication.Api.Application;
using Ixdalin.HostApplication.ApiHost;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Utilities;
using Ixdalin.Vms.Client.Shared.ClientFoundation.ConfigSection;
using Ixdalin.Vms.Internal;
using Ixdalin.Win32;
using log4net;
using ApiHostApplication = Ixdalin.HostApplication.ApiHost.Application;
using Process = System.Diagnostics.Process;

namespace Ixdalin.Vms.Client.OpClient.Application.NvrClient
{
    /// <summary>
    ///     Class containing the operator client application entry point.
    /// </summary>
    class OperatorClientApplicationEntryPoint
    {
        /// <summary>
        /// The operator client configuration file relative path to the data folder.
        /// </summary>
        private const string OperatorClientOnlyConfigurationFilePath = @"..\AppData\Client\OpClient\ApplicationWiring\Nvr\OpClientOnly.config";

        /// <summary>
        ///     Name of the operator client executable.
        /// </summary>
        private const string OperatorClientExecutable = "OperatorClient.exe";

        /// <summary>
        /// Startup message key.
        /// </summary>
        private const string ShowStartupMessageKey = "ShowStartupMessage";
        
        /// <summary>
        /// Program entry point.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Set initial process security

            DComSupport.CoInitializeSecurity(IntPtr.Zero, -1, IntPtr.Zero, IntPtr.Zero,
                DComSupport.RpcLevel.None, // This is taken from Vista+ C++ code sample.
                DComSupport.RpcImpers.Identify, // This is taken from Vista+ C++ code sample.
                IntPtr.Zero, 0, IntPtr.Zero);

            // Set DPI awareness

            if (OperatingSystemHelper.IsThreadDpiHostingBehaviorSupported() && OperatingSystemHelper.IsThreadDpiAwarenessContextSupported())
            {
                // Mixed hosting lets child windows keep their own DPI mode while this thread's
                // windows run DPI-unaware and are bitmap-scaled by the system.
                User.SetThreadDpiHostingBehavior(User.ThreadDpiHostingBehavior.DPI_HOSTING_BEHAVIOR_MIXED);
                User.SetThreadDpiAwarenessContext(User.DPI_AWARENESS_CONTEXT_UNAWARE);
            }

            // Passing an empty string removes the current directory from the DLL search order for
            // the rest of the process.
            Kernel.SetDllDirectory(string.Empty);

            // Allow to run one process of the operator client running in 'Single Instance Mode' and termiante all other proceses of operator clients running in 'Single Instance Mode' or ones having started this way.
            // Allow to run multiple proceses of operator clients running in 'Multiple Instance Mode'.
            if (!HandleOperatorClientInstances())
            {
                // Nothing is set up yet beyond COM security and DPI mode, so returning here just
                // ends the process.
                return;
            }

            // Allow to load workarea with error from another thread using Application.ApplicationExceptions
            ApplicationExceptions.ExceptionsShouldBeRaised = false;

            // Get context provider and push bootstrapping configuration
            var provider =
                ServiceProviderSetting<StackedApplicationContextProvider>.Setup();
            // Read only after HandleOperatorClientInstances has added the client-only
            // configuration file, so the section can draw on it.
            var config = GartevoConfigurationManager.GetSection<WiringConfigSection>("WiringDef");

            // Bootstrap definitions have to be on the context stack before the GUI application
            // object can be resolved.
            provider.PushContext(config.ObjectDefinitions(
                "Bootstrap", Condition.Allways));

            // Resolved only for its side effects; StartApp resolves it again and uses that result.
            ServiceProvider.GetObject<IGuiApplication>("GuiApplication");

            var fi = new FileInfo(Assembly.GetExecutingAssembly().Location);

            // Authentication definitions are pushed inside StartApp, on top of Bootstrap, so they
            // take precedence.
            StartApp(config, provider);
        }

        /// <summary>
        /// Gets the process infos of processes using the same application protocol / the same data folder /  running on the same profile.
        /// </summary>
        /// <returns></returns>
        private static List<ProcessInfo> GetProcessInfos()
        {
            // Other processes are matched by the entry assembly's module file name, so a renamed
            // executable is not found.
            var assembly = Assembly.GetEntryAssembly();
            var exeName = assembly.ManifestModule.Name;

            var processInfos = new List<ProcessInfo>();
            // WQL string literals need backslashes and single quotes escaped; for example an exe
            // name holding one quote gets it turned into backslash quote.
            string queryString = string.Format("SELECT ProcessId, CreationDate, CommandLine FROM Win32_Process WHERE Name={0}", "'" + exeName.Replace("\\", "\\\\").Replace("'", "\\'") + "'");
            using (var searcher = new ManagementObjectSearcher(queryString))
            {
                using (var collection = searcher.Get())
                {
                    foreach (var enumerator in collection)
                    {
                        // CommandLine can be null for processes this user may not query; the
                        // caller skips those.
                        var commandLine = (string)enumerator["CommandLine"];

                        // WMI returns ProcessId as uint; an id above int.MaxValue would make
                        // Convert throw OverflowException.
                        var processId = Convert.ToInt32((uint) enumerator["ProcessId"]);
                        var startTime = ManagementDateTimeConverter.ToDateTime(enumerator["CreationDate"].ToString());

                        processInfos.Add(new ProcessInfo(processId, startTime, commandLine));
                    }
                }
            }

            return processInfos;
        }

        /// <summary>
        /// Gets the state of a possible running instance.
        /// </summary>
        /// <returns>The state of a possible running instance.</returns>
        private static RunningInstanceState GetRunningInstanceState()
        {
            var processInfos = GetProcessInfos();

            // Oldest first, so the earliest started client decides the state.
            processInfos.Sort((x, y) => x.StartTime.CompareTo(y.StartTime));

            var state = RunningInstanceState.None;

            int currentProcessId;
            using (var currentProcess = Process.GetCurrentProcess())
            {
                currentProcessId = currentProcess.Id;
            }

            // The loop stops at the first other process with a readable command line, so only that
            // one instance counts.
            foreach (var processInfo in processInfos)
            {
                if (processInfo.ProcessId != currentProcessId)
                {
                    if (processInfo.CommandLine != null)
                    {
                        // Splitting on spaces breaks apart quoted arguments that contain spaces,
                        // which can change how the flag is read.
                        var commandLine = new CommandLine(processInfo.CommandLine.Split(' '));
                        if (commandLine.ArgumentAsBool(CommandLineArgumentStrings.IsSingleInstance, CommandLineArgumentStrings.IsSingleInstanceDefault))
                        {
                            state = RunningInstanceState.SingleInstance;
                            break;
                        }

                        state = RunningInstanceState.MultiInstance;
                        break;
                    }
                }
            }

            return state;
        }

        /// <summary>
        /// Returns true, if the operator client can continue starting.
        /// Returns false, if the operator client can not continue starting.
        /// </summary>
        /// <returns>The result is returned synchronously.</returns>
        /// <remarks>
        /// It allows only one operator client running in 'Single Instance Mode'.
        /// Multiple operator clients running in 'Multiple Instance Mode' are allowed.
        /// </remarks>
        private static bool HandleOperatorClientInstances()
        {
            // Has to run before the mutex section, which sets up logging and reads single-instance
            // settings.
            GartevoConfigurationManager.AddConfiguration(OperatorClientOnlyConfigurationFilePath);

            RunningInstanceState state;
            CommandLineArgument<bool> commandLine;
            bool isSingleInstance;
            ILog logger;
            // The named mutex makes concurrent starts take turns, so two clients cannot both see
            // no other instance and both go on.
            using (var mutex = new Mutex(false, @"OperatorClient.StartupSync"))
            {
                try
                {
                    // WaitOne with no timeout blocks until any other starting client releases the
                    // mutex.
                    mutex.WaitOne();
                    ApiHostApplication.SetupLogging();

                    state = GetRunningInstanceState();

                    commandLine = CommandLine.GetArgumentAsBool(CommandLineArgumentStrings.IsSingleInstance, CommandLineArgumentStrings.IsSingleInstanceDefault);
                    logger = LogManager.GetLogger(typeof(OperatorClientApplicationEntryPoint));
                    isSingleInstance = ApiHostApplication.IsSingleInstance(true);
                }
                finally
                {
                    // Released before the banner is built; only the process check and mode lookup
                    // are serialized.
                    mutex.ReleaseMutex();
                }
            }

            var message = new StringBuilder();
            message.AppendLine();
            message.AppendLine();
            message.AppendLine("************************************************************************");
            message.AppendLine("***                                                                  ***");

            // Single mode needs no running multi-instance client and the IsSingleInstance check to
            // pass as well.
            if (state != RunningInstanceState.MultiInstance && commandLine)
            {
                if (!isSingleInstance)
                {
                    GuiApplication.NotifyStartingDisabled();
                    return false;
                }

                message.AppendLine("***        Application is starting in 'Single Instance Mode'.        ***");
            }
            else if (state != RunningInstanceState.SingleInstance && !commandLine)
            {
                message.AppendLine("***       Application is starting in 'Multiple Instance Mode'.       ***");
            }
            else
            {
                // Any other mix of own and found mode stops start-up after telling the user.
                GuiApplication.NotifyStartingDisabled();
                return false;
            }

            LogStartMessage(logger, message);

            return true;
        }

        /// <summary>
        /// Starts the application either via supervisor, or directly.
        /// </summary>
        private static void StartApp(WiringConfigSection config, StackedApplicationContextProvider stackedProvider)
        {
            var app = ServiceProvider.GetObject<IGuiApplication>("GuiApplication");
            
            stackedProvider.PushContext(config.ObjectDefinitions(
                "Authentication", Condition.Allways));

            // When the supervisor is started here, this process does not start the GUI and Main
            // returns.
            if (!SupervisorProxy.TryStartSupervisorAtStartup())
            {
                app.Start();
            }
        }

        private static void LogStartMessage(ILog logger, StringBuilder message)
        {
            var version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            message.AppendLine("***                                                                  ***");
            message.AppendLine("***                                                                  ***");
            // The padding is fixed, so a version string of another length leaves the right border
            // out of line.
            message.AppendFormat("***                     Build: {0}                            ***", version);
            message.AppendLine();
            message.AppendLine("***                                                                  ***");
            message.AppendLine("************************************************************************");

            logger.Info(message.ToString());
        }

        /// <summary>
        ///     State of a possible running operator client instance.
        /// </summary>
        private enum RunningInstanceState
        {
            /// <summary>
            ///     No operator client instance found.
            /// </summary>
            None,

            /// <summary>
            ///     An operator client instance running in 'SingleInstanceMode' found.
            /// </summary>
            SingleInstance,

            /// <summary>
            ///     An operator client instance running in 'MultiInstanceMode' found.
            /// </summary>
            MultiInstance
        }

        /// <summary>
        ///     Class to hold information about an operator client instance.
        /// </summary>
        private class ProcessInfo
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="ProcessInfo"/> class.
            /// </summary>
            /// <param name="processId">The process id.</param>
            /// <param name="startTime">The process start time.</param>
            /// <param name="commandLine">The process command line.</param>
            public ProcessInfo(int processId, DateTime startTime, string commandLine)
            {
                CommandLine = commandLine;
                ProcessId = processId;
                StartTime = startTime;
            }

            /// <summary>
            /// The process command line.
            /// </summary>
            public string CommandLine { get; private set; }

            /// <summary>
            /// The process id.
            /// </summary>
            public int ProcessId { get; private set; }

            /// <summary>
            /// The process start time.
            /// </summary>
            public DateTime StartTime { get; private set; }
        }
    }
}

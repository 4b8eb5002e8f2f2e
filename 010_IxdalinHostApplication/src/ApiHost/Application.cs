using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Ixdalin.HostApplication.Api.Support;
using Ixdalin.RuntimeExtension;
using Ixdalin.Utilities;
using log4net;
using log4net.Config;

namespace Ixdalin.HostApplication.ApiHost
{
    /// <summary>
    /// Base of the host applications: runs their life (update check, log-on, start with progress
    /// indicator and Load, exit with Unload), handles unhandled exceptions and restarts, through the
    /// supervisor process when one watches the application.
    /// </summary>
    public abstract class Application : IApplication
    {
        private readonly string name;
        private volatile ApplicationStatus status = ApplicationStatus.Stopped;
        private volatile bool stopRequested;
        private volatile bool loadStarted;
        private readonly XmlBatchLoader plugInLoader = new XmlBatchLoader();

        /// <summary>
        /// False when exception handling was switched off (constructor argument or /debug).
        /// </summary>
        protected readonly bool handleUnhandledExceptions;

        /// <summary>
        /// The progress indicator of the start; set from <see cref="GetProgressIndicator"/> before
        /// <see cref="Load"/> runs.
        /// </summary>
        protected IProgressIndicator startProgressIndicator;

        protected Application(string name, bool forceDisableExceptionHandling, ISupervisorProxy supervisorProxy)
        {
            this.name = name;
            this.Log = LogManager.GetLogger(this.GetType());
            this.SupervisorProxy = supervisorProxy ?? new NoSupervisorProxy();
            this.handleUnhandledExceptions = !forceDisableExceptionHandling && !IsDebugMode();

            if (this.handleUnhandledExceptions)
            {
                AppDomain.CurrentDomain.UnhandledException += (sender, e) => this.OnUnhandledException(sender, e.ExceptionObject as Exception);
            }
        }

        public event EventHandler Starting;

        public event EventHandler Started;

        public event EventHandler<ApplicationStopEventArgs> Stopping;

        public string Name
        {
            get { return this.name; }
        }

        public ApplicationStatus Status
        {
            get { return this.status; }
        }

        /// <summary>
        /// The credentials of the log-on; set by the application when the user has logged on.
        /// </summary>
        public AuthenticationData AuthenticationData { get; protected set; }

        /// <summary>
        /// True from a restart request on; the stop that follows is part of the restart.
        /// </summary>
        public bool IsRestarting { get; private set; }

        /// <summary>
        /// The command line arguments without the program path.
        /// </summary>
        public IList<string> Commandline
        {
            get { return Environment.GetCommandLineArgs().Skip(1).ToList(); }
        }

        /// <summary>
        /// The command line arguments followed by the authentication data the supervisor handed over.
        /// </summary>
        public IList<string> CommandlineWithCredentials
        {
            get
            {
                IEnumerable<string> received = this.SupervisorProxy.IsActive ? this.SupervisorProxy.ReceivedAuthenticationData : null;
                return this.Commandline.Concat(received ?? Enumerable.Empty<string>()).ToList();
            }
        }

        protected ILog Log { get; }

        protected ISupervisorProxy SupervisorProxy { get; }

        /// <summary>
        /// Runs the life of the application: the software update check, the log-on, then
        /// <see cref="Start()"/>, which returns when the application has ended (a concrete application
        /// runs its message loop there), and finally <see cref="Exit"/>. A failed update check or
        /// log-on goes straight to Exit.
        /// </summary>
        void IApplication.Start()
        {
            if (this.status != ApplicationStatus.Stopped || this.stopRequested)
            {
                throw new ApplicationStubException($"Application {this.name} cannot be started in status {this.status}.");
            }

            this.status = ApplicationStatus.Starting;

            if (this.SupervisorProxy.IsActive)
            {
                this.SupervisorProxy.RetrieveAuthenticationData();
            }

            if (this.TryUpdateSoftwareVersion())
            {
                this.Log.Info("A new software version is being installed; the application ends.");
            }
            else if (!this.Authenticate())
            {
                this.Log.Info("Log-on failed or cancelled; the application ends.");
            }
            else
            {
                this.Authenticated();
                this.Start();
            }

            this.Exit();
        }

        /// <summary>
        /// True when a new software version is being installed, so this instance has to end. The
        /// base has no update to install.
        /// </summary>
        protected virtual bool TryUpdateSoftwareVersion()
        {
            return false;
        }

        /// <summary>
        /// Logs the user on; false when it failed or was cancelled. The base needs no log-on.
        /// </summary>
        protected virtual bool Authenticate()
        {
            return true;
        }

        /// <summary>
        /// Runs after a successful log-on, before the start.
        /// </summary>
        protected virtual void Authenticated()
        {
        }

        /// <summary>
        /// Loads the application under the progress indicator, raises Starting (the extensions loaded
        /// meanwhile subscribe to it) and reports it started; the indicator stays up for the caller to
        /// stop, unless the load fails. False when a stop was requested meanwhile (e.g. a cancelled login).
        /// </summary>
        protected virtual bool Start()
        {
            this.startProgressIndicator = this.GetProgressIndicator(this.GetNumberOfStepsForProgressIndicator());
            this.loadStarted = true;
            try
            {
                this.Load();
            }
            catch
            {
                this.startProgressIndicator.Stop();
                throw;
            }

            if (this.stopRequested)
            {
                this.startProgressIndicator.Stop();
                return false;
            }

            this.Starting?.Invoke(this, EventArgs.Empty);
            this.status = ApplicationStatus.Started;
            this.Started?.Invoke(this, EventArgs.Empty);
            return true;
        }

        /// <summary>
        /// Ends the application after its life: stops it when that has not happened yet.
        /// </summary>
        protected virtual void Exit()
        {
            this.Stop();
        }

        /// <summary>
        /// Stops the application: raises Stopping, unloads and ends the message loop. False when
        /// it is already stopping.
        /// </summary>
        protected virtual bool Stop()
        {
            if (this.stopRequested)
            {
                return false;
            }

            this.stopRequested = true;
            ApplicationStatus statusBefore = this.status;
            this.status = ApplicationStatus.Stopping;
            this.Log.InfoFormat("Stopping application {0} (status was {1})", this.name, statusBefore);

            this.Stopping?.Invoke(this, new ApplicationStopEventArgs());
            // After a failed log-on nothing was loaded, so there is nothing to unload.
            if (this.loadStarted)
            {
                this.Unload();
            }

            if (this.SupervisorProxy.IsActive && !this.IsRestarting)
            {
                this.SupervisorProxy.NotifyShutdown();
            }

            this.status = ApplicationStatus.Stopped;
            System.Windows.Forms.Application.ExitThread();
            return true;
        }

        public bool IsApplicationStopping()
        {
            return this.stopRequested;
        }

        public void AccidentalRestart(string message)
        {
            this.Restart(message, restartingApplication: true, restartWithNewLogon: false);
        }

        /// <summary>
        /// Restarts the application: the supervisor starts the new instance when there is one (it
        /// gets the credentials unless a new logon is wanted), otherwise a new process of the same
        /// program starts with the command line. Then this instance stops.
        /// </summary>
        public void Restart(string message, bool restartingApplication, bool restartWithNewLogon)
        {
            this.Log.InfoFormat("Restart requested (after error: {0}, new logon: {1}): {2}", restartingApplication, restartWithNewLogon, message);
            this.IsRestarting = true;

            if (this.SupervisorProxy.IsActive)
            {
                this.SupervisorProxy.RestartApplication(message, restartWithNewLogon ? this.Commandline : this.CommandlineWithCredentials);
            }
            else
            {
                string arguments = string.Join(" ", this.Commandline.Select(a => "\"" + a + "\""));
                Process.Start(Process.GetCurrentProcess().MainModule.FileName, arguments);
            }

            this.Stop();
        }

        /// <summary>
        /// Sets log4net up from the application's configuration file.
        /// </summary>
        public static void SetupLogging()
        {
            XmlConfigurator.Configure();
        }

        /// <summary>
        /// True when the program was started with the argument /debug.
        /// </summary>
        public static bool IsDebugMode()
        {
            return new CmdLineArguments(Environment.GetCommandLineArgs()).Contains("debug");
        }

        /// <summary>
        /// True when no other process of this program runs (only in the current Windows session
        /// when <paramref name="currentSessionOnly"/> is set).
        /// </summary>
        public static bool IsSingleInstance(bool currentSessionOnly = false)
        {
            Process current = Process.GetCurrentProcess();
            return !Process.GetProcessesByName(current.ProcessName)
                           .Any(p => p.Id != current.Id && (!currentSessionOnly || p.SessionId == current.SessionId));
        }

        /// <summary>
        /// Loads the application during the start; steps of the progress indicator are counted by
        /// <see cref="GetNumberOfStepsForProgressIndicator"/>.
        /// </summary>
        protected virtual void Load()
        {
            this.LoadPlugins();
        }

        /// <summary>
        /// Unloads the application during the stop: the loaded plug-ins, last loaded first.
        /// </summary>
        protected virtual void Unload()
        {
            this.plugInLoader.Unload();
        }

        /// <summary>
        /// The plug-in list the application loads: &lt;application name&gt;Plugins.xml beside the program.
        /// </summary>
        protected virtual string PlugInListFile
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, this.name + "Plugins.xml"); }
        }

        /// <summary>
        /// Loads the extensions of <see cref="PlugInListFile"/> in list order; an extension that can't be
        /// loaded is reported and the others still load. An application without a plug-in list loads none.
        /// </summary>
        protected virtual void LoadPlugins()
        {
            if (!File.Exists(this.PlugInListFile))
            {
                return;
            }
            foreach (string plugIn in this.plugInLoader.LoadPlugInList(this.PlugInListFile))
            {
                try
                {
                    this.plugInLoader.LoadPlugIn(plugIn);
                }
                catch (ApplicationException e)
                {
                    this.Log.Error(e.Message, e.InnerException);
                }
            }
        }

        protected virtual int GetNumberOfStepsForProgressIndicator()
        {
            return 0;
        }

        /// <summary>
        /// The base shows no progress.
        /// </summary>
        protected virtual IProgressIndicator GetProgressIndicator(int nSteps)
        {
            return new NoProgressIndicator();
        }

        protected virtual void OnUnhandledException(object sender, Exception ex)
        {
            this.Log.Fatal("Unhandled exception", ex);
        }

        private sealed class NoProgressIndicator : IProgressIndicator
        {
            public void Step(string message)
            {
            }

            public void UpdateText(string message)
            {
            }

            public void Step(string message, int progress)
            {
            }

            public void Stop()
            {
            }
        }

        /// <summary>
        /// Stands for the supervisor when the application runs without one.
        /// </summary>
        private sealed class NoSupervisorProxy : ISupervisorProxy
        {
            public bool IsActive
            {
                get { return false; }
            }

            public IEnumerable<string> ReceivedAuthenticationData
            {
                get { return Enumerable.Empty<string>(); }
            }

            public void RetrieveAuthenticationData()
            {
            }

            public void SendAuthenticationData(IEnumerable<string> data)
            {
            }

            public void RestartApplication(string message, IList<string> applicationArgs)
            {
            }

            public void NotifyShutdown()
            {
            }
        }
    }
}

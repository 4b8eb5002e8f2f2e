/*
 * Hosts the SSH server either as a Windows service or, through the public Start, Stop, Pause and
 * Continue methods, from a console. Each Service Control Manager command or programmatic call
 * lands in an On* override. That override forwards to one shared SshServiceWrapper, logs any
 * failure and rethrows only exceptions that ExceptionHandler.IsCritical flags. A process-wide
 * UnhandledException hook logs the exception, lets the configured handler decide whether to stop
 * the wrapper, and then runs the FinalAction it returned. Outside the SCM, Start must be used
 * instead of OnStart so that the extra-time request is skipped.
 */
using System;
using System.ServiceProcess;

using Ixdalin.IoCServiceProvider;
using Ixdalin.Utilities;

using log4net;

namespace Ixdalin.Vms.Backend.SshServer
{
    internal class GartevoSshNtService : ServiceBase
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(GartevoSshNtService));
        protected enum ServiceHostAction
        {
            Start,
            Stop,
            Pause,
            Continue
        }

        /// <summary>
        /// 60000 ms, i.e. one extra minute of start time requested from the SCM before the SSH
        /// server is started.
        /// </summary>
        private const int WcfServiceHostOpenTimeoutInMilliseconds = 60000;
        /// <summary>
        /// Set only by Start; it tells OnStart that no Service Control Manager is present to grant
        /// additional start time.
        /// </summary>
        private bool startedViaConsole;
        protected IUnhandledExceptionHandler unhandledExceptionHandler;
        protected SshServiceWrapper sshServiceWrapper;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name">The service name.</param>
        public GartevoSshNtService(string name)
        {
            // Runs before anything else the constructor builds, so the wrapper created below is
            // made after this setup.
            ServiceProviderSetting<StackedConfiguredApplicationContextProvider>.Setup();

            AutoLog = true;
            CanHandlePowerEvent = false;
            CanHandleSessionChangeEvent = false;
            CanPauseAndContinue = true;
            CanShutdown = false;
            CanStop = true;
            ServiceName = name;

            // The default handler always returns true with DoNothing, so an unhandled exception
            // stops the SSH server and no further final action is taken here.
            unhandledExceptionHandler = new DefaultUnhandledExceptionHandler(FinalAction.DoNothing);

            // Process-wide hook: exceptions from any thread, not only from service callbacks, end
            // up in OnUnhandledException.
            AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
            sshServiceWrapper = new SshServiceWrapper();
        }

        private void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            string senderString = sender == null ? "unknown sender" : sender.ToString();
            string terminatingString = e.IsTerminating ? "terminating " : string.Empty;
            // With a null sender and a terminating exception this yields "Unhandled terminating
            // exception from unknown sender"; a thrown object that is not an Exception is appended
            // after a colon instead of being passed as the exception.
            string unhandledExceptionString = "Unhandled " + terminatingString + "exception from " + senderString;

            if (e.ExceptionObject is Exception exception)
            {
                Logger.Error(unhandledExceptionString, exception);
            }
            else
            {
                Logger.Error(unhandledExceptionString + ":" + e.ExceptionObject);
            }

            FinalAction finalAction;
            // When the handler returns true, the SSH server is shut down through the same OnStop
            // path the SCM uses; the final action runs either way, using whatever the handler
            // returned through its out parameter.
            if (unhandledExceptionHandler.HandleException(sender, e, out finalAction))
            {
                OnStop();
            }

            DoFinalAction(finalAction);
        }

        private static void DoFinalAction(FinalAction finalAction)
        {
            // DoNothing and any other value without a case return without effect; DoExit ends the
            // process with exit code 0, and DoFailFast terminates at once without running finally
            // blocks or finalizers.
            switch (finalAction)
            {
                case FinalAction.DoBreak:
                    System.Diagnostics.Debugger.Break();
                    break;

                case FinalAction.DoExit:
                    Environment.Exit(0);
                    break;

                case FinalAction.DoFailFast:
                    Environment.FailFast(null);
                    break;

                case FinalAction.DoKill:
                    System.Diagnostics.Process.GetCurrentProcess().Kill();
                    break;
            }
        }

        /// <summary>
        /// Starts the service programatically.
        /// </summary>
        public void Start()
        {
            // Must be set before OnStart runs, because OnStart reads it to skip
            // RequestAdditionalTime; the null argument is never read.
            startedViaConsole = true;
            OnStart(null);
        }

        /// <summary>
        /// Stops the service programatically.
        /// </summary>
        public void Stop()
        {
            OnStop();
        }

        /// <summary>
        /// Pauses the service programatically.
        /// </summary>
        public void Pause()
        {
            OnPause();
        }

        /// <summary>
        /// Continues the service programatically.
        /// </summary>
        public void Continue()
        {
            OnContinue();
        }

        /// <summary>
        /// Executes when a Start command is sent to the service by the Service Control Manager or when the service is programatically started (actually before this method is called). 
        /// Specifies actions to take when the service starts.
        /// </summary>
        /// <param name="args">Data passed by the start command.</param>
        protected override void OnStart(string[] args)
        {
            try
            {
                if (!startedViaConsole)
                {
                    // Asking for additional time only applies while the SCM is starting the
                    // service, hence the console check.
                    RequestAdditionalTime(WcfServiceHostOpenTimeoutInMilliseconds);
                }

                sshServiceWrapper.Start();
            }
            catch (Exception exception)
            {
                Logger.Error("OnStart", exception);

                // Non-critical failures are only logged, so the start completes and the SCM sees
                // it as successful.
                if (ExceptionHandler.IsCritical(exception))
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Executes when a Stop command is sent to the service by the Service Control Manager or when the service is programatically stoped.
        /// Specifies actions to take when a service stops running.
        /// </summary>
        protected override void OnStop()
        {
            try
            {
                sshServiceWrapper.Stop();
            }
            catch (Exception exception)
            {
                Logger.Error("OnStop", exception);

                if (ExceptionHandler.IsCritical(exception))
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Executes when a Pause command is sent to the service by the Service Control Manager or when the service is programatically paused.
        /// Specifies actions to take when a service pause the execution.
        /// </summary>
        protected override void OnPause()
        {
            try
            {
                sshServiceWrapper.Pause();
            }
            catch (Exception exception)
            {
                Logger.Error("OnPause", exception);

                if (ExceptionHandler.IsCritical(exception))
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Executes when a Continue command is sent to the service by the Service Control Manager or when the service is programatically continued.
        /// Specifies actions to take when the service resumes after being paused.
        /// </summary>
        protected override void OnContinue()
        {
            try
            {
                sshServiceWrapper.Continue();
            }
            catch (Exception exception)
            {
                Logger.Error("OnContinue", exception);

                if (ExceptionHandler.IsCritical(exception))
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Disposes the service.
        /// </summary>
        /// <param name="disposing">Indicates whether the object is being disposed or finalized.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposing the wrapper disposes its current SshService, which stops it and unbinds
            // its port; base.Dispose runs afterwards in every case.
            if (disposing && sshServiceWrapper != null)
            {
                sshServiceWrapper.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}

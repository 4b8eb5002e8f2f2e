/*
 * Restarts one service in escalating steps: a graceful stop, then killing the service's processes
 * if Stopped is not reached, then a start. Both shutdown steps judge success only by waiting for
 * Stopped on the shared IServiceController. The injected helper performs the kill and, when both
 * steps fail, the process exit. A failed start is only logged, so Main returns normally.
 */
#region Using Directives

using System;
using System.ServiceProcess;
using log4net;
#endregion

namespace Ixdalin.ServiceRestarter
{
    public class ServiceRestarterController
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ServiceRestarterController));
        private readonly IServiceController serviceController;
        private readonly TimeSpan stopTimeout;
        private readonly TimeSpan exitTimeout;

        /// <summary>
        /// Attempts per shutdown step; with zero or less, both loops make no attempt and fail
        /// unless the service is already Stopped.
        /// </summary>
        private readonly int stopRetries;

        private readonly IServiceRestarterHelper serviceRestarterHelper;

        public ServiceRestarterController(IServiceController serviceController,
                                          TimeSpan stopTimeout,
                                          TimeSpan exitTimeout,
                                          int stopRetries,
                                          IServiceRestarterHelper serviceRestarterHelper)
        {
            this.serviceController = serviceController;
            this.stopTimeout = stopTimeout;
            this.exitTimeout = exitTimeout;
            this.stopRetries = stopRetries;
            this.serviceRestarterHelper = serviceRestarterHelper;
        }

        /// <summary>
        /// stops the service and restarts it. after an failed attempt to stop the service regulary, killing the service is tried.
        /// if this fails too, the restarter is exited with status ShutdownImpossible. if everything works just fine, status is SUCCESS
        /// </summary>
        public void Restart()
        {
            logger.Info("Restart called: Trying to stop service");
            if (!this.TryStopService())
            {
                logger.Info("Stopping failed: Trying to kill service");
                if (!this.TryKillService())
                {
                    logger.Info("Killing failed: Exiting restarter");
                    this.serviceRestarterHelper.DoExit(ServiceRestarterErrorCodes.ShutdownImpossible);
                    // Returning after DoExit means a helper that does not end the process still
                    // leaves the service unstarted.
                    return;
                }
            }

            try //always EXIT_SUCCESS: start service
            {
                logger.Info("Restarting service");
                this.serviceController.Start();
            }
            catch (Exception e)
            {
                // A Start exception is logged only if the status read afterwards is not Running,
                // so a service that came up anyway is not reported.
                if (this.serviceController.Status != ServiceControllerStatus.Running)
                {
                    logger.Error("could not start service ", e);
                }
            }
        }

        private bool TryStopService()
        {
            // Already Stopped counts as success. StopPending returns false without waiting, which
            // sends Restart on to the kill step. Each Status read refreshes, so the value can
            // differ between the reads.
            if (this.serviceController.Status == ServiceControllerStatus.Stopped ||
                this.serviceController.Status == ServiceControllerStatus.StopPending)
            {
                return (this.serviceController.Status == ServiceControllerStatus.Stopped);
            }

            int retries = 0;
            bool success = false;
            while (!success && retries < this.stopRetries)
            {
                this.serviceController.Stop();
                // The wait uses exitTimeout; with Main's values this is one Stop call, at most two
                // minutes of waiting, then failure.
                if (!this.WaitForStatus(this.exitTimeout))
                {
                    ++retries;
                    continue;
                }
                success = true;
            }

            return success;
        }

        private bool TryKillService()
        {
            int retries = 0;
            bool success = false;
            while (!success && retries < this.stopRetries)
            {
                // Processes are found by the service's display name, and the timeout is passed in
                // milliseconds, 120000 for two minutes.
                this.serviceRestarterHelper.TerminateProcess(this.serviceController.Name, (int)this.exitTimeout.TotalMilliseconds, false);
                if (!this.WaitForStatus(this.exitTimeout))
                {
                    ++retries;
                    continue;
                }
                success = true;
            }

            return success;
        }

        private bool WaitForStatus(TimeSpan timeout)
        {
            try
            {
                // Only a timeout maps to false; any other exception from the wait propagates out
                // of Restart.
                this.serviceController.WaitForStatus(ServiceControllerStatus.Stopped, timeout);
            }
            catch (System.ServiceProcess.TimeoutException)
            {
                return false;
            }
            return true;
        }
    }
}

/*
 * Holds a server state monitor that is fetched lazily from a provider, and when the task is
 * cancelled it stops that monitoring and shuts down the WPF application. The iteration count and
 * check interval are only stored from the constructor in this code.
 */
using System.Windows;
using Ixdalin.Vms.Client.Shared.Authentication;
using log4net;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks
{
    public class MonitorServerStateTask : ExecutableTask
    {

        #region Fields

        private static readonly ILog Logger = LogManager.GetLogger(typeof(MonitorServerStateTask));

        private readonly IServerStateMonitorProvider serverStateMonitorProvider;
        private IServerStateMonitor serverStateMonitor;
        private readonly int iterationsBeforeTimeOut;
        private readonly int checkInterval;

        #endregion

        #region Constructors

        public MonitorServerStateTask(IServerStateMonitorProvider serverStateMonitorProvider,
                                      int iterationsBeforeTimeOut,
                                      int checkInterval)
        {
            this.serverStateMonitorProvider = serverStateMonitorProvider;
            
            this.iterationsBeforeTimeOut = iterationsBeforeTimeOut;
            this.checkInterval = checkInterval;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The first read asks the provider and caches the result, so later reads reuse the same
        /// monitor. If the provider returns null, nothing is cached and each read asks the provider
        /// again.
        /// </summary>
        private IServerStateMonitor ServerStateMonitor
        {
            get {
                    if ( serverStateMonitor != null )
                    {
                        return serverStateMonitor;
                    }

                    serverStateMonitor = serverStateMonitorProvider.GetServerStateMonitor();
                    return serverStateMonitor;
                }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Stopping is requested before Shutdown. If the monitor was never read before, reading it
        /// here asks the provider for one first.
        /// </summary>
        protected override void CancelImpl()
        {
            Logger.Debug("Config Wizard. Central server state monitoring was stopped.");
            ServerStateMonitor.StopMonitoring();
            Application.Current.Shutdown();
        }

        #endregion

    }

}

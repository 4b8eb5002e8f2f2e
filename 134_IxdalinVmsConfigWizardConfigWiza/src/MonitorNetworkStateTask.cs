namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks
{
    using System;
    using System.Collections.Generic;
    using System.Net.NetworkInformation;
    using System.Threading.Tasks;

    using Ixdalin.Net;

    using log4net;

    /// <summary>
    /// Task that monitors the Network State of a Network Adapter.
    /// </summary>
    public class MonitorNetworkStateTask : ExecutableTask, IDisposable
    {
        #region Constants

        /// <summary>
        /// Default wait time for the network state check, in minutes.
        /// </summary>
        private const int DefaultWaitTimeForTheNetworkStateCheckInMinutes = 2;

        /// <summary>
        /// Settings key of the wait time for the network state check, in minutes.
        /// </summary>
        private const string WaitTimeForTheNetworkStateCheckInMinutesTag = "WaitTimeForTheNetworkStateCheckInMinutes";

        /// <summary>
        /// Wait time for the next network adapter network state check.
        /// </summary>
        private const int NetworkStateCheckIntervalInMs = 1000;

        #endregion

        #region Fields

        /// <summary>
        /// The logger.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(typeof(MonitorNetworkStateTask));

        /// <summary>
        /// Indicates if the monitor is disposed already.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Monitors the network state.
        /// </summary>
        private NetworkStateMonitor networkStateMonitor;

        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="MonitorNetworkStateTask"/> class.
        /// </summary>
        public MonitorNetworkStateTask()
        {
            // The list starts empty and is never null; callers can fill it but cannot replace it.
            NetworkAdapters = new List<AdapterConfiguration>();
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets network adapters used to monitor Network States.
        /// </summary>
        public List<AdapterConfiguration> NetworkAdapters
        {
            get; private set;
        }

        #endregion

        #region ExecutableTask overrides

        /// <summary>
        /// Stop the monitoring of the Network State.
        /// </summary>
        protected override void CancelImpl()
        {
            // Logged before the null check, so a cancel is recorded even when no monitor was ever
            // created; the adapter name then formats as empty.
            Logger.DebugFormat("Network state monitoring for network adapter ('{0}') was stopped.", networkStateMonitor?.NetworkAdapterName);
            // The monitor is null until monitoring has started, so cancelling earlier only logs.
            if (networkStateMonitor != null)
            {
                networkStateMonitor.StopMonitoring();
            }
        }
        #endregion

        /// <inheritdoc/>
        public void Dispose()
        {
            Dispose(true);
            // Cleanup is already done, so the finalizer need not run for this instance.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls are no-ops once the flag is set.
            if (!this.disposed)
            {
                // Only an explicit Dispose releases the monitor; on the finalizer path (disposing
                // false) other managed objects are left alone.
                if (disposing)
                {
                    if (this.networkStateMonitor != null)
                    {
                        this.networkStateMonitor.Dispose();
                    }
                }

                this.disposed = true;
            }
        }
    }
}

/*
 * Manages the lifetime of one WCF service host for the service type TService. Start creates a
 * fresh ServiceHostEx, subscribes to its Opening event and opens it; Stop unsubscribes and closes
 * it; Dispose detaches and disposes it. Start, Stop and Dispose read or replace the shared host
 * field inside the same lock, so they do not interleave on it. Subclasses customize setup by
 * overriding OnOpening(ServiceHostEx), which the Opening event handler forwards to.
 */
using System;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using log4net;

namespace Ixdalin.Vms.Shared.WcfServiceHost
{
    public abstract class ServiceHostMgr<TService> : IDisposable
    {
        #region Fields

        private static readonly ILog Logger = LogManager.GetLogger(typeof(ServiceHostMgr<TService>));

        private ServiceHostEx serviceHost;
        private readonly object syncLock = new object();

        #endregion Fields

        #region Constructors

        protected ServiceHostMgr()
        {

        }

        #endregion Constructors

        #region Properties

        protected ServiceHostEx ServiceHost
        {
            get
            {
                return this.serviceHost;
            }
            set
            {
                this.serviceHost = value;
            }
        }

        protected object SyncLock
        {
            get { return this.syncLock; }
        }

        #endregion Properties

        #region Methods

        public virtual void Start()
        {
            lock (this.syncLock)
            {
                this.serviceHost = new ServiceHostEx(typeof(TService));
                // The handler is attached before Open is called, so it is already in place when
                // opening begins.
                this.serviceHost.Opening += this.OnOpening;

                Logger.InfoFormat("Opening service host for service '{0}'", typeof(TService));
                this.serviceHost.Open();
            }
        }

        protected void OnOpening(object sender, EventArgs e)
        {
            // Passes the current host field rather than the event sender to the overridable hook.
            this.OnOpening(this.serviceHost);
        }

        protected virtual void OnOpening(ServiceHostEx serviceHostEx)
        {
        }

        public virtual void Stop()
        {
            lock (this.syncLock)
            {
                // On a manager that was never started or is already stopped, Stop only resets the
                // field to null.
                if (this.serviceHost != null)
                {
                    this.serviceHost.Opening -= this.OnOpening;
                    Logger.InfoFormat(@"Closing service host for service '{0}' (current state '{1}') ..",
                        typeof(TService),
                        this.serviceHost.State);
                    this.serviceHost.Close();
                }

                this.serviceHost = null;
            }
        }

        /// <summary>
        /// Stops the host on a thread-pool thread, so the caller does not wait for open sessions
        /// to close.
        /// </summary>
        public virtual void StopAsynchronously()
        {
            // Exceptions are caught and logged inside the work item, because an unhandled
            // exception on a thread-pool thread terminates the process.
            System.Threading.ThreadPool.QueueUserWorkItem(state =>
            {
                try
                {
                    this.Stop();
                }
                catch (Exception ex)
                {
                    Logger.Error(string.Format("Closing service host for service '{0}' failed", typeof(TService)), ex);
                }
            });
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                IDisposable webServiceToDispose;

                lock (this.syncLock)
                {
                    // The host is taken and the field cleared under the lock, but disposed after
                    // the lock is released, so a slow dispose does not hold up Start or Stop on
                    // other threads.
                    webServiceToDispose = this.serviceHost;
                    this.serviceHost = null;
                }

                if (webServiceToDispose != null)
                {
                    webServiceToDispose.Dispose();
                }
            }
        }

        #endregion Methods
    }
}

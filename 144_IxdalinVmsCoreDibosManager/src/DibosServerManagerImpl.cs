using System;
using System.Collections.Generic;
using System.Threading;
using Ixdalin.Vms.Core.DibosManager.Commands;
using log4net;
using Ixdalin.Diagnostics;
using Ixdalin.Vms.Core.CommandExecutor;


namespace Ixdalin.Vms.Core.DibosManager
{
    /// <summary>
    /// This class manages a list of dibos severs. There are three main operations:
    /// - A Dibos server can be registered. If an instance of the Dibos server already exists, the
    /// existing object will be used.
    /// - A Dibos server can be unregistered. If the last user unregisters the Dibos server, the
    /// Dibos server instance will be deleted
    /// - If a connection to a Dibos server is lost, all registered delegates will be triggered
    /// </summary>
    internal class DibosServerManagerImpl : IDibosServerManager, IDisposable
    {
        #region Private variables
        private IDibosServerProxyFactory dibosServerProxyFactory;
        private ILog logger = LogManager.GetLogger(typeof(DibosServerManager));
        private ICommandExecutor connectExecutor;
        private Thread monitorThread;
        private EventWaitHandle shutdownMonitorThread = new ManualResetEvent(false);
        private int ticketIDgen;
        private IDictionary<DibosDescriptor, DibosServerProxyBase> dibosProxies = new Dictionary<DibosDescriptor, DibosServerProxyBase>();
        private IDictionary<DibosDescriptor, DibosServerManagerProxyStatus> dibosProxyStatus = new Dictionary<DibosDescriptor, DibosServerManagerProxyStatus>();
        #endregion
        private const int defaultWaitTimeOutSec = 5;
        /// <summary>
        /// 660 seconds is 11 minutes of no listeners before a cached proxy is disconnected.
        /// </summary>
        private const int defaultUnusedProxyTimeOutSec = 660;

        public DibosServerManagerImpl(IDibosServerProxyFactory dibosServerProxyFactory, ICommandExecutor commandExecutor)
        {
            this.dibosServerProxyFactory = dibosServerProxyFactory;
            this.connectExecutor = commandExecutor;
            // The executor must be running before the monitor thread can queue commands.
            this.AsyncExecutor.Start();
            this.monitorThread = new Thread(CheckConnectionThreadProc);
            this.monitorThread.IsBackground = true;
            this.monitorThread.Name = "DibosMonitoringThread";
            this.monitorThread.SetApartmentState(ApartmentState.MTA);
            this.monitorThread.Start();
        }

        private ICommandExecutor AsyncExecutor
        {
            get { return connectExecutor; }
        }

        public TimeSpan WaitTimeOut 
        { 
            get 
            {
                return TimeSpan.FromSeconds(UpdatedAppSettings.AppSettings.GetInt("DibosReconnectTimeOut", defaultWaitTimeOutSec));
            }
        }

        public TimeSpan UnusedProxyTimout
        {
            get {
                return TimeSpan.FromSeconds(UpdatedAppSettings.AppSettings.GetInt("DibosUnusedProxyTimout", defaultUnusedProxyTimeOutSec));
            }
        }

        /// <summary>
        /// Runs until shutdown is signalled. Each pass first drops idle proxies, then spreads the
        /// checks over one wait time-out so they do not all start at once. Exceptions are logged
        /// and the loop carries on.
        /// </summary>
        private void CheckConnectionThreadProc()
        {
            bool shutdown = false;
            while (!shutdown) {
                try {
                    ReleaseDibosServerProxiesOnTimeout();
                    // Copied under the lock so commands are queued without holding it.
                    var dibosProxyList = new LinkedList<DibosServerProxyBase>();
                    lock (dibosProxies) {
                        foreach (var pair in dibosProxies) {
                            dibosProxyList.AddLast(pair.Value);
                        }
                    }
                    int timeout = (int)WaitTimeOut.TotalMilliseconds;
                    if (dibosProxyList.Count == 0) {
                        // test connections every timeout secs
                        if (shutdownMonitorThread.WaitOne(timeout))
                            shutdown = true;
                    }
                    else {
                        // At most five batches per pass, reusing the default time-out value as the
                        // batch count. With 12 proxies: 5 batches of 3, so 3 batches take all of
                        // them, each batch preceded by a 1000 ms wait when the time-out is 5000
                        // ms.
                        int maxCommands = Math.Min(defaultWaitTimeOutSec, dibosProxyList.Count); // each command checks at least on dibos
                        int numberOfChecksPerCommand = (dibosProxyList.Count + maxCommands - 1) / maxCommands;
                        int count = 0;
                        int waitMs = timeout / maxCommands;
                        foreach (var dibosProxy in dibosProxyList) {
                            // The wait comes before each batch, so a shutdown is seen within one
                            // batch interval.
                            if (count == 0) {
                                if (shutdownMonitorThread.WaitOne(waitMs)) {
                                    shutdown = true;
                                    break;
                                }
                            }
                            ConnectionState connectionState = dibosProxy.ConnectionStatus;
                            // A proxy that got a reset event is checked even if not active.
                            if (connectionState == ConnectionState.Active || dibosProxy.GotResetEventFromRealDibos(true))
                                AsyncExecutor.AddCommand(new CheckConnectionCmd(this, dibosProxy));
                            else if (connectionState == ConnectionState.ConnectionLoss) {
                                AsyncExecutor.AddCommand(new ReconnectCmd(this, dibosProxy));
                            }
                            // Resets the counter so the next proxy starts a new batch after a
                            // wait.
                            if (++count >= numberOfChecksPerCommand)
                                count = 0;
                        }
                    }
                }
                catch (Exception ex) {
                    logger.Error("DibosServerManager.CheckConnectionThreadProc has encountered an unhandled exception", ex);
                }
            }
        }


        //
        // ReleaseDibosServerProxiesOnTimeout should be called regulary to make sure that DibosServerProxies are disposed
        // that should not be there (no longer needed)
        // The DipsosServerProxy object and the real DiBos object is then disposed (Disconnect)
        //
        // Releasing a DibosServerProxy is problematic because the proxy holds a socket to the DiBos level. The ConnectionClosed event 
        // then disposes all videoctrlproxies. Especially GetDomeCameraProxy and GetDomeCameraProxyEx globally corrupts the soket
        // so ConnectionClosed can not be received.
        // -> dispose videocontrol proxies
        //
        private void ReleaseDibosServerProxiesOnTimeout()
        {
            // Without caching, proxies are released at once by ReleaseDibosServerProxy, so there
            // is nothing idle to collect.
            if (!dibosServerProxyFactory.AllowProxyCaching)
                return;

            // Locks are taken proxies first, then status. ReleaseDibosServerProxy takes them the
            // other way round only without caching, when this pass does not run.
            lock (dibosProxies) {
                lock (dibosProxyStatus) {
                    foreach (var desc in new List<DibosDescriptor>(dibosProxies.Keys)) {
                        // Assumes every proxy has a status entry; a proxy without one throws and
                        // aborts this pass.
                        DibosServerManagerProxyStatus status = dibosProxyStatus[desc];
                        if (status.ListenerCount == 0 && DateTime.Now - status.UnusedSince > UnusedProxyTimout) {
                            logger.InfoFormat("DiBos {0}: Disposing DibosServerProxy, unused since: {1}", desc, status.UnusedSince);

                            dibosProxies[desc].Disconnect();
                            dibosProxies.Remove(desc);
                            dibosProxyStatus.Remove(desc);
                        }
                    }
                }
            }
        }


        #region IDibosServerManager Members
        public void RequestDibosServerProxy(DibosDescriptor desc, out int ticketID, DibosServerProxyAvailableHandler availableHandler, DibosServerProxyNotAvailableHandler notAvailableHandler)
        {
            if (logger.IsDebugEnabled) {
                logger.DebugFormat("DiBos {0}: requesting DibosServerProxy", desc);
            }

            // Ticket 0 is skipped on wrap-around because ReConnect reports with ticket 0, marking
            // no request.
            ticketID = Interlocked.Increment(ref ticketIDgen);
            if (ticketID == 0)
                ticketID = Interlocked.Increment(ref ticketIDgen);

            // Listeners are registered before the connect is queued, so the connect's event
            // reaches this caller.
            lock (dibosProxyStatus) {
                DibosServerManagerProxyStatus status;
                if (!dibosProxyStatus.TryGetValue(desc, out status)) {
                    status = new DibosServerManagerProxyStatus();
                    dibosProxyStatus.Add(desc, status);
                }
                status.AddEvents(availableHandler, notAvailableHandler);
            }

            // The connect command reuses a cached proxy if one exists and fires the current status
            // for this ticket.
            AsyncExecutor.AddCommand(new ConnectCmd(this, desc, ticketID));

        }
        /// <Summary>
        /// Removes the callback delegates from <see cref="DibosServerProxy">DibosServerProxy</see>.
        /// If the CallbackCount of <see cref="DibosServerProxy">DibosServerProxy</see> reaches zero, the DibosServerProxy will be disposed.
        /// </Summary>
        public void ReleaseDibosServerProxy(DibosDescriptor desc, DibosServerProxyAvailableHandler availableHandler, DibosServerProxyNotAvailableHandler notAvailableHandler)
        {
            lock (dibosProxyStatus) {
                DibosServerManagerProxyStatus status;
                if (dibosProxyStatus.TryGetValue(desc, out status)) {
                    status.RemoveEvent(availableHandler, notAvailableHandler);
                    // With caching, the proxy stays and is collected later by the monitor thread
                    // after the unused time-out.
                    if (!dibosServerProxyFactory.AllowProxyCaching && status.ListenerCount <= 0) {
                        // Status lock is held here while taking the proxies lock; callers must not
                        // take them in the opposite order.
                        lock (dibosProxies) {
                            DibosServerProxyBase dibosProxy;
                            if (dibosProxies.TryGetValue(desc, out dibosProxy)) {
                                if (logger.IsDebugEnabled) {
                                    logger.DebugFormat("DiBos {0}: disposing DibosServerProxy {1}", desc, dibosProxy.Descriptor);
                                }
                                dibosProxy.Disconnect();
                                dibosProxies.Remove(desc);
                                dibosProxyStatus.Remove(desc);
                            }
                        }
                    }
                }
            }
        }

        public void DisposeVideoCtrlProxy(DibosDescriptor desc, VideoCtrlProxy videoCtrl, bool diBosConnectionAvailable)
        {
            if (logger.IsDebugEnabled) {
                logger.DebugFormat("DiBos {0}: queueing Dispose command in order to release VideoCtrlProxy", desc);
            }
            AsyncExecutor.AddCommand(new DisposeCmd(this, desc, videoCtrl, diBosConnectionAvailable));
        }
        #endregion

        #region Execute
        /// <summary>
        /// Status is read under lock but events are raised outside it, so handlers may call back
        /// into the manager.
        /// </summary>
        internal void FireNotConnected(DibosDescriptor desc)
        {
            DibosServerManagerProxyStatus status = null;
            lock (dibosProxyStatus) {
                dibosProxyStatus.TryGetValue(desc, out status);
            }

            if (status != null) {
                logger.DebugFormat("FireNotConnected event for Dibos system '{0}'; user='{1}'.",
                                   desc.NetworkAddress, desc.Username);
                status.FireNotConnected(desc);
            }

        }

        internal void FireConnected(DibosDescriptor desc, int ticketID, DibosServerProxyBase proxy)
        {
            DibosServerManagerProxyStatus status = null;
            lock (dibosProxyStatus) {
                dibosProxyStatus.TryGetValue(desc, out status);
            }

            if (status != null) {
                logger.DebugFormat("FireConnected event for Dibos system '{0}'; user='{1}'; ticketID={2}.",
                                   desc.NetworkAddress, desc.Username, ticketID);
                status.FireConnected(desc, ticketID, proxy);
            }
        }

        internal void Connect(DibosDescriptor desc, int ticketID)
        {
            logger.DebugFormat("Connect Execute: {0}; ticketID={1}", desc.NetworkAddress, ticketID);
            DibosServerProxyBase proxy;

            // Creation happens outside the lock so a slow connect does not block other servers.
            // The status of a cached proxy is fired outside it too: firing takes the status lock,
            // and ReleaseDibosServerProxy takes the proxies lock while holding that one.
            lock (dibosProxies) {
                dibosProxies.TryGetValue(desc, out proxy);
            }
            if (proxy != null) {
                FireProxyStatus(desc, ticketID, proxy);
                return;
            }
            //  else -> Proxy = null
            // Short pause before opening a new connection, as the inline note says.
            Thread.Sleep(10); // let the network close connections
            proxy = dibosServerProxyFactory.Create(desc);
            ConnectionState status = proxy.Connect();

            logger.DebugFormat("Connect Execute after Connect: {0}; ticketID={1}", desc.NetworkAddress, ticketID);

            lock (dibosProxies) {
                // Add throws if another connect for the same descriptor stored a proxy meanwhile.
                dibosProxies.Add(desc, proxy);
            }

            FireProxyStatus(desc, ticketID, proxy);

            logger.DebugFormat("Leaving Connect {0} status: {1}", desc.NetworkAddress, status.ToString());
        }

        private void FireProxyStatus(DibosDescriptor desc, int ticketID, DibosServerProxyBase proxy)
        {
            // Any other state fires nothing; the caller then waits for the monitor thread's
            // reconnect.
            if (proxy.ConnectionStatus == ConnectionState.Active) {
                FireConnected(desc, ticketID, proxy);
            }
            else if (proxy.ConnectionStatus == ConnectionState.ConnectionLoss) {
                FireNotConnected(desc);
            }
        }

        /// <summary>
        /// Only proxies in connection loss are retried; success is announced to every listener with
        /// ticket 0.
        /// </summary>
        internal void ReConnect(DibosServerProxyBase proxy)
        {
            if (proxy.ConnectionStatus != ConnectionState.ConnectionLoss)
                return;
            if (proxy.Connect() == ConnectionState.Active)
                FireConnected(proxy.Descriptor, 0, proxy);
        }

        internal void CheckConnection(DibosServerProxyBase dibosProxy)
        {
            bool connectionLost;
            bool currentConnectionState = dibosProxy.CheckConnection2(out connectionLost);
            // Only a reported loss fires; a failed check without loss stays silent.
            if (!currentConnectionState && connectionLost)
            {
                // Proxy is disonnected, NotConnected event must be fired.
                FireNotConnected(dibosProxy.Descriptor);
            }
        }
        #endregion

        #region IDisposable Members
        public void Dispose()
        {
            Dispose(true);
        }

        private bool disposed;
        void Dispose(bool disposing)
        {
            // Shutdown order: stop the monitor, stop the executor, wait for the monitor thread,
            // then free its wait handle it may still be using.
            if (!disposed) {
                disposed = true;
                if (disposing) {
                    shutdownMonitorThread.Set();
                    AsyncExecutor.Stop();
                    monitorThread.Join();
                    shutdownMonitorThread.Dispose();
                }
            }
        }
        #endregion
    }
}

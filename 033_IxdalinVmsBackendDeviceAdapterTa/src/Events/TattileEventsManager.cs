using System;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Infrastructure.ArgumentGuard;
using Ixdalin.Utilities;
using Ixdalin.Vms.Backend.DeviceAdapter.TattileAdapter.VrcClients;
using Ixdalin.Vms.Backend.Shared.AdapterWebInterface;
using log4net;

namespace Ixdalin.Vms.Backend.DeviceAdapter.TattileAdapter.Events
{
    /// <summary>
    /// Responsible for manage events come from the Tattile cameras.
    /// </summary>
    internal class TattileEventsManager : ITattileEventsManager, IDisposable
    {
        #region Fields

        #region Services

        /// <summary>
        /// The proxy manager.
        /// </summary>
        private readonly ITattileCameraProxyManager proxyManager;

        #endregion Services

        #region Data DEFINITION

        /// <summary>
        /// To define a queue of events come from the Tattile cameras.
        /// </summary>
        private readonly List<TattileCameraEventBase> eventsQueue;

        #endregion Key DATA DEFINITION

        #region Data RESOLUTION

        /// <summary>
        /// To subscribed for events come from the Tattile cameras.
        /// </summary>
        private readonly List<TattileCameraProxy> subscribedProxies;

        /// <summary>
        /// Is disposed of.
        /// </summary>
        private bool disposed;

        #endregion Key DATA RESOLUTION

        #region Multi-thread protection

        /// <summary>
        /// Synchronization object to synchronize access to the private API.
        /// </summary>
        private readonly object syncObject = new object();

        #endregion Multi-thread protection

        #endregion Fields

        #region Logger

        /// <summary>
        /// The Logger class member ;)
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(typeof(TattileEventsManager));

        #endregion

        #region Trace accumulator

        /// <summary>
        /// The trace accumulator.
        /// </summary>
        private static readonly TraceAccumulator TraceAccumulator = new TraceAccumulator();

        #endregion Trace accumulator

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="proxyManager">Tattile camera proxies manager.</param>
        public TattileEventsManager(ITattileCameraProxyManager proxyManager)
        {
            // A null proxy manager is rejected at construction.
            ArgumentGuard.VerifyNullObject(proxyManager, "proxyManager");
            this.proxyManager = proxyManager;
            eventsQueue = new List<TattileCameraEventBase>();
            subscribedProxies = new List<TattileCameraProxy>();
        }

        /// <summary>
        /// Fires an event for the event manager.
        /// </summary>
        /// <param name="vrcEventArgs">The event's arguments.</param>
        public void FireEvent(ReceivedVrcEventArgs vrcEventArgs)
        {
            // A null event is ignored without logging.
            if (vrcEventArgs == null)
            {
                return;
            }
            var subscribedProxy = subscribedProxies.FirstOrDefault(p => p.SerialNumber == vrcEventArgs.SerialNumber);
            if (subscribedProxy == null)
            {
                // Warns only when the accumulator returns false for this serial number within a
                // one-minute window. A non-zero count is appended to the warning, e.g. " (occured
                // 5 times since last trace)".
                if (!TraceAccumulator.AccumulateTrace(vrcEventArgs.SerialNumber.ToString(), TimeSpan.FromMinutes(1), out var accumulationCount))
                {
                    var accumulatedMessage = accumulationCount > 0 ? $" (occured {accumulationCount} times since last trace)" : "";
                    Logger.WarnFormat("Received event from camera with serial number '{0}' that is not subscribed to{1}.", vrcEventArgs.SerialNumber, accumulatedMessage);
                }
                return;
            }

            // The event is built before the proxy checks, and is discarded if either check fails.
            var cameraEvent = new TattileCameraSignalEvent
            {
                SerialNumber = vrcEventArgs.SerialNumber,
                EventType = vrcEventArgs.EventType,
                CreationTimeUtc = vrcEventArgs.CreationTimeUtc,
                PlateString = vrcEventArgs.LicensePlateString,
                PlateCountry = vrcEventArgs.LicensePlateCountry
            };

            TattileCameraProxy proxy;

            // Check proxy is still present, i.e. the connection has not been lost & removed in the mean time
            if (!proxyManager.TryGetProxy(subscribedProxy.DeviceProxyInfo.ProxyToken, out proxy))
            {
                // The proxy is gone from the manager, so its subscription is dropped and this read
                // is discarded. Reads from that camera then fall into the unknown-camera branch
                // until Subscribe is called again.
                subscribedProxies.Remove(subscribedProxy);
                return;
            }

            // Reads from a subscribed but disconnected camera are dropped without logging.
            // ProxyToken is set only here, so queued signal events always carry the token of a
            // connected proxy.
            if (subscribedProxy.ConnectionState == ConnectionStateValue.Connected)
            {
                cameraEvent.ProxyToken = subscribedProxy.DeviceProxyInfo.ProxyToken;
                lock (syncObject)
                {
                    eventsQueue.Add(cameraEvent);
                }
            }
        }

        /// <summary>
        /// Stops the events manger.
        /// </summary>
        private void Stop()
        {
            try
            {
                lock (syncObject)
                {
                    eventsQueue.Clear();
                    // Handlers stay attached to the cleared proxies. OnProxyConnectionStateChanged
                    // then ignores their events because they are no longer subscribed.
                    subscribedProxies.Clear();
                }
                Logger.Info("Tattile events manager stopped.");
            }
            catch (Exception ex) when (!ExceptionHandler.IsCritical(ex))
            {
                Logger.ErrorFormat("Exception while stopping Tattile events manager: {0}.", ex);
            }
        }


        /// <summary>
        /// Subscribes to events from the given camera.
        /// </summary>
        /// <param name="proxyToken">Camera proxy token.</param>
        /// <returns>True in case of success, false otherwise.</returns>
        public bool Subscribe(Guid proxyToken)
        {
            bool result = false;
            TattileCameraProxy proxy;
            if (proxyManager.TryGetProxy(proxyToken, out proxy))
            {
                lock (syncObject)
                {
                    // The handler is attached only once per proxy, so subscribing again does not
                    // produce duplicate state events.
                    if (!subscribedProxies.Contains(proxy))
                    {
                        subscribedProxies.Add(proxy);
                        proxy.OnConnectionStateChanged += OnProxyConnectionStateChanged;
                    }
                    else
                    {
                        // This case is for subscribing during re-connection.
                        // In order to receive latest events, remove events for this proxy generated during disconnection.
                        eventsQueue.Where(e => e.ProxyToken == proxyToken).ToList().ForEach(e => eventsQueue.Remove(e));
                    }
                }
                // Returns true both for a new subscription and for a repeated one.
                result = true;
            }
            else
            {
                Logger.WarnFormat("Proxy '{0}' doesn't exist or events already subscribed to.", proxyToken);
            }
            return result;
        }

        /// <summary>
        /// Unsubscribes to events from the given camera. 
        /// </summary>
        /// <param name="proxyToken">Camera proxy token.</param>
        /// <returns>True in case of success, false otherwise.</returns>
        public bool Unsubscribe(Guid proxyToken)
        {
            bool result = false;
            TattileCameraProxy proxy;
            if (proxyManager.TryGetProxy(proxyToken, out proxy) && subscribedProxies.Contains(proxy))
            {
                // The handler is detached first so that no further state events are queued for
                // this proxy once it is removed.
                proxy.OnConnectionStateChanged -= OnProxyConnectionStateChanged;
                lock (syncObject)
                {
                    subscribedProxies.Remove(proxy);
                }
                // Removing the last subscription calls Stop, which also clears the queue. Events
                // not yet taken by then are lost.
                if (subscribedProxies.Count == 0)
                {
                    Stop();
                }
                result = true;
            }
            else
            {
                Logger.WarnFormat("Proxy '{0}' doesn't exist or events never subscribed to.", proxyToken);
            }
            return result;
        }

        /// <summary>
        /// Called to events from the given camera proxy when it is online or offline.
        /// </summary>
        /// <param name="sender">Camera proxy</param>
        /// <param name="e">Event parameters.</param>
        private void OnProxyConnectionStateChanged(object sender, ProxyConnectionStateEventArgs e)
        {
            TattileCameraProxy proxy = sender as TattileCameraProxy;
            // Senders that are not TattileCameraProxy instances, or are not subscribed, produce no
            // event.
            if (proxy != null && subscribedProxies.Contains(proxy))
            {
                var newEvent = new TattileCameraStateEvent
                {
                    ConnectionState = e.ConnectionState,
                    ProxyToken = proxy.DeviceProxyInfo.ProxyToken,
                    CreationTimeUtc = DateTime.UtcNow
                };

                lock (syncObject)
                {
                    eventsQueue.Add(newEvent);
                }
            }
        }

        /// <summary>
        /// Takes the events generated by the Tattile cameras.
        /// </summary>
        /// <returns>List of events.</returns>
        public TattileCameraEventBase[] TakeEvents()
        {
            TattileCameraEventBase[] events;
            lock (syncObject)
            {
                // The copy and the clear happen under one lock, so an event added concurrently is
                // either in this batch or in the next one, never in both. An empty queue yields an
                // empty array.
                events = eventsQueue.ToArray();
                eventsQueue.Clear();
            }
            return events;
        }

        /// <summary>
        /// Gets the number of available Tattile event.
        /// </summary>
        /// <returns>The number of available event.</returns>
        public int Count()
        {
            return eventsQueue.Count;
        }

        #region IDisposable members

        /// <summary>
        /// Finalizes all remaining resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Finalizes all remaining resources.
        /// </summary>
        /// <param name="disposing">
        /// true to release managed and unmanaged resources.<br/>
        /// false to release only unmanaged resources.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls do nothing. The flag is set in finally, so a critical exception
            // rethrown from Stop still leaves the object marked as disposed.
            if (!disposed)
            {
                try
                {
                    if (disposing)
                    {
                        // The lists are cleared only on an explicit Dispose, not on the disposing
                        // == false path.
                        Stop();
                    }
                }
                finally
                {
                    disposed = true;
                }
            }
        }
        #endregion IDisposable members
    }
}

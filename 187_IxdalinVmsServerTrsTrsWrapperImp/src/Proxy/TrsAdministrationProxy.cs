/*
 * Keeps one administration client connection to a TRS server and reports its connection state to
 * subscribers. ConnectAsync builds a fresh client from the factory, connects it, initialises every
 * registered service with this proxy and then marks the proxy Connected; any failure marks it
 * ConnectionFailed and rethrows. Every state change goes through UpdateConnectionState, including
 * a ConnectionLost raised by the client, and the resulting event is queued on an ordered
 * dispatcher under syncObject. Dispose, under the same lock, tears down the services, the client
 * and the dispatcher, and after that no further events are queued.
 */
using System;
using System.Collections.Generic;
using System.Net.Security;
using System.Net.WebSockets;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Ixdalin.Vms.Infrastructure.Threading.Async;
using Ixdalin.Vms.Server.Trs.TrsWrapper.Contracts;
using Ixdalin.Vms.Server.Trs.TrsWrapper.Imp.Client;
using Ixdalin.Vms.Server.Trs.TrsWrapper.Imp.Services;
using Ixdalin.Vms.Shared.Subsystem.Contracts;

namespace Ixdalin.Vms.Server.Trs.TrsWrapper.Imp.Proxy
{
    internal sealed class TrsAdministrationProxy : ITrsAdministrationProxyInternal
    {
        private static readonly log4net.ILog Logger = log4net.LogManager.GetLogger(typeof (TrsAdministrationProxy));
        /// <summary>
        /// Created once by the service factory in the constructor. The same registry is exposed as
        /// ServiceProvider, initialised on each successful connect and disposed in Dispose.
        /// </summary>
        private readonly ISubsystemServiceRegistry<ITrsService> serviceProviderRegistry;
        /// <summary>
        /// Dispatcher that state-change handlers are queued on instead of being called directly; it
        /// is cancelled and disposed in Dispose.
        /// </summary>
        private readonly OrderedExecution orderedExecution;
        private readonly ITrsClientFactory clientFactory;
        /// <summary>
        /// May be null, since the constructor does not check it. ConnectAsync then falls back to a
        /// validation callback that rejects every server certificate, and Settings returns null.
        /// </summary>
        private readonly TrsProxySettings trsProxySettings;
        private bool isDisposed;
        /// <summary>
        /// Guards isDisposed and every queueing on orderedExecution, so no event is added once
        /// Dispose has begun.
        /// </summary>
        private readonly object syncObject = new object();

        public TrsAdministrationProxy(ITrsServiceFactory trsServiceFactory, ITrsClientFactory clientFactory, TrsProxySettings proxySettings)
        {
            if (trsServiceFactory == null)
            {
                throw new ArgumentNullException(nameof(trsServiceFactory));
            }
            this.serviceProviderRegistry = trsServiceFactory.CreateServices();
            this.clientFactory = clientFactory ?? throw new ArgumentNullException(nameof(clientFactory));
            this.trsProxySettings = proxySettings;
            this.orderedExecution = new OrderedExecution($"{nameof(TrsAdministrationProxy)}EventDispatcher");
            // No handler can be attached while the constructor runs, so this only sets the
            // starting state and queues nothing.
            UpdateConnectionState(ProxyConnectionState.Unknown);
        }

        public event EventHandler<ProxyConnectionStateChangeEventArgs> ConnectionStateChangeEvent;
        
        public string NetworkAddress { get; private set; }

        public string UserName { get; private set; }

        public object ConnectionToken { get; private set; }

        public ProxyConnectionState ConnectionState { get; private set; }

        public IProxySettings Settings => this.trsProxySettings;

        public ITrsAdministrationClient TrsAdministrationClient { get; private set; }

        public bool IsConnected
        {
            get { return ConnectionState == ProxyConnectionState.Connected; }
        }

        public ISubsystemServiceProvider ServiceProvider
        {
            get { return this.serviceProviderRegistry; }
        }
        
        public void CloseConnection()
        {
            TrsAdministrationClient?.CloseConnection();

            // Only a Connected proxy moves to Disconnected; a proxy in ConnectionFailed or
            // ConnectionLost keeps that state after its client is closed.
            if (IsConnected)
            {
                UpdateConnectionState(ProxyConnectionState.Disconnected);
            }
        }

        public void Dispose()
        {
            lock (this.syncObject)
            {
                if (this.isDisposed)
                {
                    return;
                }

                // Set before anything is torn down. FireConnectionStateChangedEvent checks it
                // under the same lock, so it drops any state change raised during or after
                // disposal.
                this.isDisposed = true;
                foreach (var service in this.serviceProviderRegistry.Services)
                {
                    service.Dispose();
                }
                
                if (this.TrsAdministrationClient != null)
                {
                    // Unsubscribed before disposing, so a ConnectionLost raised while the client
                    // shuts down no longer reaches OnConnectionLost.
                    this.TrsAdministrationClient.ConnectionLost -= OnConnectionLost;
                    this.TrsAdministrationClient.Dispose();
                }

                this.orderedExecution.Cancel();
                this.orderedExecution.Dispose();
            }
        }

        public async Task ConnectAsync(string networkAddress, IList<X509Certificate> clientCertificates, object connectionToken, CancellationToken cancellationToken)
        {
            // Stored before the try block, so both values stay set after a failed attempt and
            // appear in the log lines and event arguments below.
            NetworkAddress = networkAddress;
            ConnectionToken = connectionToken;

            try
            {
                // If the settings or their callback are null, the fallback returns false for every
                // certificate, so the server certificate is rejected.
                var serverCertificateValidationCallback = trsProxySettings?.ServerCertificateValidationCallback
                                                          ?? ((sender, certificate, chain, errors) => false);

                // A client from an earlier call is detached and disposed before it is replaced, so
                // a reconnect does not keep the old client's ConnectionLost subscription.
                if (TrsAdministrationClient != null)
                {
                    TrsAdministrationClient.ConnectionLost -= OnConnectionLost;
                    TrsAdministrationClient.Dispose();
                }

                TrsAdministrationClient = this.clientFactory.CreateAdministrationClient(serverCertificateValidationCallback);
                TrsAdministrationClient.ConnectionLost += OnConnectionLost;
                await TrsAdministrationClient.ConnectAsync(networkAddress, clientCertificates, connectionToken, cancellationToken);
                // Services are initialised only after the client has connected. If Init throws,
                // the general catch below marks the attempt ConnectionFailed.
                InitServices();
                
                UpdateConnectionState(ProxyConnectionState.Connected);
            }
            catch (OperationCanceledException exception)
            {
                // The state is set to ConnectionFailed before either branch runs. Example: if the
                // caller cancelled its token, the original exception is rethrown; if the token is
                // still uncancelled, the exception is wrapped in a ProxyCommunicationException.
                UpdateConnectionState(ProxyConnectionState.ConnectionFailed);

                if (cancellationToken.IsCancellationRequested)
                {
                    Logger.InfoFormat("Trs proxy '{0}' | Creating a connection has been canceled", NetworkAddress);
                    throw;
                }

                Logger.WarnFormat("Trs proxy '{0}' | StreamJsonRpc library has thrown an OperationCanceledException", NetworkAddress);
                throw new ProxyCommunicationException("StreamJsonRpc library has disconnected due to an unexpected failure", exception);
            }
            catch (WebSocketException exception)
            {
                if (Logger.IsDebugEnabled)
                {
                    Logger.DebugFormat("Trs proxy '{0}' | Creating a connection failed with a web socket exception, error code = {1}, web socket error {2}", NetworkAddress, exception.ErrorCode, exception.WebSocketErrorCode);
                }

                UpdateConnectionState(ProxyConnectionState.ConnectionFailed);
                throw;
            }
            catch (Exception exception)
            {
                // Catches everything else, including failures from InitServices. It must stay
                // after the two more specific catches, because the compiler rejects a general
                // catch placed before them.
                if (Logger.IsDebugEnabled)
                {
                    Logger.DebugFormat("Trs proxy '{0}' | Creating a connection failed with following exception: {1}", NetworkAddress, exception);
                }

                UpdateConnectionState(ProxyConnectionState.ConnectionFailed);
                throw;
            }
        }

        private void OnConnectionLost(object sender, ConnectionLostEventArgs eventArgs)
        {
            // Raised by the client. Repeated losses produce one event, because
            // UpdateConnectionState ignores a state equal to the current one.
            UpdateConnectionState(ProxyConnectionState.ConnectionLost);
        }

        private void InitServices()
        {
            foreach (var service in this.serviceProviderRegistry.Services)
            {
                service.Init(this);
            }
        }

        private void UpdateConnectionState(ProxyConnectionState connectionState)
        {
            // Example: going from Connected to ConnectionLost queues one event with old state
            // Connected and new state ConnectionLost; a second ConnectionLost returns here without
            // an event.
            var oldState = ConnectionState;
            if (oldState == connectionState)
            {
                return;
            }

            ConnectionState = connectionState;
            FireConnectionStateChangedEvent(oldState, connectionState);
        }
        
        private void FireConnectionStateChangedEvent(ProxyConnectionState oldState, ProxyConnectionState newState)
        {
            lock (this.syncObject)
            {
                if (this.isDisposed)
                {
                    return;
                }

                // The handler list is read once, so a subscriber added after this point is not
                // called for this change. The event arguments carry the ConnectionToken as it is
                // at this moment.
                var handler = ConnectionStateChangeEvent;
                if (handler != null)
                {
                    this.orderedExecution.Add(args => handler(this, args), new ProxyConnectionStateChangeEventArgs(ConnectionToken, oldState, newState));
                }
            }
        }
    }
}

/*
 * Keeps one setup client connection to a TRS server and reports its connection state to
 * subscribers. ConnectAsync creates a client, subscribes to its ConnectionLost, connects it,
 * initialises every registered service with this proxy and then marks the proxy Connected; any
 * failure marks it ConnectionFailed and rethrows. UpdateConnectionState raises an event only on a
 * real change and queues it on an ordered dispatcher under syncObject. Dispose, under the same
 * lock, disposes the services, the client and the dispatcher, so no further events are queued.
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
    internal sealed class TrsSetupProxy : ITrsSetupProxyInternal
    {
        private static readonly log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(TrsSetupProxy));
        /// <summary>
        /// Created by the service factory in the constructor, exposed as ServiceProvider,
        /// initialised after a successful connect and disposed in Dispose.
        /// </summary>
        private readonly ISubsystemServiceRegistry<ITrsService> serviceProviderRegistry;
        /// <summary>
        /// Queue that state-change handlers are added to rather than called directly; it is
        /// cancelled and disposed in Dispose.
        /// </summary>
        private readonly OrderedExecution orderedExecution;
        private readonly ITrsClientFactory clientFactory;
        /// <summary>
        /// May be null, since the constructor does not check it. ConnectAsync then uses a callback
        /// that rejects every server certificate.
        /// </summary>
        private readonly TrsProxySettings trsProxySettings;
        private bool isDisposed;
        /// <summary>
        /// Guards isDisposed and queueing on orderedExecution, so nothing is queued once Dispose
        /// has begun.
        /// </summary>
        private readonly object syncObject = new object();

        public TrsSetupProxy(ITrsServiceFactory trsServiceFactory, ITrsClientFactory clientFactory, TrsProxySettings proxySettings)
        {
            if (trsServiceFactory == null)
            {
                throw new ArgumentNullException(nameof(trsServiceFactory));
            }
            this.serviceProviderRegistry = trsServiceFactory.CreateServices();
            this.clientFactory = clientFactory ?? throw new ArgumentNullException(nameof(clientFactory));
            this.trsProxySettings = proxySettings;
            this.orderedExecution = new OrderedExecution($"{nameof(TrsSetupProxy)}EventDispatcher");
            // No subscriber can exist during construction, so this only sets the initial state.
            UpdateConnectionState(ProxyConnectionState.Unknown);
        }

        public event EventHandler<ProxyConnectionStateChangeEventArgs> ConnectionStateChangeEvent;

        public string NetworkAddress { get; private set; }

        public string UserName { get; private set; }

        public object ConnectionToken { get; private set; }

        public ProxyConnectionState ConnectionState { get; private set; }

        public IProxySettings Settings => this.trsProxySettings;

        public ITrsSetupClient TrsSetupClient { get; private set; }

        public bool IsConnected => ConnectionState == ProxyConnectionState.Connected;

        public ISubsystemServiceProvider ServiceProvider
        {
            get { return this.serviceProviderRegistry; }
        }

        public void CloseConnection()
        {
            TrsSetupClient?.CloseConnection();

            // A Connected proxy becomes Disconnected; a proxy that already failed or lost its
            // connection keeps that state.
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

                // Set before teardown, so any state change raised during disposal is dropped by
                // FireConnectionStateChangedEvent.
                this.isDisposed = true;
                foreach (var service in this.serviceProviderRegistry.Services)
                {
                    service.Dispose();
                }

                if (this.TrsSetupClient != null)
                {
                    // Unsubscribing first keeps the client's shutdown from reaching
                    // OnConnectionLost.
                    this.TrsSetupClient.ConnectionLost -= OnConnectionLost;
                    this.TrsSetupClient.Dispose();
                }

                this.orderedExecution.Cancel();
                this.orderedExecution.Dispose();
            }
        }

        public async Task ConnectAsync(string networkAddress, IList<X509Certificate> clientCertificates, object connectionToken, CancellationToken cancellationToken)
        {
            // Stored before the try block, so the values remain after a failure and are used in
            // the logs and event arguments.
            NetworkAddress = networkAddress;
            ConnectionToken = connectionToken;

            try
            {
                // If the settings or their callback are null, this fallback returns false for
                // every server certificate.
                var serverCertificateValidationCallback = trsProxySettings?.ServerCertificateValidationCallback
                                                          ?? ((sender, certificate, chain, errors) => false);

                // Each call assigns a newly created client here and subscribes this proxy to its
                // ConnectionLost before connecting.
                TrsSetupClient = this.clientFactory.CreateSetupClient(serverCertificateValidationCallback);
                TrsSetupClient.ConnectionLost += OnConnectionLost;
                await TrsSetupClient.ConnectAsync(networkAddress, clientCertificates, connectionToken, cancellationToken);
                // Runs only after the connect succeeds. An exception from Init lands in the
                // general catch and marks the proxy ConnectionFailed.
                InitServices();

                UpdateConnectionState(ProxyConnectionState.Connected);
            }
            catch (OperationCanceledException exception)
            {
                // Set before either branch. A cancelled token rethrows the original exception;
                // otherwise the exception is wrapped in a ProxyCommunicationException.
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
                // Handles every remaining failure. It must follow the two specific catches,
                // because the compiler rejects a general catch placed before them.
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
            // A repeated loss while already in ConnectionLost raises no second event.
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
            // Example: going from Unknown to Connected queues one event with old state Unknown and
            // new state Connected; setting Connected again returns here without an event.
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

                // The handler is read once; the arguments carry the ConnectionToken as it is at
                // this moment.
                var handler = ConnectionStateChangeEvent;
                if (handler != null)
                {
                    this.orderedExecution.Add(args => handler(this, args), new ProxyConnectionStateChangeEventArgs(ConnectionToken, oldState, newState));
                }
            }
        }
    }
}

/*
 * Keeps the configuration, operation, monitoring and system TRS clients behind one proxy and
 * reports a single connection state for all of them. ConnectAsync creates all four clients and
 * connects the system client first to read the server version. It then connects each other client
 * only if that client accepts the version, checks that the server offers the face recognition
 * algorithm, initialises the registered services and marks the proxy Connected. All four clients
 * share one ConnectionLost handler, so a loss on any of them moves the whole proxy to
 * ConnectionLost. State-change events, and actions passed to QueueNotificationEvent, go onto the
 * same ordered dispatcher under syncObject, and Dispose stops both.
 */
using System;
using System.Collections.Generic;
using System.Net.Security;
using System.Net.WebSockets;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Ixdalin.Vms.Infrastructure.Threading.Async;
using Ixdalin.Vms.Server.Trs.TrsWrapper.Contracts;
using Ixdalin.Vms.Server.Trs.TrsWrapper.Imp.Client;
using Ixdalin.Vms.Server.Trs.TrsWrapper.Imp.Json.Configuration;
using Ixdalin.Vms.Server.Trs.TrsWrapper.Imp.Services;
using Ixdalin.Vms.Shared.Subsystem.Contracts;

namespace Ixdalin.Vms.Server.Trs.TrsWrapper.Imp.Proxy
{
    internal sealed class TrsOperationProxy : ITrsOperationProxyInternal
    {
        private static readonly log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(TrsOperationProxy));
        /// <summary>
        /// Built once by the service factory. It is exposed as ServiceProvider, its services are
        /// initialised after each successful connect, and they are disposed in Dispose.
        /// </summary>
        private readonly ISubsystemServiceRegistry<ITrsService> serviceProviderRegistry;
        /// <summary>
        /// Shared queue for state-change handlers and for actions from QueueNotificationEvent; it
        /// is cancelled and disposed in Dispose.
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
        /// Guards isDisposed and all queueing on orderedExecution, so nothing is added once Dispose
        /// has begun.
        /// </summary>
        private readonly object syncObject = new object();

        public TrsOperationProxy(ITrsServiceFactory trsServiceFactory, ITrsClientFactory clientFactory, TrsProxySettings proxySettings)
        {
            if (trsServiceFactory == null)
            {
                throw new ArgumentNullException(nameof(trsServiceFactory));
            }
            this.serviceProviderRegistry = trsServiceFactory.CreateServices();
            this.clientFactory = clientFactory ?? throw new ArgumentNullException(nameof(clientFactory));
            this.trsProxySettings = proxySettings;
            this.orderedExecution = new OrderedExecution($"{nameof(TrsOperationProxy)}EventDispatcher");
            // No handler can be attached yet, so this only sets the starting state and queues
            // nothing.
            UpdateConnectionState(ProxyConnectionState.Unknown);
        }

        public event EventHandler<ProxyConnectionStateChangeEventArgs> ConnectionStateChangeEvent;

        public string NetworkAddress { get; private set; }

        public string UserName { get; private set; }

        public object ConnectionToken { get; private set; }

        public ProxyConnectionState ConnectionState { get; private set; }

        public ISubsystemServiceProvider ServiceProvider
        {
            get { return this.serviceProviderRegistry; }
        }

        public IProxySettings Settings => this.trsProxySettings;

        public ITrsConfigurationClient TrsConfigurationClient { get; private set; }

        public ITrsOperationClient TrsOperationClient { get; private set; }

        public ITrsMonitoringClient TrsMonitoringClient { get; private set; }

        public ITrsSystemClient TrsSystemClient { get; private set; }

        public bool IsConnected
        {
            get { return ConnectionState == ProxyConnectionState.Connected; }
        }

        public void CloseConnection()
        {
            // Each client is closed whether or not it was connected. The null-conditional calls
            // cover a proxy whose ConnectAsync never ran.
            TrsConfigurationClient?.CloseConnection();
            TrsOperationClient?.CloseConnection();
            TrsMonitoringClient?.CloseConnection();
            TrsSystemClient?.CloseConnection();

            // Only a Connected proxy becomes Disconnected; ConnectionFailed and ConnectionLost are
            // kept.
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

                // Set first, so state changes raised while the clients shut down are dropped by
                // FireConnectionStateChangedEvent and QueueNotificationEvent.
                this.isDisposed = true;
                foreach (var service in this.serviceProviderRegistry.Services)
                {
                    service.Dispose();
                }

                if (this.TrsConfigurationClient != null)
                {
                    // Each client is unsubscribed before it is disposed, so its shutdown cannot
                    // call OnConnectionLost.
                    this.TrsConfigurationClient.ConnectionLost -= OnConnectionLost;
                    this.TrsConfigurationClient.Dispose();
                }

                if (this.TrsOperationClient != null)
                {
                    this.TrsOperationClient.ConnectionLost -= OnConnectionLost;
                    this.TrsOperationClient.Dispose();
                }

                if (this.TrsMonitoringClient != null)
                {
                    this.TrsMonitoringClient.ConnectionLost -= OnConnectionLost;
                    this.TrsMonitoringClient.Dispose();
                }

                if (this.TrsSystemClient != null)
                {
                    this.TrsSystemClient.ConnectionLost -= OnConnectionLost;
                    this.TrsSystemClient.Dispose();
                }

                this.orderedExecution.Cancel();
                this.orderedExecution.Dispose();
            }
        }

        public async Task ConnectAsync(string networkAddress, IList<X509Certificate> clientCertificates, object connectionToken, CancellationToken cancellationToken)
        {
            // Kept even if the attempt fails, for the log lines and the event arguments.
            NetworkAddress = networkAddress;
            ConnectionToken = connectionToken;

            try
            {
                // Without a configured callback, every server certificate is rejected. One
                // callback is shared by all four clients.
                var serverCertificateValidationCallback = trsProxySettings?.ServerCertificateValidationCallback
                                                          ?? ((sender, certificate, chain, errors) => false);

                // All four clients are created and subscribed before any of them connects, so a
                // ConnectionLost from any client during the later connects already reaches the
                // proxy.
                TrsConfigurationClient = clientFactory.CreateConfigurationClient(serverCertificateValidationCallback);
                TrsConfigurationClient.ConnectionLost += OnConnectionLost;
                
                TrsOperationClient = clientFactory.CreateOperationClient(serverCertificateValidationCallback);
                TrsOperationClient.ConnectionLost += OnConnectionLost;

                TrsMonitoringClient = clientFactory.CreateMonitoringClient(serverCertificateValidationCallback);
                TrsMonitoringClient.ConnectionLost += OnConnectionLost;

                TrsSystemClient = clientFactory.CreateSystemClient(serverCertificateValidationCallback);
                TrsSystemClient.ConnectionLost += OnConnectionLost;

                // always expecting to connect at least to the TRS system client in order to get the TRS version
                await TrsSystemClient.ConnectAsync(networkAddress, clientCertificates, connectionToken, cancellationToken);
                var versionQueryResult = await TrsSystemClient.GetVersionAsync(cancellationToken);
                // The query returns a success flag and a version; the version is replaced below
                // when the flag is false.
                var isSuccessful = versionQueryResult.isSuccessful;
                var version = versionQueryResult.version;

                if (!isSuccessful)
                {
                    // the version query failed: assume a version high enough for all clients
                    version = new Json.System.Version {Major = int.MaxValue};
                }

                // A client whose IsSupportedVersion rejects the version stays created but
                // unconnected, and the proxy can still reach Connected without it.
                if (TrsConfigurationClient.IsSupportedVersion(version))
                {
                    await TrsConfigurationClient.ConnectAsync(networkAddress, clientCertificates, connectionToken, cancellationToken);
                }

                if (TrsOperationClient.IsSupportedVersion(version))
                {
                    await TrsOperationClient.ConnectAsync(networkAddress, clientCertificates, connectionToken, cancellationToken);
                }

                if (TrsMonitoringClient.IsSupportedVersion(version))
                {
                    await TrsMonitoringClient.ConnectAsync(networkAddress, clientCertificates, connectionToken, cancellationToken);
                }

                // Runs after the optional connects and before InitServices. The exception thrown
                // below is caught by this method's general catch, which marks the proxy
                // ConnectionFailed and rethrows it.
                if (!await VerifyAlgorithmsAsync(cancellationToken))
                {
                    throw new ProxyCommunicationException($"Trs '{NetworkAddress}' does not support the face recognition algorithm!");
                }

                // Services receive this proxy only after every connect and the algorithm check
                // have succeeded.
                InitServices();

                UpdateConnectionState(ProxyConnectionState.Connected);
            }
            catch (OperationCanceledException exception)
            {
                // Set before either branch runs. A cancelled token rethrows the original
                // exception; otherwise the exception is wrapped in a ProxyCommunicationException.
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
                // Catches the remaining failures, including the algorithm check and InitServices.
                // It must follow the two specific catches, because the compiler rejects a general
                // catch placed before them.
                if (Logger.IsDebugEnabled)
                {
                    Logger.DebugFormat("Trs proxy '{0}' | Creating a connection failed with following exception: {1}", NetworkAddress, exception);
                }

                UpdateConnectionState(ProxyConnectionState.ConnectionFailed);
                throw;
            }
        }

        private async Task<bool> VerifyAlgorithmsAsync(CancellationToken cancellationToken)
        {
            // Asks the configuration client for its algorithm list. The method returns true only
            // if some entry's AlgorithmId equals Constants.FaceRecognitionAlgorithmId; an empty
            // list gives false.
            var algorithms = await TrsConfigurationClient.GetAlgorithmsAsync(cancellationToken);
            return algorithms.Any(o => o.AlgorithmId == Constants.FaceRecognitionAlgorithmId);
        }

        private void OnConnectionLost(object sender, ConnectionLostEventArgs eventArgs)
        {
            // Shared by all four clients. Losses on several clients in a row produce one
            // ConnectionLost event, because UpdateConnectionState ignores a repeat of the current
            // state.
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
            // Example: when the system client and then the monitoring client both report a loss
            // while Connected, the first queues Connected to ConnectionLost and the second returns
            // here.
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

                // The handler list is read once under the lock. The arguments take the
                // ConnectionToken as it is when the change is queued.
                var handler = ConnectionStateChangeEvent;
                if (handler != null)
                {
                    this.orderedExecution.Add(args => handler(this, args), new ProxyConnectionStateChangeEventArgs(ConnectionToken, oldState, newState));
                }
            }
        }

        /// <summary>
        /// Puts a caller's action on the dispatcher used for state-change events, so both share one
        /// queue. After Dispose the action is dropped without running and without raising an error.
        /// </summary>
        public void QueueNotificationEvent(Action notificationAction)
        {
            lock (this.syncObject)
            {
                if (this.isDisposed)
                {
                    return;
                }
                
                this.orderedExecution.Add(notificationAction);
            }
        }
    }
}

using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixdalin.Infrastructure.ArgumentGuard;
using Ixdalin.Utilities;
using Ixdalin.Vms.Shared.Communication.Client;
using Ixdalin.Vms.Shared.WebServices.Contracts.Shared;

using log4net;

namespace Ixdalin.Vms.Frontend.OpClient.Communication
{
    /// <summary>
    ///     Base implementation for polling <see cref="ISingleSiteClient" />.
    /// </summary>
    /// <typeparam name="TContract">The type of the service to call.</typeparam>
    /// <typeparam name="TClientType">The interface type of the wrapper interface.</typeparam>
    /// <threadsafety static="true" instance="true" />
    public abstract class PollingSingleSiteClient<TContract, TClientType> : ISingleSiteClient
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(PollingSingleSiteClient<TContract, TClientType>));
        /// <summary>
        /// Timeout.Infinite as a TimeSpan. Used as the period it makes every Change call one-shot,
        /// and used as the due time it disarms the timer.
        /// </summary>
        private readonly TimeSpan stopTimer = TimeSpan.FromMilliseconds(-1);
        private readonly Timer pollingTimer;
        private readonly object stateChangeLock = new object();
        private readonly TimeSpan connectInterval;
        private readonly TimeSpan pollingInterval;
        private PollingStateEnum pollingState;
        /// <summary>
        /// 0 while no timer callback is running and 1 while one is; it is only ever switched with
        /// Interlocked.
        /// </summary>
        private int pollingReentryGuard;
        private ISession<TContract> pollingSession;
        private bool isDisconnected;
        /// <summary>
        /// Volatile because the timer callbacks that read and write these flags run on thread-pool
        /// threads.
        /// </summary>
        private volatile bool isInitializationExecuting;
        private volatile bool isDisposed;

        /// <summary>
        ///     Initializes a new instance of the <see cref="PollingSingleSiteClient{TContract, TClientType}" /> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="pollingInterval">The polling interval.</param>
        /// <param name="connectInterval">The connect interval.</param>
        /// <param name="client">The client.</param>
        /// <exception cref="IxdalinArgumentException">
        ///     <para><paramref name="parent" /> is  <see langword="null" />.</para>
        ///     <para>-or-</para>
        ///     <para><paramref name="client" /> is  <see langword="null" />.</para>
        /// </exception>
        /// <filterpriority>2</filterpriority>
        protected PollingSingleSiteClient(ICentralServerProxyInfo parent, TimeSpan pollingInterval,
            TimeSpan connectInterval, IClient<TContract> client)
        {
            ArgumentGuard.VerifyNullObject(parent, "parent");
            ArgumentGuard.VerifyNullObject(client, "client");

            Logger.DebugFormat("Creating PollingSingleSiteClient for {0}: {1}", parent.ServerName, GetType().Name);

            this.Parent = parent;
            this.Client = client;

            this.pollingInterval = pollingInterval;
            this.connectInterval = connectInterval;

            // Created disarmed, so it first fires when PostNextPollingAction calls Change. Each
            // tick is one-shot, so the next tick is scheduled only after the current step has
            // chosen its follow-up state.
            this.pollingTimer = new Timer(async _ => await this.DoPollingAsync());
        }

        /// <summary>
        ///     Destroys the object.
        /// </summary>
        ~PollingSingleSiteClient()
        {
            // The finalizer path releases nothing and only marks the instance disposed.
            this.Dispose(false);
        }

        /// <summary>
        ///     Gets or sets a value indicating whether this instance is disposed.
        /// </summary>
        /// <value><see langword="true" /> if this instance is disposed; otherwise, <see langword="false" />.</value>
        protected bool IsDisposed
        {
            get => this.isDisposed;

            set => this.isDisposed = value;
        }

        /// <summary>
        ///     Gets the client.
        /// </summary>
        protected IClient<TContract> Client { get; }

        /// <inheritdoc />
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        ///     Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">
        ///     <see langword="true" /> to release both managed and unmanaged resources; <see langword="false" />
        ///     to release only unmanaged resources.
        /// </param>
        /// <exception cref="InvalidOperationException">
        ///     Cannot call dispose while currently a call is active (end current call
        ///     first).
        /// </exception>
        /// <filterpriority>2</filterpriority>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.IsDisposed)
            {
                try
                {
                    if (disposing)
                    {
                        // StopPolling must run while IsDisposed is still false, because
                        // PostNextPollingAction returns early once the flag is set. After the flag
                        // is set, a callback still in flight can no longer re-arm the disposed
                        // timer.
                        this.StopPolling();
                        this.pollingTimer.Dispose();

                        this.Client.Dispose();
                    }
                }
                finally
                {
                    // Set in finally so that a throwing Client.Dispose still leaves the instance
                    // disposed, and a second Dispose does nothing.
                    this.IsDisposed = true;
                }
            }
        }

        /// <inheritdoc />
        public Type ClientType => typeof(TClientType);

        /// <inheritdoc />
        public virtual void SetServerConnectionState(ServerConnectionState serverConnectionState)
        {
            // Maps every known state onto the client's enabled flag; any value not listed throws.
            switch (serverConnectionState)
            {
                case ServerConnectionState.Initializing:
                case ServerConnectionState.OnlineUpToDateConfig:
                case ServerConnectionState.OnlineNewConfig:
                case ServerConnectionState.PartiallyOnlineUpToDateConfig:
                case ServerConnectionState.PartiallyOnlineNewConfig:
                case ServerConnectionState.Online:
                case ServerConnectionState.Degraded:
                case ServerConnectionState.OnlineConnecting:
                case ServerConnectionState.OnlineReconnecting:
                case ServerConnectionState.OnlineNotAuthenticated:
                case ServerConnectionState.OnlineAuthenticated:
                case ServerConnectionState.OnlineAuthenticationFailed:
                case ServerConnectionState.OnlineNoData:
                case ServerConnectionState.OnlineNoService:
                case ServerConnectionState.OnlineUpsell:
                case ServerConnectionState.OnlineVersionMisMatch:
                case ServerConnectionState.OnlineApplicationMisMatch:
                case ServerConnectionState.CdpStateBeingReadFromCentralServer:
                case ServerConnectionState.CdpStateBeingReadFromCentralServerWhileNotAuthenticated:
                    this.IsClientEnabled = true;
                    break;

                case ServerConnectionState.Offline:
                case ServerConnectionState.NotAuthorized:
                case ServerConnectionState.NoConfigAvailable:
                case ServerConnectionState.LicenseFeatureFailure:
                case ServerConnectionState.ForcedOffline:
                case ServerConnectionState.MultipleLogonOfOperatorsDenied:
                case ServerConnectionState.UserMustChangePassword:
                case ServerConnectionState.WrongPasswordTooManyTimes:
                case ServerConnectionState.UserAccountIsDisabled:
                case ServerConnectionState.PasswordHasExpired:
                case ServerConnectionState.ServerNotReachable:
                case ServerConnectionState.ConfigurationNotAvailable:
                case ServerConnectionState.UserCredentialsInvalid:
                case ServerConnectionState.ExplicitOffline:
                case ServerConnectionState.Detached:
                case ServerConnectionState.Unknown:
                case ServerConnectionState.ServerNotValidAfterSstoComparison:
                    this.IsClientEnabled = false;
                    break;

                case ServerConnectionState.Disconnected:
                    this.IsClientEnabled = false;
                    // Nothing in this class clears this flag. After Disconnected every timer
                    // callback returns at once, so StartPolling cannot resume polling in this
                    // instance.
                    this.isDisconnected = true;
                    this.StopPolling();
                    this.Client.CloseCachedSessionAsynchronously();
                    break;

                default:
                    throw new InvalidEnumArgumentException(nameof(serverConnectionState), (int)serverConnectionState,
                        typeof(ServerConnectionState));
            }
        }

        /// <summary>
        ///     Gets the parent.
        /// </summary>
        /// <value>The parent.</value>
        protected ICentralServerProxyInfo Parent { get; }

        /// <summary>
        ///     Gets or sets a value indicating whether this instance is client enabled.
        /// </summary>
        /// <value><see langword="true" /> if this instance is client enabled; otherwise, <see langword="false" />.</value>
        protected virtual bool IsClientEnabled
        {
            // The flag lives on Client; this instance keeps no copy.
            get => this.Client.IsClientEnabled;

            set => this.Client.IsClientEnabled = value;
        }

        /// <summary>
        ///     Determines whether [given] [the given] function is supported by a specific service version of the central server.
        /// </summary>
        /// <param name="methodName">Name of the method.</param>
        /// <param name="serviceName">Name of the service.</param>
        /// <returns>
        ///     <c>true</c> if minimum required version is smaller or equal than actual service version;
        ///     otherwise, <c>false</c>.
        /// </returns>
        protected bool IsMethodSupported(string methodName, string serviceName)
        {
            // Only the first reported version is checked. An empty list yields null, and the
            // method then counts as unsupported.
            Version versionObj = this.Parent.GetServiceVersions(serviceName).FirstOrDefault();

            if (versionObj == null)
            {
                Logger.Info("The version of the " + serviceName + " service of server " + this.Parent.ServerName +
                            " is not available.");
                return false;
            }

            bool methodAvailable = MinVersion.IsMethodAvailable<TContract>(methodName, versionObj);

            if (!methodAvailable)
            {
                Logger.Info(
                    $"The {serviceName} service of server {this.Parent.ServerName} is of version {versionObj}; it does not support {methodName}.");
            }

            return methodAvailable;
        }

        /// <summary>
        ///     Determines whether the specified property is supported by a specific service version of the central server.
        /// </summary>
        /// <typeparam name="TPropertyOwner">The type that contains the specified property.</typeparam>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="serviceName">Name of the service.</param>
        /// <returns>
        ///     <c>true</c> if the property is available with the service version of the central server;
        ///     otherwise, <c>false</c>.
        /// </returns>
        protected bool IsPropertyAvailable<TPropertyOwner>(string propertyName, string serviceName)
        {
            // Same rule as IsMethodSupported: only the first version is checked, and no version
            // means unavailable.
            Version versionObj = this.Parent.GetServiceVersions(serviceName).FirstOrDefault();

            if (versionObj == null)
            {
                Logger.Info("No session for " + serviceName + " service of server " + this.Parent.ServerName +
                            ", thus no version available.");
                return false;
            }

            bool propertyAvailable = MinVersion.IsPropertyAvailable<TPropertyOwner>(propertyName, versionObj);

            if (!propertyAvailable)
            {
                Logger.Info(
                    $"The {serviceName} service of server {this.Parent.ServerName} is of version {versionObj}; it does not support {propertyName}.");
            }

            return propertyAvailable;
        }

        /// <summary>
        ///     Starts polling this instance.
        /// </summary>
        public void StartPolling()
        {
            // Only leaves Stopped. While Polling, the condition fails and nothing happens; while
            // Initializing, the state is unchanged and the timer is only re-armed to fire at once.
            this.PostNextPollingAction(PollingStateEnum.Initializing, TimeSpan.Zero, PollingStateEnum.Stopped);
        }

        /// <summary>
        ///     Stops polling this instance.
        /// </summary>
        public void StopPolling()
        {
            // Unconditional. A poll that is already running still finishes, but its follow-up post
            // no longer matches its expected state and is dropped.
            this.PostNextPollingAction(PollingStateEnum.Stopped, TimeSpan.Zero);
        }

        /// <summary>
        ///     Determines whether this instance is connected.
        /// </summary>
        /// <returns><c>true</c> if this instance is connected; otherwise, <c>false</c>.</returns>
        public bool IsConnected()
        {
            // Read without the lock, so the answer may be stale by the time the caller uses it.
            // Only Polling counts as connected.
            return IsConnectedImpl(this.pollingState);
        }

        /// <summary>
        ///     Initialize the connection once it is established.
        /// </summary>
        /// <param name="session">The session, used to communicate with the server.</param>
        /// <returns>A flag indicating, whether the initialization was successful or not.</returns>
        protected virtual Task<bool> InitPollingAsync(ISession<TContract> session)
        {
            return Task.FromResult(true);
        }

        /// <summary>
        ///     Called when the <see cref="PollingSingleSiteClient{TContract,TClientType}" /> changes its connection state.
        /// </summary>
        protected virtual void OnConnectionStateChanged()
        {
        }

        /// <summary>
        ///     Polls this instance.
        /// </summary>
        /// <param name="session">The session, used to communicate with the server.</param>
        /// <returns>A flag indicating, whether the polling was successful or not.</returns>
        protected abstract Task<bool> PollAsync(ISession<TContract> session);

        private async Task DoPollingAsync()
        {
            if (this.isDisconnected || this.IsDisposed)
            {
                return;
            }

            // A second tick that arrives while the previous one still awaits does not run in
            // parallel; it pushes the next tick one pollingInterval out and leaves. Only the
            // winner enters the try block, so only the winner decrements the guard.
            if (Interlocked.CompareExchange(ref this.pollingReentryGuard, 1, 0) == 1)
            {
                this.pollingTimer.Change(this.pollingInterval, this.stopTimer);
                return;
            }

            PollingStateEnum stateAtStart = this.pollingState;
            try
            {
                // The state is read without the lock. Each transition posted below carries its
                // expected current state as a condition, so a concurrent StopPolling wins.
                switch (stateAtStart)
                {
                    case PollingStateEnum.Stopped:
                        break;

                    case PollingStateEnum.Initializing:
                        await this.InitPollingTemplateAsync();
                        break;

                    case PollingStateEnum.Polling:
                        await this.PollTemplateAsync();
                        break;

                    default:
                        throw new InvalidOperationException(
                            "ArgumentOutOfRangeException: unknown value for enum PollingState");
                }
            }
            catch (Exception e) when (!ExceptionHandler.IsCritical(e))
            {
                // Only non-critical exceptions are caught here; they are logged and a reconnect is
                // scheduled after connectInterval unless the state changed meanwhile.
                Logger.Error($"Polling execution failed. {e}");
                this.PostNextPollingAction(PollingStateEnum.Initializing, this.connectInterval, stateAtStart);
            }
            finally
            {
                Interlocked.Decrement(ref this.pollingReentryGuard);
            }
        }

        private async Task InitPollingTemplateAsync()
        {
            // Skips when an earlier initialization is still awaiting InitPollingAsync.
            if (this.isInitializationExecuting)
            {
                return;
            }

            // The session is taken once per initialization and reused by every PollAsync until the
            // next reconnect.
            this.pollingSession = this.Client.Session;

            this.isInitializationExecuting = true;
            bool successful;
            try
            {
                successful = await this.InitPollingAsync(this.pollingSession);
            }
            finally
            {
                this.isInitializationExecuting = false;
            }

            if (successful)
            {
                // Moves to Polling only if the state is still Initializing, so a StopPolling
                // issued during the await is not undone.
                this.PostNextPollingAction(PollingStateEnum.Polling, this.pollingInterval,
                    PollingStateEnum.Initializing);
            }
            else
            {
                // A failed initialization keeps the state and retries after connectInterval.
                this.PostNextPollingAction(PollingStateEnum.Initializing, this.connectInterval,
                    PollingStateEnum.Initializing);
            }
        }

        private async Task PollTemplateAsync()
        {
            bool isSuccessful = await this.PollAsync(this.pollingSession);
            if (isSuccessful)
            {
                // The state stays the same, so only the timer is re-armed, one pollingInterval
                // out.
                this.PostNextPollingAction(PollingStateEnum.Polling, this.pollingInterval, PollingStateEnum.Polling);
            }
            else
            {
                // A failed poll counts as a lost connection. The state goes back to Initializing
                // after connectInterval, which then takes a fresh Client.Session.
                this.PostNextPollingAction(PollingStateEnum.Initializing, this.connectInterval, PollingStateEnum.Polling);
            }
        }

        /// <summary>
        /// Changes the state under stateChangeLock, optionally only if the current state equals
        /// currentStateCondition. It then raises OnConnectionStateChanged outside the lock and
        /// re-arms the timer with delay unless the state is Stopped.
        /// </summary>
        private void PostNextPollingAction(PollingStateEnum newPollingState, TimeSpan delay,
            PollingStateEnum? currentStateCondition = null)
        {
            PollingStateEnum oldState;
            lock (this.stateChangeLock)
            {
                if (this.IsDisposed)
                {
                    return;
                }

                oldState = this.pollingState;
                // When the target equals the current state, the condition is not checked and the
                // call only reschedules the timer.
                if (newPollingState != this.pollingState)
                {
                    if (currentStateCondition == null || currentStateCondition == oldState)
                    {
                        this.pollingState = newPollingState;
                    }
                    else
                    {
                        if (Logger.IsDebugEnabled)
                        {
                            Logger.DebugFormat(
                                "{0} | {1}: ChangePollingState: wishes changing state to {2} but conditions are not fulfilled - someone changed concurrently the sate => do nothing. Expected current state: {3} but is: {4}",
                                GetType().Name, this.Parent.ServerName, newPollingState, currentStateCondition.Value,
                                oldState);
                        }

                        return;
                    }
                }

                // Disarm first so that a tick due under the old schedule cannot fire between the
                // two lock blocks.
                this.pollingTimer.Change(this.stopTimer, this.stopTimer);
            }

            // Connected means Polling only. Initializing to Polling and Polling to Initializing
            // notify; Polling to Polling and Stopped to Initializing do not.
            bool wasConnected = IsConnectedImpl(oldState);
            bool isConnected = IsConnectedImpl(newPollingState);

            if (oldState != newPollingState)
            {
                Logger.DebugFormat(
                    "{0} | {1}: Changed polling state from {2} to {3}. {4}",
                    this.GetType().Name,
                    this.Parent.ServerName,
                    oldState,
                    newPollingState,
                    wasConnected != isConnected ? "Notify connection change." : "No connection change.");
            }

            if (wasConnected != isConnected)
            {
                // Called with no lock held, so the override does not run inside stateChangeLock.
                this.OnConnectionStateChanged();
            }

            lock (this.stateChangeLock)
            {
                // Re-read under the lock, so a StopPolling that lands between the two blocks
                // leaves the timer disarmed.
                if (this.pollingState != PollingStateEnum.Stopped)
                {
                    if (Logger.IsDebugEnabled)
                    {
                        Logger.DebugFormat("{0} | {1}: set next pull procedure to start in {2}", GetType().Name,
                            this.Parent.ServerName, delay);
                    }

                    // One-shot; a zero delay fires at once on a thread-pool thread.
                    this.pollingTimer.Change(delay, this.stopTimer);
                }
            }
        }

        #region Static Members

        private static bool IsConnectedImpl(PollingStateEnum pollingState)
        {
            return pollingState == PollingStateEnum.Polling;
        }

        #endregion

        /// <summary>
        /// Stopped is the default value, so a new instance starts stopped.
        /// </summary>
        private enum PollingStateEnum
        {
            Stopped,
            Initializing,
            Polling
        }
    }
}

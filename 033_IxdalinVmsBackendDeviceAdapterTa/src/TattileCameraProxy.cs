/*
 * Keeps one camera session alive through an IVrcClient and reports its state as DeviceProxyInfo
 * and ConnectionState. The constructor checks the arguments, builds the client and the proxy
 * description, and creates an idle timer. Connect opens the client, logs in, confirms the link by
 * reading device info, marks the proxy connected and arms the timer. Each timer run re-checks the
 * link under checkLock and re-arms itself as a one-shot, until Disconnect cancels the token source
 * and stops the timer. DeviceProxyInfo.Result is kept in step with the state, and the
 * ConnectionState setter raises OnConnectionStateChanged only on a real change.
 */
using System;
using System.Threading;
using Ixdalin.Infrastructure.ArgumentGuard;
using Ixdalin.Net;
using Ixdalin.Utilities;
using Ixdalin.Vms.Backend.DeviceAdapter.TattileAdapter.VrcClients;
using log4net;
using Ixdalin.Vms.Shared.Infrastructure.Timers;
using AdapterWebInterface = Ixdalin.Vms.Backend.Shared.AdapterWebInterface;

namespace Ixdalin.Vms.Backend.DeviceAdapter.TattileAdapter
{
    internal class TattileCameraProxy : IDisposable
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(TattileCameraProxy));

        /// <summary>
        /// Shared by every proxy and keyed by connection string; an error is logged only when
        /// AccumulateTrace returns false, and the count it reports is added to the message.
        /// </summary>
        private static readonly TraceAccumulator TraceAccumulator = new TraceAccumulator();
        /// <summary>
        /// Process-wide counter; the first proxy gets device id 0, the next 1, and so on.
        /// </summary>
        private static int Id = 0;

        /// <summary>
        /// Used as the due time of a one-shot timer run (period Timeout.Infinite), so each check
        /// schedules exactly one next check; the default is 500.
        /// </summary>
        private static readonly int ConnectionCheckDelay = ConfigReader.GetInt("TattileConnectionCheckDelay", 500);

        // note: Based on tests with first version of VRC (11.4.4 v3), the timeout should not be too short,
        // otherwise a successful login can be failed (already after a minute) due to event subscription timeout.
        private static readonly int ConnectionTimeout = ConfigReader.GetInt("TattileConnectionCheckTimeout", 300);

        // Note: Sometimes, when configurations are set so fast one after another,
        // camera maintains the previous credentials for a couple of moments, so has
        // a delay before activating the new credentials.
        // Current solution is to make retries until having new credentials effective. 
        private static readonly int UnauthorizedAccessRetryDelay = ConfigReader.GetInt("TattileUnauthorizedAccessRetryDelay", 500);

        private readonly IVrcClient vrcClient;
        private readonly SystemThreadingTimer connectionCheckTimer;
        /// <summary>
        /// Replaced on each Connect that reaches a connected client; Disconnect cancels it so a
        /// queued check returns early.
        /// </summary>
        private CancellationTokenSource ctsStop;
        /// <summary>
        /// Serializes timer checks with Disconnect, so a check cannot run halfway through a
        /// disconnect.
        /// </summary>
        private readonly object checkLock = new object();
        /// <summary>
        /// Backing field for ConnectionState; Connect and Disconnect read or set it through the
        /// property, except where Connect tests it directly.
        /// </summary>
        private AdapterWebInterface.ConnectionStateValue connectionState;

        private bool disposed;

        public TattileCameraProxy(IVrcFactory vrcFactory, string connectionString, string username, string password)
        {
            ArgumentGuard.VerifyNullObject(vrcFactory, nameof(vrcFactory));
            ArgumentGuard.VerifyNullObject(connectionString, nameof(connectionString));
            ArgumentGuard.VerifyNullOrEmpty(username, nameof(username));
            ArgumentGuard.VerifyNullOrEmpty(password, nameof(password));

            if (!FullNetworkAddress.TryParse(connectionString, defaultPort: -1, result: out var fullAddress) || fullAddress.Port <= 0)
            {
                throw new ArgumentException($"Invalid connection string: {connectionString}.", nameof(connectionString));
            }
            Username = username;
            Password = password;
            // The port is known to be positive here, so the ushort cast keeps values from 1 to
            // 65535 unchanged.
            vrcClient = vrcFactory.CreateVrcClient(fullAddress.Host, (ushort)fullAddress.Port, ConnectionTimeout);
            ConnectionString = connectionString;

            // Post-increment: this proxy takes the current counter value and the next proxy gets
            // one more.
            var deviceId = Id++;
            // Result starts as NotSuccessfull and changes only after Connect or a timer check.
            DeviceProxyInfo = new AdapterWebInterface.DeviceProxyInfo
            {
                ProxyToken = Guid.NewGuid(),
                DeviceNamespace = "GCA.LPR.DeviceProxy",
                Device = new AdapterWebInterface.DeviceInfo
                {
                    DeviceId = deviceId,
                    DeviceType = AdapterWebInterface.DeviceType.DVR,
                    DisplayName = "Tattile camera",
                    UniqueDeviceName = string.Format("TattileCamera{0}", deviceId)
                },
                Result = AdapterWebInterface.CreateDeviceProxyResult.NotSuccessfull
            };

            // The timer is created idle; the first run is armed by Connect.
            connectionCheckTimer = new SystemThreadingTimer(OnConnectionCheck);
            connectionState = AdapterWebInterface.ConnectionStateValue.Unknown;
        }

        /// <summary>
        /// Timer callback. It keeps a live session with Nop, or reopens and logs in again, then
        /// sets Result from the new state and schedules the next run.
        /// </summary>
        private void OnConnectionCheck(object state)
        {
            lock (checkLock)
            {
                try
                {
                    if (ctsStop.IsCancellationRequested)
                    {
                        return;
                    }

                    // Nop is sent only when both the client and the stored state say connected; if
                    // Nop throws, the catch below marks the proxy Disconnected.
                    if (vrcClient.IsConnected
                        && ConnectionState == AdapterWebInterface.ConnectionStateValue.Connected)
                    {
                        vrcClient.Nop();
                        // Setting Connected again raises no event, because the setter ignores
                        // unchanged values.
                        ConnectionState = AdapterWebInterface.ConnectionStateValue.Connected;
                    }
                    else if (vrcClient.Open())
                    {
                        var loginResult = vrcClient.Login(Username, Password);
                        if (loginResult == LoginResultEnum.Unauthorized)
                        {
                            ConnectionState = AdapterWebInterface.ConnectionStateValue.InvalidCredentials;
                            DeviceProxyInfo.Result = AdapterWebInterface.CreateDeviceProxyResult.NotAuthorized;
                            // Retries on its own delay and returns before the shared Result
                            // update, so NotAuthorized is not overwritten with NotSuccessfull.
                            connectionCheckTimer.Change(UnauthorizedAccessRetryDelay, Timeout.Infinite);
                            return;
                        }
                        // Any login result other than Unauthorized is treated as success.
                        ConnectionState = AdapterWebInterface.ConnectionStateValue.Connected;
                    }
                    else
                    {
                        ConnectionState = AdapterWebInterface.ConnectionStateValue.Disconnected;
                    }
                }
                catch (Exception ex) when (!ExceptionHandler.IsCritical(ex))
                {
                    if (!TraceAccumulator.AccumulateTrace(ConnectionString, TimeSpan.FromMinutes(1), out var occuredTimes))
                    {
                        var memTraceInfo = occuredTimes > 0 ? $" (occured {occuredTimes} times since last trace)" : string.Empty;
                        Logger.ErrorFormat("Failed during periodic connection check for camera '{0}''{1}'.", ConnectionString, memTraceInfo);
                    }

                    // After a failed check the timer is still re-armed below, so reconnect
                    // attempts continue until Disconnect.
                    ConnectionState = AdapterWebInterface.ConnectionStateValue.Disconnected;
                }

                // Example: after Open fails, the state is Disconnected, so Result becomes
                // NotSuccessfull.
                DeviceProxyInfo.Result = ConnectionState == AdapterWebInterface.ConnectionStateValue.Connected ?
                    AdapterWebInterface.CreateDeviceProxyResult.Successfull : AdapterWebInterface.CreateDeviceProxyResult.NotSuccessfull;
                
                connectionCheckTimer.Change(ConnectionCheckDelay, Timeout.Infinite);
            }
        }

        public delegate void ConnectionStateChangedHandler(object sender, ProxyConnectionStateEventArgs state);

        public string ConnectionString { get; }
        public string Username { get; internal set; }
        public string Password { get; internal set; }
        public int SerialNumber { get; private set; }

        public AdapterWebInterface.DeviceProxyInfo DeviceProxyInfo { get; }

        public AdapterWebInterface.ConnectionStateValue ConnectionState
        {
            get => connectionState;
            private set
            {
                // Repeated assignments of the same value are dropped, so listeners see only
                // transitions.
                if (value == connectionState)
                {
                    return;
                }

                connectionState = value;
                OnConnectionStateChanged?.Invoke(this, new ProxyConnectionStateEventArgs(value));
            }
        }

        /// <summary>
        /// Returns true only when the client is connected and device info was read. If Open fails,
        /// it returns false without changing the state.
        /// </summary>
        public bool Connect()
        {
            try
            {
                // An already connected session is reused without logging in again.
                if (connectionState != AdapterWebInterface.ConnectionStateValue.Connected || !vrcClient.IsConnected)
                {
                    // Open and login to VRC server
                    if (vrcClient.Open())
                    {
                        var loginResult = vrcClient.Login(Username, Password);
                        if (loginResult == LoginResultEnum.Unauthorized)
                        {
                            ConnectionState = AdapterWebInterface.ConnectionStateValue.InvalidCredentials;
                            DeviceProxyInfo.Result = AdapterWebInterface.CreateDeviceProxyResult.NotAuthorized;
                            return false;
                        }
                    }
                }

                if (vrcClient.IsConnected)
                {
                    ctsStop = new CancellationTokenSource();

                    // Get some device information to confirm not only secure connection but
                    // also the availability of  comm protocol on the camera
                    var deviceInfo = GetDeviceInfo();

                    // A null means the client dropped before the read; the proxy is then not
                    // marked connected and the timer is not started.
                    if (deviceInfo == null)
                    {
                        Logger.ErrorFormat("Couldn't retrieve device info from camera '{0}'.", ConnectionString);
                        return false;
                    }

                    SerialNumber = deviceInfo.SerialNumber;

                    // Mark connected
                    ConnectionState = AdapterWebInterface.ConnectionStateValue.Connected;
                    DeviceProxyInfo.Result = AdapterWebInterface.CreateDeviceProxyResult.Successfull;

                    // Periodic check
                    connectionCheckTimer.Change(ConnectionCheckDelay, Timeout.Infinite);
                }

                return vrcClient.IsConnected;
            }
            catch (Exception ex) when (!ExceptionHandler.IsCritical(ex))
            {
                // Any non-critical failure marks the proxy Disconnected and returns false; the log
                // is throttled like the timer errors.
                ConnectionState = AdapterWebInterface.ConnectionStateValue.Disconnected;
                if (!TraceAccumulator.AccumulateTrace(ConnectionString, TimeSpan.FromMinutes(1), out var occuredTimes))
                {
                    var memTraceInfo = occuredTimes > 0 ? $" (occured {occuredTimes} times since last trace)" : string.Empty;
                    Logger.ErrorFormat("Failed during connection process to camera '{0}'. Error details: {1}{2}",
                        ConnectionString, ex.Message, memTraceInfo);
                }
                return false;
            }
        }

        public void SetServerCredentials(string serverUsername, string serverPassword)
        {
            vrcClient.ChangeConfigServerCredentials(serverUsername, serverPassword);
        }

        /// <summary>
        /// Taking checkLock makes this wait for a running check; the cancel then stops any run that
        /// is already queued.
        /// </summary>
        public void Disconnect()
        {
            lock (checkLock)
            {
                try
                {
                    ctsStop?.Cancel();
                    // A due time of -1 stops the timer until Connect arms it again.
                    connectionCheckTimer.Change(-1, Timeout.Infinite);

                    // The state and Result change only if the client was still connected.
                    if (vrcClient.IsConnected)
                    {
                        vrcClient.Close();
                        ConnectionState = AdapterWebInterface.ConnectionStateValue.Disconnected;
                        DeviceProxyInfo.Result = AdapterWebInterface.CreateDeviceProxyResult.NotSuccessfull;
                    }
                }
                catch (Exception ex) when (!ExceptionHandler.IsCritical(ex))
                {
                    Logger.ErrorFormat("Failed during disconnection process from camera '{0}'", ConnectionString);
                }
            }
        }

        /// <summary>
        /// Returns null when the client is not connected; Connect treats null as a failed
        /// connection.
        /// </summary>
        public TattileCameraData GetDeviceInfo()
        {
            if (!vrcClient.IsConnected)
            {
                return null;
            }

            return vrcClient.GetDeviceInfo();
        }

        public event ConnectionStateChangedHandler OnConnectionStateChanged;

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// disposed is set in finally, so a second call does nothing even if the first disposal
        /// threw.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                try
                {
                    if (disposing)
                    {
                        connectionCheckTimer?.Dispose();
                        ctsStop?.Dispose();
                    }
                }
                finally
                {
                    disposed = true;
                }
            }
        }
    }
}

/*
 * Monitors an SSH connection with one-shot timers and schedules reconnect attempts with growing
 * delays when the connection is lost. The watchdog callback checks the session state and tests the
 * connection through the connector. On success the watchdog re-arms itself. On failure it drops
 * itself and arms a reconnect timer. The reconnect callback reopens the tunnel: success restarts
 * the watchdog, a connection failure retries later, and an authentication failure reports once
 * through the handler and retries only while the predicate allows it. Both timers are created,
 * replaced and disposed under one lock, and monitoring begins only when StartSshWatchdogTimer is
 * called.
 */
using System;
using System.Threading;
using Ixdalin.HostApplication.Api.Application;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Infrastructure.ArgumentGuard;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Core;
using log4net;
using Rebex.Net;

namespace Ixdalin.Vms.Frontend.OpClient.ServerManagement.PortMapping
{
    internal class SshConnectionWatchdog : IDisposable
    {
        /// <summary>
        /// Delay between watchdog checks; the timer is re-armed after each successful check instead
        /// of running periodically.
        /// </summary>
        private const int SshWatchdogTimerInterval = 15000;
        /// <summary>
        /// First reconnect delay, used whenever a check finds the connection lost.
        /// </summary>
        private const int SshReconnectTimerInterval1 = 10000;
        /// <summary>
        /// Retry delay after a reopen attempt reports a plain connection failure.
        /// </summary>
        private const int SshReconnectTimerInterval2 = 60000;
        /// <summary>
        /// Retry delay after a reopen attempt reports client authentication failure (five minutes).
        /// </summary>
        private const int SshReconnectTimerInterval3 = 300000;

        private static readonly ILog Logger = LogManager.GetLogger(typeof(SshConnectionWatchdog));

        private readonly Func<bool> isReconnectAllowed;
        private readonly Action<string> authenticationErrorHandler;
        private readonly string serverName;
        private readonly IReconnectableSshConnector reconnectableSshConnector;
        private Timer sshWatchdogTimer;
        private Timer sshReconnectTimer;
        /// <summary>
        /// Reset to 0 each time a loss is detected and incremented per attempt, so the log numbers
        /// attempts within one outage; it drives no decision.
        /// </summary>
        private int sshReconnectAttemptCounter;
        /// <summary>
        /// Not cleared by a later successful reconnect, so the authentication error handler runs at
        /// most once for this object's lifetime.
        /// </summary>
        private bool sshAuthenticationFailedAtReconnect;
        private object synchObject = new object();
        /// <summary>
        /// Set only by StopSshWatchdogTimer and cleared nowhere here, so after a stop any restarted
        /// watchdog ends at its first tick through IsShuttingDown.
        /// </summary>
        private volatile bool isStopping;

        public SshConnectionWatchdog(
            string serverName,
            IReconnectableSshConnector reconnectableSshConnector,
            Func<bool> isReconnectAllowed,
            Action<string> authenticationErrorHandler)
        {
            ArgumentGuard.VerifyNullOrEmpty(serverName, "serverName");
            ArgumentGuard.VerifyNullObject(reconnectableSshConnector, "reconnectableSshConnector");
            ArgumentGuard.VerifyNullObject(isReconnectAllowed, nameof(isReconnectAllowed));
            ArgumentGuard.VerifyNullObject(authenticationErrorHandler, nameof(authenticationErrorHandler));
            this.isReconnectAllowed = isReconnectAllowed;
            this.authenticationErrorHandler = authenticationErrorHandler;
            this.serverName = serverName;
            this.reconnectableSshConnector = reconnectableSshConnector;
        }

        /// <summary>
        /// True when the host application is stopping or this watchdog was stopped; checks and
        /// reconnect attempts return early while it holds.
        /// </summary>
        private bool IsShuttingDown => GuiHost.Application.IsApplicationStopping() || isStopping;

        public void StartSshWatchdogTimer()
        {
            // Checked outside the lock; the reconnect path avoids this exception by testing
            // IsDisposed under the lock before calling in.
            if (IsDisposed)
            {
                throw new ObjectDisposedException("SshConnectionWatchdog");
            }

            lock (synchObject)
            {
                // Replacing any existing timer keeps at most one watchdog timer alive, so repeated
                // starts do not stack checks.
                if (sshWatchdogTimer != null)
                {
                    sshWatchdogTimer.Change(-1, -1);
                    sshWatchdogTimer.Dispose();
                    sshWatchdogTimer = null;
                }

                Logger.InfoFormat("Server Proxy {0}:Starting watchdog timer with interval {1} ms.", serverName, SshWatchdogTimerInterval);
                // A period of -1 makes the timer fire once; OnSshWatchdog re-arms it, so a slow
                // connection test never overlaps the next check.
                sshWatchdogTimer = new Timer(OnSshWatchdog, null, TimeSpan.FromMilliseconds(SshWatchdogTimerInterval), TimeSpan.FromMilliseconds(-1));
            }
        }

        public void StopSshWatchdogTimer()
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException("SshConnectionWatchdog");
            }

            // Set before taking the lock so a callback already running sees the stop at its next
            // IsShuttingDown check.
            isStopping = true;
            Logger.InfoFormat("Server Proxy {0}:Stopping watchdog timer with interval {1} ms.", serverName, SshWatchdogTimerInterval);
            lock (synchObject)
            {
                if (sshWatchdogTimer != null)
                {
                    sshWatchdogTimer.Change(-1, -1);
                    sshWatchdogTimer.Dispose();
                    sshWatchdogTimer = null;
                }

                if (sshReconnectTimer != null)
                {
                    sshReconnectTimer.Change(-1, -1);
                    sshReconnectTimer.Dispose();
                    sshReconnectTimer = null;
                }
            }
        }

        private void OnSshWatchdog(object state)
        {
            if (CheckSshConnection())
            {
                lock (synchObject)
                {
                    // The null-conditional is needed because Stop or Dispose may have removed the
                    // timer while the check ran outside the lock.
                    sshWatchdogTimer?.Change(TimeSpan.FromMilliseconds(SshWatchdogTimerInterval), TimeSpan.FromMilliseconds(-1));
                }
            }
            else
            {
                // Make sure that the SSH watchdog timer is null,
                // because the reconnect timer may have already been set and the watchdog timer calls TestSshConnection() again.
                lock (synchObject)
                {
                    // Already removed by Stop, Dispose or another path, so there is nothing to
                    // release.
                    if (sshWatchdogTimer == null)
                        return;
                    sshWatchdogTimer.Change(-1, -1);
                    sshWatchdogTimer.Dispose();
                    sshWatchdogTimer = null;
                }
            }
        }

        /// <summary>
        /// Returns true only when the connection is usable; on false a reconnect timer has been
        /// armed, except during shutdown where nothing is scheduled.
        /// </summary>
        private bool CheckSshConnection()
        {
            if (IsShuttingDown)
            {
                return false; // stop watchdog during application shutdown
            }

            // A closed session is treated as lost without running the more costly live test.
            if (reconnectableSshConnector.GetSshConnectionState() == SshState.Closed)
            {
                Logger.WarnFormat("Server Proxy {0}: SSH session state is Closed. Connection to SSH server is lost.", serverName);
                Logger.InfoFormat("Server Proxy {0}: going to try to reconnect to SSH server in {1}ms.", serverName, SshReconnectTimerInterval1);
                sshReconnectAttemptCounter = 0;
                StartSshReconnectTimer(SshReconnectTimerInterval1);
                return false;
            }
            return TestSshConnection();
        }

        /// <summary>
        /// Asks the connector for a live check; a failed test starts the same reconnect sequence as
        /// a closed session.
        /// </summary>
        private bool TestSshConnection()
        {
            Logger.DebugFormat("Server Proxy {0}: going to test whether the SSH connection is still alive.", serverName);
            if (reconnectableSshConnector.TestSshConnection())
            {
                return true;
            }

            Logger.InfoFormat("Server Proxy {0}: going to try to reconnect to SSH server in {1}ms.", serverName, SshReconnectTimerInterval1);
            sshReconnectAttemptCounter = 0;
            StartSshReconnectTimer(SshReconnectTimerInterval1);
            return false;
        }

        private void StartSshReconnectTimer(int interval)
        {
            lock (synchObject)
            {
                // Tested under the lock so a reconnect timer can never be created after Dispose
                // has released the timers.
                if (IsDisposed)
                {
                    return;
                }

                if (sshReconnectTimer != null)
                {
                    sshReconnectTimer.Change(-1, -1);
                    sshReconnectTimer.Dispose();
                    sshReconnectTimer = null;
                }

                // A period of zero makes this a one-shot timer; each retry arms a fresh one with
                // its own delay.
                sshReconnectTimer = new Timer(OnSshReconnectTimerElapsed, null, TimeSpan.FromMilliseconds(interval), TimeSpan.Zero);
            }
        }

        private void OnSshReconnectTimerElapsed(object state)
        {
            // The callback releases its own timer first so TryToReconnectToSshServer can arm a new
            // one without this instance being replaced underneath it.
            lock (synchObject)
            {
                if (sshReconnectTimer != null)
                {
                    sshReconnectTimer.Change(-1, -1);
                    sshReconnectTimer.Dispose();
                    sshReconnectTimer = null;
                }
            }

            TryToReconnectToSshServer();
        }

        private void TryToReconnectToSshServer()
        {
            if (IsShuttingDown)
            {
                return; // stop reconnect attempt during application shutdown
            }

            // Example: after a loss the counter is 0, so the first attempt logs #1, a retry after
            // 60 s logs #2, and so on.
            sshReconnectAttemptCounter++;
            Logger.InfoFormat("Server Proxy {0}: attempt #{1} to reconnect to SSH server.", serverName, sshReconnectAttemptCounter);
            AuthenticationResult result = reconnectableSshConnector.ReopenSshTunnel();

            switch (result)
            {
                case AuthenticationResult.Succeeded:
                    Logger.InfoFormat("Server Proxy {0}: reconnected to SSH server; reopened outgoing SSH tunnels.", serverName);
                    // StartSshWatchdogTimer takes the same lock again; Monitor locks are
                    // reentrant, so this nesting does not deadlock, and the IsDisposed test here
                    // prevents its ObjectDisposedException.
                    lock (synchObject)
                    {
                        if (!IsDisposed)
                        {
                            StartSshWatchdogTimer();
                        }
                    }
                    break;
                case AuthenticationResult.ConnectionFailed:
                    Logger.InfoFormat("Server Proxy {0}: connection attempt to SSH server failed; going to retry in {1}ms.", serverName, SshReconnectTimerInterval2);
                    StartSshReconnectTimer(SshReconnectTimerInterval2);
                    break;
                case AuthenticationResult.ClientAuthenticationFailed:
                    Logger.WarnFormat("Server Proxy {0}: connection attempt to SSH server failed because client authentication failed.", serverName);
                    // Only the first authentication failure notifies the handler; later ones are
                    // just logged.
                    if (!sshAuthenticationFailedAtReconnect)
                    {
                        sshAuthenticationFailedAtReconnect = true;
                        var msg = string.Format(Resources.SshClientAuthenticationAtReconnectFailed, serverName);
                        authenticationErrorHandler.Invoke(msg);
                    }

                    // When the predicate returns false no timer is armed and the watchdog is not
                    // restarted, so monitoring ends here.
                    if (isReconnectAllowed.Invoke())
                    {
                        StartSshReconnectTimer(SshReconnectTimerInterval3);
                        Logger.WarnFormat("Server Proxy {0}: client authentication at SSH server failed; going to retry in {1}ms.", serverName, SshReconnectTimerInterval3);
                    }

                    break;
                // No timer is armed for an unknown result, so monitoring stops after this attempt.
                default:
                    Logger.ErrorFormat("Server Proxy {0}: Unexpected AuthenticationResult {1} returned by OpenSshTunnel.", serverName, result);
                    break;
            }
        }

        #region IDisposable

        /// <summary>
        ///     Determines whether the object instance is already disposed.
        /// </summary>
        public bool IsDisposed { get; private set; }

        /// <summary>
        ///     Disposes the <see cref="SshConnectionWatchdog" /> object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        ///     Disposes the <see cref="SshConnectionWatchdog" /> object.
        /// </summary>
        /// <param name="disposing"><c>true</c> if called from <see cref="Dispose()" />, <c>false</c> if called from finalizer.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (IsDisposed)
            {
                return;
            }

            if (disposing)
            {
                // IsDisposed is set under the lock so StartSshReconnectTimer and the success
                // branch, which test it under the same lock, cannot arm a timer after the release
                // below.
                lock (synchObject)
                {
                    IsDisposed = true;

                    if (sshWatchdogTimer != null)
                    {
                        sshWatchdogTimer.Change(-1, -1);
                        sshWatchdogTimer.Dispose();
                        sshWatchdogTimer = null;
                    }

                    if (sshReconnectTimer != null)
                    {
                        sshReconnectTimer.Change(-1, -1);
                        sshReconnectTimer.Dispose();
                        sshReconnectTimer = null;
                    }
                }
            }

            IsDisposed = true;
        }

        #endregion
    }
}

/*
 * Keeps one SSH session to a server and forwards local ports through it. OpenSshTunnel parses the
 * server name as an absolute URI, reuses or replaces the client, connects, authenticates with
 * converted credentials and then calls OpenPorts. Each failing step returns an
 * AuthenticationResult instead of throwing, unless the exception is critical. The sshPortMappings
 * list remembers requested and opened mappings, so ReopenSshTunnel can replay them after a drop
 * and CloseSshTunnel can close them. The watchdog built in the constructor is handed this
 * instance, while GetSshConnectionState and TestSshConnection reset the client when they find the
 * session lost.
 */
namespace Ixdalin.Vms.Frontend.OpClient.ServerManagement
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Ixdalin.Infrastructure.ArgumentGuard;
    using Ixdalin.Utilities;
    using Ixdalin.Vms.Core;
    using AuthenticationResult = Ixdalin.Vms.Core.AuthenticationResult;
    using Ixdalin.Vms.Frontend.OpClient.ServerManagement.PortMapping;
    using Ixdalin.Vms.Shared.WebServices.Contracts;
    using Ixdalin.Vms.Shared.WebServices.Contracts.AuthenticationService;
    using Ixdalin.Vms.Shared.WebServices.Contracts.Shared;

    using Rebex.Net;

    using log4net;

    public class SshConnector : IDisposable, IReconnectableSshConnector
    {
        private const int DefaultSshPort = 5322;

        private static readonly ILog Logger = LogManager.GetLogger(typeof(SshConnector));
        /// <summary>
        /// Mappings to restore on reconnect. Duplicates are kept out by Except and Contains, so
        /// they rely on SshPortMapping's equality.
        /// </summary>
        private readonly List<SshPortMapping> sshPortMappings = new List<SshPortMapping>();
        private readonly string serverName;

        private readonly ICredentialProvider credentialProvider;

        /// <summary>
        /// Stays null until the first OpenSshTunnel call. It is replaced when the host or port
        /// changes and set back to null on dispose.
        /// </summary>
        private SshClient sshClient;

        private readonly SshConnectionWatchdog watchdog;

        public SshConnector(string serverName, ICredentialProvider credentialProvider, Func<bool> isReconnectAllowed, Action<string> authenticationErrorHandler)
        {
            ArgumentGuard.VerifyNullOrEmpty(serverName, "serverName");
            ArgumentGuard.VerifyNullObject(credentialProvider, "credentialProvider");

            this.serverName = serverName;
            this.credentialProvider = credentialProvider;

            // The watchdog gets this instance as its IReconnectableSshConnector, together with the
            // caller's reconnect predicate and error callback.
            this.watchdog = new SshConnectionWatchdog(serverName, this, isReconnectAllowed, authenticationErrorHandler);
        }

        /// <summary>
        /// Convenience overload: reconnecting is always allowed and authentication errors are
        /// ignored.
        /// </summary>
        public SshConnector(string serverName, ICredentialProvider credentialProvider)
            : this(serverName, credentialProvider, () => true, s => { })
        {
        }

        public bool IsDisposed { get; private set; }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// A second call returns early because IsDisposed is set at the end. Both the watchdog and
        /// the client are disposed only on the managed path.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (this.IsDisposed)
            {
                return;
            }

            if (disposing)
            {
                if (this.watchdog != null)
                {
                    this.watchdog.Dispose();
                }

                if (this.sshClient != null)
                {
                    this.sshClient.Dispose();
                    this.sshClient = null;
                }
            }

            this.IsDisposed = true;
        }

        public IEnumerable<SshPortMapping> SshPortMappings
        {
            get
            {
                // Returns a snapshot, so callers cannot change the internal list, and later opens
                // or closes cannot break their enumeration.
                return this.sshPortMappings.ToList();
            }
        }

        public bool IsSshClientConnected
        {
            get
            {
                // Comparing with true makes a null client count as not connected instead of
                // throwing.
                return this.sshClient?.IsConnected == true && this.sshClient.IsAuthenticated;
            }
        }

        /// <summary>
        /// Steps run in order: parse the URI, then get a client, connect, authenticate and forward
        /// ports. Each step runs only if the client is not already in the state that step produces.
        /// The first failure decides the result: InvalidUrl, SshProtocolError or Unauthorized.
        /// </summary>
        public AuthenticationResult OpenSshTunnel(IEnumerable<SshPortMapping> portMappings)
        {
            ArgumentGuard.VerifyNullObject(portMappings, "portMappings");

            if (this.IsDisposed)
            {
                throw new ObjectDisposedException("SshConnector");
            }

            Logger.InfoFormat("Trying to open SSH connection to {0}", this.serverName);

            Uri serverUri;
            // A bare host name such as "server01" is not an absolute URI, so it fails here and
            // returns InvalidUrl without creating a client.
            if (!Uri.TryCreate(this.serverName, UriKind.Absolute, out serverUri))
            {
                Logger.WarnFormat("URI \"{0}\" could not be parsed successfully by Uri.TryCreate.", this.serverName);
                return AuthenticationResult.InvalidUrl;
            }

            var host = serverUri.DnsSafeHost;
            var port = serverUri.Port > 0 ? serverUri.Port : DefaultSshPort;

            if (this.sshClient != null)
            {
                // If the target changed, the old session is torn down and the watchdog stopped
                // before the new client is made. It is not restarted here. The same host and port
                // keep the existing client, including its connection and authentication.
                if ((this.sshClient.Host != host) || (this.sshClient.Port != port))
                {
                    Logger.InfoFormat("Disconnecting SshClient( host: {0}; port: {1})", this.sshClient.Host, this.sshClient.Port);
                    this.sshClient.Disconnect();
                    this.sshClient.Dispose();
                    this.StopConnectionWatchdog();
                    Logger.InfoFormat("Creating new SshClient(host: {0}, port: {1})", host, port);
                    this.sshClient = new SshClient(host, port);
                }
            }
            else
            {
                Logger.InfoFormat("Creating new SshClient(host: {0}, port: {1})", host, port);
                this.sshClient = new SshClient(host, port);
            }

            if (!this.sshClient.IsConnected)
            {
                Logger.InfoFormat("Connecting SshClient(host: {0}, port: {1}).", host, port);
                try
                {
                    // Mappings are recorded before Connect, so they survive a failed connect and
                    // can be replayed later. Except drops entries that are already known and also
                    // repeats within portMappings.
                    this.sshPortMappings.AddRange(portMappings.Except(this.sshPortMappings));
                    this.sshClient.Connect();
                }
                catch (SshException exSsh)
                {
                    Logger.WarnFormat(
                        "Connecting SshClient(host: {0}, port: {1}) failed with SshException with Status = {2} - {3}",
                        host,
                        port,
                        exSsh.Status,
                        exSsh.Message);
                    return AuthenticationResult.SshProtocolError;
                }
                catch (Exception ex)
                {
                    Logger.WarnFormat("Connecting SshClient(host: {0}, port: {1}) failed with {2} - {3}", host, port, ex.GetType().Name, ex.Message);
                    // Critical exceptions propagate. Every other connect error is reported like an
                    // SSH protocol error.
                    if (ExceptionHandler.IsCritical(ex))
                    {
                        throw;
                    }

                    return AuthenticationResult.SshProtocolError;
                }
            }

            // An already authenticated client skips this block and goes straight to port
            // forwarding.
            if (this.sshClient.IsConnected && !this.sshClient.IsAuthenticated)
            {
                var authenticationApplicationType = Ixdalin.Vms.Shared.Communication.WcfClient.AuthenticationTypeConverter.Convert(this.credentialProvider.ApplicationType);

                Credentials credentials;
                // A credential type that cannot be converted yields SshProtocolError, not
                // Unauthorized.
                if (!Ixdalin.Vms.Shared.Communication.WcfClient.AuthenticationTypeConverter.TryConvertToWcf(this.credentialProvider.Credentials, out credentials))
                {
                    Logger.WarnFormat(
                        "Authenticating SshClient(host: {0}, port: {1}) with username \"{2}\" failed. Credentials not supported.",
                        host,
                        port,
                        this.credentialProvider.Credentials.UserName);
                    return AuthenticationResult.SshProtocolError;
                }

                string username;
                string password;
                ClientCredentialsHelper.GetEncodedUserCredentials(authenticationApplicationType, credentials, out username, out password);
                // The log shows this display form instead of the encoded user name.
                var displayStringForUserName = ClientCredentialsHelper.GetDisplayStringForUserNameWithEncodedCredentials(username);

                Logger.InfoFormat("Authenticating SshClient(host: {0}, port: {1}) with username \"{2}\".", host, port, displayStringForUserName);
                try
                {
                    this.sshClient.Authenticate(username, password);
                }
                catch (SshException exSsh)
                {
                    Logger.WarnFormat(
                        "Authenticating SshClient(host: {0}, port: {1}) with username \"{2}\" failed with SshException with Status = {3} - {4}",
                        host,
                        port,
                        displayStringForUserName,
                        exSsh.Status,
                        exSsh.Message);
                    // Only an SshException during authentication maps to Unauthorized. Other
                    // non-critical exceptions fall through to SshProtocolError below.
                    return AuthenticationResult.Unauthorized;
                }
                catch (Exception ex)
                {
                    Logger.WarnFormat(
                        "Authenticating SshClient(host: {0}, port: {1}) with username \"{2}\" failed with {3} - {4}",
                        host,
                        port,
                        displayStringForUserName,
                        ex.GetType().Name,
                        ex.Message);
                    if (ExceptionHandler.IsCritical(ex))
                    {
                        throw;
                    }

                    return AuthenticationResult.SshProtocolError;
                }
            }

            // These checks catch a Connect or Authenticate that returned without error but left
            // the client in the wrong state.
            if (!this.sshClient.IsConnected)
            {
                Logger.WarnFormat("SshClient(host: {0}, port: {1}) is not connected. Cannot forward server ports.", host, port);
                return AuthenticationResult.SshProtocolError;
            }

            if (!this.sshClient.IsAuthenticated)
            {
                Logger.WarnFormat("SshClient(host: {0}, port: {1}) is not authenticated. Cannot forward server ports.", host, port);
                return AuthenticationResult.Unauthorized;
            }

            Logger.InfoFormat("SshClient(host: {0}, port: {1}) has been connected. Forwarding server ports.", host, port);
            // OpenPorts only logs mapping failures, so Success is returned even when some tunnels
            // could not be opened.
            this.OpenPorts(portMappings);
            return AuthenticationResult.Success;
        }

        /// <summary>
        /// When the session is down, this only records the mappings for a later ReopenSshTunnel.
        /// Otherwise it opens each tunnel and records only the ones that succeed. Non-critical
        /// failures are collected so that one bad mapping does not stop the rest, and they are
        /// logged after the loop.
        /// </summary>
        public void OpenPorts(IEnumerable<SshPortMapping> portMappings)
        {
            ArgumentGuard.VerifyNullObject(portMappings, "portMappings");

            if (this.IsDisposed)
            {
                throw new ObjectDisposedException("SshConnector");
            }

            if (this.IsDisconnected())
            {
                this.sshPortMappings.AddRange(portMappings.Except(this.sshPortMappings));
                return;
            }

            var errorList = new List<string>();

            foreach (var portMapping in portMappings)
            {
                try
                {
                    Logger.Info(
                        string.Format("SshClient(host: {0}; port: {1}) - ", this.sshClient.Host, this.sshClient.Port)
                        + string.Format("mapping port: {0,5} to {1}:{2}.", portMapping.LocalPort, portMapping.TargetHostName, portMapping.TargetPort));

                    this.sshClient.OpenOutgoingTunnel(portMapping.LocalPort, portMapping.TargetHostName, portMapping.TargetPort);

                    // The Contains check keeps the list free of duplicates when mappings that were
                    // already recorded are opened again, as in ReopenSshTunnel.
                    if (!this.sshPortMappings.Contains(portMapping))
                    {
                        this.sshPortMappings.Add(portMapping);
                    }
                }
                catch (Exception ex)
                {
                    var portToString = string.Format("port: {0,5} to {1}:{2}.", portMapping.LocalPort, portMapping.TargetHostName, portMapping.TargetPort);
                    errorList.Add(portToString);

                    if (ExceptionHandler.IsCritical(ex))
                    {
                        throw;
                    }
                }
            }

            errorList.ForEach(m => Logger.Error("SshClient(Mapping failed because local port is already in use) - " + m));
        }

        /// <summary>
        /// When the session is down, it returns without touching the list, so the mappings stay
        /// available for reopening. Only mappings whose tunnel closed without error are removed.
        /// </summary>
        public void ClosePorts(IEnumerable<SshPortMapping> portMappings)
        {
            ArgumentGuard.VerifyNullObject(portMappings, "portMappings");

            if (this.IsDisposed)
            {
                throw new ObjectDisposedException("SshConnector");
            }

            if (this.IsDisconnected())
            {
                return;
            }

            var errorList = new List<string>();

            foreach (var portMapping in portMappings)
            {
                try
                {
                    Logger.Info(
                        string.Format("SshClient(host: {0}; port: {1}) - ", this.sshClient.Host, this.sshClient.Port)
                        + string.Format("mapping port: {0,5} to {1}:{2}.", portMapping.LocalPort, portMapping.TargetHostName, portMapping.TargetPort));

                    this.sshClient.CloseOutgoingTunnel(portMapping.LocalPort, portMapping.TargetHostName, portMapping.TargetPort);
                    this.sshPortMappings.Remove(portMapping);
                }
                catch (Exception ex)
                {
                    var portToString = string.Format(
                        "Server Proxy {0} port: {1,5} to {2}:{3}.",
                        this.serverName,
                        portMapping.LocalPort,
                        portMapping.TargetHostName,
                        portMapping.TargetPort);

                    errorList.Add(portToString);
                    if (ExceptionHandler.IsCritical(ex))
                    {
                        throw;
                    }
                }
            }

            errorList.ForEach(m => Logger.Error("SshClient(Removing mapping failed) - " + m));
        }

        public void CloseSshTunnel()
        {
            if (this.IsDisposed)
            {
                throw new ObjectDisposedException("SshConnector");
            }

            // The list is copied because ClosePorts removes entries from sshPortMappings while
            // looping, and changing a List during enumeration throws. Mappings that closed are
            // forgotten, so a later ReopenSshTunnel restores only those that failed to close.
            this.ClosePorts(this.sshPortMappings.ToList());
            this.sshClient?.Disconnect();
        }

        public void StartConnectionWatchdog()
        {
            // The null-conditional call skips the call when no watchdog is set.
            // StopConnectionWatchdog below uses the same guard.
            this.watchdog?.StartSshWatchdogTimer();
        }

        public void StopConnectionWatchdog()
        {
            this.watchdog?.StopSshWatchdogTimer();
        }

        /// <summary>
        /// A disposed connector reports Disconnected without touching the client.
        /// </summary>
        public SshState GetSshConnectionState()
        {
            if (this.IsDisposed)
            {
                return SshState.Disconnected;
            }

            var sshState = this.sshClient.GetSshSessionState();
            if (sshState == SshState.NotConnected)
            {
                Logger.InfoFormat("Server Proxy {0}: Resetting the SSH client before first attempt to reconnect to SSH server.", this.serverName);
                // The client is reset so the next reconnect starts fresh. The caller still
                // receives the NotConnected state read before the reset.
                this.sshClient.Reset();
            }

            return sshState;
        }

        /// <summary>
        /// Sends a keep-alive on the current session. Any non-critical failure resets the client
        /// and returns false, and critical exceptions are rethrown.
        /// </summary>
        public bool TestSshConnection()
        {
            Logger.DebugFormat("Server Proxy {0}: going to test whether the SSH connection is still alive.", this.serverName);
            try
            {
                this.sshClient.KeepSshSessionAlive();
                return true;
            }
            catch (SshException exSsh)
            {
                Logger.WarnFormat(
                    "Server Proxy {0}: test of SSH connection failed with SshException with Status = {1} - {2}",
                    this.serverName,
                    exSsh.Status,
                    exSsh.Message);
            }
            catch (Exception ex)
            {
                Logger.InfoFormat("Server Proxy {0}: test of SSH connection failed with {1} - {2}", this.serverName, ex.GetType().Name, ex.Message);
                if (ExceptionHandler.IsCritical(ex))
                {
                    throw;
                }
            }

            Logger.InfoFormat("Server Proxy {0}: Resetting the SSH client before first attempt to reconnect to SSH server.", this.serverName);
            this.sshClient.Reset();
            return false;
        }

        /// <summary>
        /// Returns true if the client is missing, not connected or not authenticated, logging which
        /// check failed. OpenPorts and ClosePorts use it to decide whether to touch tunnels at all.
        /// </summary>
        private bool IsDisconnected()
        {
            if (this.sshClient == null)
            {
                Logger.ErrorFormat("Unmanaged Site {0}: SshClient is null.", this.serverName);
                return true;
            }

            if (!this.sshClient.IsConnected)
            {
                Logger.ErrorFormat("Unmanaged Site {0}: SSH client is not connected.", this.serverName);
                return true;
            }

            if (!this.sshClient.IsAuthenticated)
            {
                Logger.ErrorFormat("Unmanaged Site {0}: SSH client is not authenticated.", this.serverName);
                return true;
            }

            return false;
        }

        public AuthenticationResult ReopenSshTunnel()
        {
            // The copy decouples the input from sshPortMappings, which OpenSshTunnel and OpenPorts
            // add to while enumerating their argument.
            var copyOfPortMappings = this.sshPortMappings.ToList();
            return this.OpenSshTunnel(copyOfPortMappings);
        }
    }
}

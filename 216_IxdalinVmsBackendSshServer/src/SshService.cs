/*
 * Wraps one Rebex FileServer as an SSH2 endpoint that accepts password logins and tunnel requests.
 * The constructor binds the port and loads or creates the host key, so a bound but idle server
 * exists from construction on. Start and Stop attach or detach the event handlers and start or
 * stop the server, and they can be repeated. Dispose stops the server if needed, unbinds it and
 * marks the instance so that later Start or Stop calls throw ObjectDisposedException. Password
 * checks go to the UserAuthenticator delegate set by the owner.
 */
using System;
using System.IO;

using Ixdalin.Utilities;

using log4net;

using Rebex;
using Rebex.Net;
using Rebex.Net.Servers;

namespace Ixdalin.Vms.Backend.SshServer
{
    internal class SshService : IDisposable
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(SshService));
        private static readonly string EnvNewLine = Environment.NewLine;
        private const string InstanceHasBeenDisposedMessage = "This SshService instance has already been disposed.";
        /// <summary>
        /// Marker a client can put into a user name or password to stand for a line break; it
        /// becomes Environment.NewLine for the authenticator and "|" in logs and in the session
        /// user name.
        /// </summary>
        private const string EscapedNewLine = "<CR><LF>";
        private const string NewLineReplacement = "|";

        private readonly string objectName;
        /// <summary>
        /// Created with the instance and owned by it; only Dispose unbinds and disposes it.
        /// </summary>
        private readonly FileServer server = new FileServer();
        private readonly int instanceNumber;
        private readonly int portNumber;

        /// <summary>
        /// isDisposed makes every later Start or Stop throw; isStarted makes repeated Start or Stop
        /// calls no-ops.
        /// </summary>
        private bool isDisposed;
        private bool isStarted;

        /// <summary>
        /// Creates a new instance of this class.
        /// </summary>
        /// <param name="instanceNumber">The instance number.</param>
        /// <param name="portNumber">The port number.</param>
        /// <param name="appDataFolderPath">Absolute path to the application data folder of this server.</param>
        public SshService(int instanceNumber, int portNumber, string appDataFolderPath)
        {
            this.instanceNumber = instanceNumber;
            this.portNumber = portNumber;
            // Prefix for all log lines of this instance; for example, instance 2 gives
            // "SshServer(2)".
            objectName = $"SshServer({instanceNumber})";

            // Configure server & enable logging 
            server.LogWriter = new Log4NetLogWriter()
            {
                Level = LogLevel.Info
            };

            // Bind server on server port
            server.Bind(portNumber, FileServerProtocol.Ssh2);

            // read the RSA-2048 key from file or generate a new one
            string privateKeyFile = appDataFolderPath != null ? Path.Combine(appDataFolderPath, "ixradex-key-rsa.ppk") : "ixradex-key-rsa.ppk";
            // The key file lives in appDataFolderPath, or in the current working directory when
            // that is null, so the same host key is reused across restarts.
            SshPrivateKey sshPrivateKey;

            // Reading uses the same passphrase the generate branch saves with, so a file created
            // here can be read back on the next start.
            if (File.Exists(privateKeyFile))
            {
                Logger.InfoFormat("{0}: Reading private key from file \"{1}\".", objectName, privateKeyFile);
                // arbitrary password: protects this private key file if you specify strong password and secure file system permissions
                sshPrivateKey = new SshPrivateKey(privateKeyFile, "PRIVATE_KEY_PASSWORD_PLACEHOLDER");
            }
            else
            {
                // generate new key
                sshPrivateKey = SshPrivateKey.Generate(SshHostKeyAlgorithm.RSA, 2048);

                // Save private key to file for future server starts
                sshPrivateKey.Save(privateKeyFile, "PRIVATE_KEY_PASSWORD_PLACEHOLDER", SshPrivateKeyFormat.Putty);

                Logger.InfoFormat("{0}: Created new 2048-bit RSA key and saved it to file \"{1}\" (in PuTTY format).", objectName, privateKeyFile);

                // Save public key to file for information (for verification)
                string publicKeyFile = appDataFolderPath != null ? Path.Combine(appDataFolderPath, "ixradex-key-rsa.pub") : "ixradex-key-rsa.pub";
                // The public key is written only when a new key is generated, for clients that
                // want to verify the host key; this class never reads it.
                sshPrivateKey.SavePublicKey(publicKeyFile, SshPublicKeyFormat.Ssh2Base64);

                Logger.InfoFormat("{0}: Saved the public key for the 2048-bit RSA key to file \"{1}\" (in SSH2 Base64 format).", objectName, publicKeyFile);
            }

            server.Keys.Add(sshPrivateKey);

            // allow password authentication only
            server.Settings.AllowedAuthenticationMethods = AuthenticationMethods.Password;

            // show a welcome message in clients' console
            server.Settings.ShellWelcomeMessage = "Welcome to the IxraDex!";

            // Ensure only fast encryption algorithms are used.
            // Rebex SSH library does not support any AES-NI hardware optimized algorithm, so that by default also slow encryption algorithms are negotiated.
            server.Settings.SshParameters.EncryptionAlgorithms = SshEncryptionAlgorithm.AES | SshEncryptionAlgorithm.Twofish;
            // Negotiation is limited to AES or Twofish in CTR mode, so a client that offers no
            // such combination cannot establish a session.
            server.Settings.SshParameters.EncryptionModes = SshEncryptionMode.CTR;
        }

        /// <summary>
        /// Gets the instance number.
        /// </summary>
        /// <value>
        /// The instance number.
        /// </value>
        public int InstanceNumber
        {
            get
            {
                return instanceNumber;
            }
        }

        /// <summary>
        /// Gets the port number.
        /// </summary>
        /// <value>
        /// The port number.
        /// </value>
        public int PortNumber
        {
            get
            {
                return portNumber;
            }
        }

        /// <summary>
        /// Gets or sets the reference to a user authentication method.
        /// </summary>
        /// <value>
        /// The user authenticator.
        /// </value>
        public SshUserAuthenticator UserAuthenticator { get; set; }

        /// <summary>
        /// Starts the service instance. This method has no effect if the service is already started.
        /// </summary>
        public void Start()
        {
            // Checked first, so a disposed instance throws instead of touching the disposed
            // server.
            if (isDisposed)
            {
                Logger.Error(InstanceHasBeenDisposedMessage);
                throw new ObjectDisposedException(objectName, InstanceHasBeenDisposedMessage);
            }

            // A second Start only logs, which also keeps the event handlers from being attached
            // twice.
            if (isStarted)
            {
                Logger.InfoFormat("{0}: This SshService instance has already been started.", objectName);
                return;
            }

            // Subscribe to events, if needed.
            server.Connecting += ConnectingEventHandler;
            server.Disconnected += DisconnectedEventHandler;
            server.Authentication += AuthenticationEventHandler;
            server.TunnelRequested += TunnelRequestedEventHandler;

            // Start the server.
            server.Start();
            // Marked only after server.Start returns, so Stop and Dispose act on the server only
            // once it has actually started.
            isStarted = true;
        }

        /// <summary>
        /// Stops the service instance. This method has no effect if the service is not started.
        /// </summary>
        public void Stop()
        {
            if (isDisposed)
            {
                Logger.Error(InstanceHasBeenDisposedMessage);
                throw new ObjectDisposedException(objectName, InstanceHasBeenDisposedMessage);
            }

            // Stopping an instance that was never started, or was already stopped, only logs.
            if (!isStarted)
            {
                Logger.InfoFormat("{0}: This SshService instance was not started", objectName);
                return;
            }

            // Unsubscribe from events, if needed.
            server.Connecting -= ConnectingEventHandler;
            // Handlers are removed here and added back in Start, so the wrapper's Pause/Continue
            // cycles leave exactly one subscription of each.
            server.Disconnected -= DisconnectedEventHandler;
            server.Authentication -= AuthenticationEventHandler;
            server.TunnelRequested -= TunnelRequestedEventHandler;

            // Stop the service
            server.Stop();
            isStarted = false;
        }

        /// <summary>
        /// Every connection is accepted at this stage; the only check on clients happens in the
        /// Authentication event.
        /// </summary>
        private void ConnectingEventHandler(object sender, ConnectingEventArgs e)
        {
            Logger.InfoFormat("{0}: Client {1} is connecting.", objectName, e.ClientAddress);

            //Let's accept the clients blindly.
            e.Accept = true;
        }

        private void DisconnectedEventHandler(object sender, DisconnectedEventArgs e)
        {
            Logger.InfoFormat("{0}: Client {1} has disconnected.", objectName, e.ClientAddress);
        }

        /// <summary>
        /// Empty names or passwords are rejected up front, and UserAuthenticator is asked next; a
        /// missing authenticator, a false result or a non-critical exception all lead to rejection.
        /// </summary>
        private void AuthenticationEventHandler(object sender, AuthenticationEventArgs e)
        {
            if (string.IsNullOrEmpty(e.UserName))
            {
                Logger.InfoFormat("{0}: Authentication attempt from client {1} is rejected; user name is null or empty.", objectName, e.ClientAddress);
                e.Reject();
                return;
            }

            if (string.IsNullOrEmpty(e.Password))
            {
                Logger.InfoFormat("{0}: Authentication attempt from client {1}, user '{2}' is rejected; password is {3}.", objectName, e.ClientAddress,
                    e.UserName, e.Password == null ? "null" : "empty");
                e.Reject();
                return;
            }

            bool isAuthenticationSuccessful = false;
            // Read into a local once, so Dispose clearing the property between the null check and
            // the call cannot cause a null dereference.
            SshUserAuthenticator sshUserAuthenticator = UserAuthenticator;
            if (sshUserAuthenticator != null)
            {
                try
                {
                    // For example, user "a<CR><LF>b" reaches the authenticator as "a", a line
                    // break and "b", while the logged and session name becomes "a|b".
                    var userName = e.UserName.Replace(EscapedNewLine, EnvNewLine);
                    var password = e.Password.Replace(EscapedNewLine, EnvNewLine);
                    isAuthenticationSuccessful = sshUserAuthenticator(userName, password, e.ClientAddress);
                }
                catch (Exception ex)
                {
                    // Non-critical errors from the authenticator leave the result false, so the
                    // login is rejected; critical ones propagate.
                    if (ExceptionHandler.IsCritical(ex))
                    {
                        throw;
                    }
                }
            }

            var authenticatedUserName = e.UserName.Replace(EscapedNewLine, NewLineReplacement);

            if (isAuthenticationSuccessful)
            {
                Logger.InfoFormat("{0}: Authentication attempt from client {1} as user \"{2}\" is accepted.", objectName, e.ClientAddress, authenticatedUserName);

                // Fake an authenticated user. This is enough for reverse tunneling.
                FileServerUser user = new FileServerUser(authenticatedUserName, e.Password, ShellType.Basic);
                // The session user carries the "|"-escaped name and the submitted password with a
                // basic shell; no stored account is looked up.
                e.Accept(user);
            }
            else
            {
                Logger.InfoFormat("{0}: Authentication attempt from client {1} as user \"{2}\" is rejected.", objectName, e.ClientAddress, authenticatedUserName);
                e.Reject();
            }
        }

        private void TunnelRequestedEventHandler(object sender, TunnelRequestedEventArgs e)
        {
            // Every tunnel request from an authenticated user is accepted; the requested host and
            // port are only logged at debug level.
            Logger.DebugFormat("{0}: Tunnel request from user \"{1}\" for {2}:{3} is accepted.", objectName, e.User.Name, e.RemoteHostName, e.RemotePort);
            e.Accept = true;
        }

        /// <summary>
        /// Releases the resources used by this SshService instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Releases the unmanaged resources used by this SshService instance and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing"><see langword="true">true</see> to release both managed and unmanaged resources;
        ///                         <see langword="false">false</see> to release only unmanaged resources.</param>
        /// <remarks>This object needs to be disposed via explicit call to this method or by wrapping it into a
        ///          <see langword="using">using</see> statement.</remarks>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    Logger.InfoFormat("{0}: Disposing this SshService instance.", objectName);

                    // Stop runs first so the handlers are detached and the server stopped before
                    // unbinding; it works here because isDisposed is still false.
                    if (isStarted)
                    {
                        Stop();
                    }

                    UserAuthenticator = null;

                    // Release unmanaged resources.
                    server.Unbind();
                    server.Dispose();
                }
                finally
                {
                    // Set even if stopping or unbinding throws, so the instance is never reused
                    // after a Dispose attempt.
                    isDisposed = true;
                }
            }
        }
    }
}

/*
 * Owns at most one SshService at a time and maps the Windows service commands onto it. Start
 * creates and starts a new instance on the configured port, and Stop detaches, stops and disposes
 * it. Pause and Continue stop and restart the same instance without rebuilding it. Logins arriving
 * at the SSH server are checked by AuthenticateUser. It turns the user name and password into one
 * of several credential types, decoding extra information packed into the user name when present,
 * and validates them against a remote authentication service over WCF.
 */
using System;
using System.Net;
using System.ServiceModel;

using Ixdalin.Utilities;
using Ixdalin.Vms.Shared.Communication.WcfClient;
using Ixdalin.Vms.Shared.WebServices.Contracts;
using Ixdalin.Vms.Shared.WebServices.Contracts.AuthenticationService;
using Ixdalin.Vms.Shared.WebServices.Contracts.Shared;

using log4net;

using AuthenticationService = Ixdalin.Vms.Shared.WebServices.Contracts.AuthenticationService;

namespace Ixdalin.Vms.Backend.SshServer
{
    internal class SshServiceWrapper : IDisposable
    {
        private const string SshServicePortKey = "GartevoSshServicePort";
        private const string AuthenticationServiceEndPointName = "AuthenticationServiceClientEndPoint";
        private static readonly ILog Logger = LogManager.GetLogger(typeof(SshServiceWrapper));
        /// <summary>
        /// CommonApplicationData plus Ixdalin\VMS; SshService keeps its host key files there.
        /// </summary>
        private readonly string absoluteGartevoAppDataRootFolderPath;
        private SshService sshService;
        /// <summary>
        /// Incremented on every Start, so instances are numbered 1, 2, ... over the wrapper's life;
        /// for example, Start, Stop, Start creates SshService(2).
        /// </summary>
        private int serviceInstanceCounter;
        private bool isDisposed;

        /// <summary>
        /// Constructor.
        /// </summary>
        public SshServiceWrapper()
        {
            string commonApplicationDataRootFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            const string appDataSubFolderPath = @"Ixdalin\VMS";
            absoluteGartevoAppDataRootFolderPath = System.IO.Path.Combine(commonApplicationDataRootFolderPath, appDataSubFolderPath);
        }

        private static string ObjectName
        {
            get { return "SshServiceWrapper"; }
        }

        public static string Description
        {
            get { return Properties.Resources.SshServiceDescription; }
        }

        /// <summary>
        /// Starts the service.
        /// </summary>
        public void Start()
        {
            if (isDisposed)
            {
                throw new ObjectDisposedException(ObjectName);
            }

            // The port comes from setting GartevoSshServicePort, with 5322 passed as the default.
            int portNumber = ConfigReader.GetInt(SshServicePortKey, 5322);
            int instanceNumber = ++serviceInstanceCounter;
            Logger.InfoFormat("Creating SshService({0}) for port number {1}.", instanceNumber, portNumber);
            sshService = new SshService(instanceNumber, portNumber, absoluteGartevoAppDataRootFolderPath);
            // The authenticator is set before Start, so even the first login reaches
            // AuthenticateUser.
            sshService.UserAuthenticator = new SshUserAuthenticator(AuthenticateUser);
            sshService.Start();

            Logger.InfoFormat("SshService({0}) for port {1} has been started successfully.", instanceNumber, portNumber);
        }

        /// <summary>
        /// Stops the service.
        /// </summary>
        public void Stop()
        {
            if (isDisposed)
            {
                throw new ObjectDisposedException(ObjectName);
            }

            SshService tunnelService = sshService;
            // The field is cleared before stopping, so a second Stop or a later Dispose finds
            // nothing and never acts on the same instance twice, even if Stop below throws.
            sshService = null;
            if (tunnelService != null)
            {
                Logger.InfoFormat("Stopping SshService({0}).", tunnelService.InstanceNumber);
                tunnelService.Stop();
                Logger.InfoFormat("SshService({0}) has been stopped successfully.", tunnelService.InstanceNumber);
                // Disposing unbinds the port; the next Start builds a fresh instance with a new
                // number.
                tunnelService.Dispose();
            }
        }

        /// <summary>
        /// Pause the service.
        /// </summary>
        public void Pause()
        {
            if (isDisposed)
            {
                throw new ObjectDisposedException(ObjectName);
            }

            // Only the server is stopped, and the instance stays bound so Continue can start it
            // again; after Stop the field is null and Pause does nothing.
            if (sshService != null)
            {
                Logger.InfoFormat("Pausing SshService({0}).", sshService.InstanceNumber);
                sshService.Stop();
                Logger.InfoFormat("SshService({0}) has been paused successfully.", sshService.InstanceNumber);
            }
        }

        /// <summary>
        /// Continue the service.
        /// </summary>
        public void Continue()
        {
            if (isDisposed)
            {
                throw new ObjectDisposedException(ObjectName);
            }

            if (sshService != null)
            {
                Logger.InfoFormat("Continue SshService({0}).", sshService.InstanceNumber);
                // SshService.Start only logs if the instance is already running, so a Continue
                // without a preceding Pause changes nothing.
                sshService.Start();
                Logger.InfoFormat("SshService({0}) has been resumed successfully.", sshService.InstanceNumber);
            }
        }

        /// <summary>
        /// Returns true only for the success results listed below; every parse failure, empty
        /// password, unknown mode, other result or non-critical exception yields false.
        /// </summary>
        private bool AuthenticateUser(string userName, string password, IPAddress clientIpAddress)
        {
            bool result = false;

            if (string.IsNullOrEmpty(userName))
            {
                // We won't end up here. SshService wrapper will not accept null or empty user names.
                Logger.Error("AuthenticateUser was called with an empty user name!");
                return false;
            }

            bool passwordIsNullOrEmpty = string.IsNullOrEmpty(password);

            // These defaults apply to plain user names: regular mode, the mobility application
            // type, and single-user credentials built from the name and password as given.
            var authMode = AuthenticationService.AuthenticationMode.Regular;
            var authApplicationType = AuthenticationService.AuthApplicationType.MobilityApplication;

            Credentials userCredentials = AuthenticationTypeConverter.GetSingleUserCredentials(userName, password);

            string logonUserName = userName;

            // Does the userName contain encoded authentication information?
            // => Try to extract this information and create appropriate objects: FourEyesUserCredentials or RemoteUserGroupCredentials.
            if (ClientCredentialsHelper.IsUserNameWithEncodedCredentials(userName))
            {
                // Parse encoded user name.
                string parsedUserName;
                string parsedLogOnUserName;
                // For encoded names, the mode, application type, account name and a second logon
                // name all come from the user name itself; the password is then parsed according
                // to that mode.
                if (!ClientCredentialsHelper.TryParseUserName(userName, out authMode, out authApplicationType, out parsedUserName, out parsedLogOnUserName))
                {
                    string displayString = ClientCredentialsHelper.GetDisplayStringForUserNameWithEncodedCredentials(userName);
                    Logger.WarnFormat("Could not parse encoded user name \"{0}\". User authentication failed.", displayString);
                    return false;
                }

                // Parse encoded password.
                string parsedPassword;
                string parsedPassword2;
                if (!ClientCredentialsHelper.TryParsePassword(password, authMode, out parsedPassword, out parsedPassword2))
                {
                    Logger.WarnFormat("Could not parse encoded password. User authentication failed.");
                    return false;
                }

                // A non-empty raw password can still decode to an empty first password, and that
                // case is rejected below as well.
                passwordIsNullOrEmpty = passwordIsNullOrEmpty || string.IsNullOrEmpty(parsedPassword);

                switch (authMode)
                {
                    case Ixdalin.Vms.Shared.WebServices.Contracts.AuthenticationService.AuthenticationMode.Password:
                    case Ixdalin.Vms.Shared.WebServices.Contracts.AuthenticationService.AuthenticationMode.Regular:
                        // logonUserName only feeds the log messages; for regular logins it becomes
                        // the parsed name.
                        logonUserName = parsedUserName;
                        userCredentials = new UserCredentials
                        {
                            Name = parsedUserName,
                            Password = parsedPassword
                        };

                        break;

                    case Ixdalin.Vms.Shared.WebServices.Contracts.AuthenticationService.AuthenticationMode.RemoteUserGroup:
                    case Ixdalin.Vms.Shared.WebServices.Contracts.AuthenticationService.AuthenticationMode.RemoteUsergroup:
                        // The log label combines both names, for example "Remote(userA, userB)".
                        logonUserName = string.Format("Remote({0}, {1})", parsedUserName, parsedLogOnUserName);

                        // The parsed password is read as a hex string. Whether that produced a
                        // byte array, together with the application type, decides whether the
                        // clear-text password is sent as well.
                        byte[] remoteUserGroupPasswordHash = ClientCredentialsHelper.TryConvertHexStringToByteArray(parsedPassword).Item1;
                        bool useClearTextPassword = ClientCredentialsHelper.UseClearTextPasswordForRemoteUserGroup(authApplicationType, remoteUserGroupPasswordHash != null);
                        userCredentials = new RemoteUserGroupCredentials
                        {
                            Name = parsedUserName,
                            Password = useClearTextPassword ? parsedPassword : null,
                            RemoteUserGroupPassword = remoteUserGroupPasswordHash,
                            LogOnUserName = parsedLogOnUserName
                        };

                        break;

                    case Ixdalin.Vms.Shared.WebServices.Contracts.AuthenticationService.AuthenticationMode.FourEyesPassword:
                    case Ixdalin.Vms.Shared.WebServices.Contracts.AuthenticationService.AuthenticationMode.FourEyes:
                        logonUserName = string.Format("FourEyes({0}, {1})", parsedUserName, parsedLogOnUserName);
                        // A four-eyes login carries two sets of credentials: the parsed user name
                        // with the first password, and the logon user name with the second.
                        userCredentials = new FourEyesUserCredentials
                        {
                            Name = parsedUserName,
                            Name2 = parsedLogOnUserName,
                            Password = parsedPassword,
                            Password2 = parsedPassword2
                        };

                        break;

                    default:
                        Logger.ErrorFormat("Cannot handle unknown AuthenticationMode {0}. User Authentication failed.", authMode);
                        return false;
                }
            }

            // Checked after decoding, so raw and decoded empty passwords are both refused without
            // contacting the service.
            if (passwordIsNullOrEmpty)
            {
                Logger.InfoFormat("Authentication of user {0} (clientIpAddress: {1}) is rejected because of empty password", logonUserName, clientIpAddress);
                return false;
            }

            Logger.InfoFormat("user: {0}; clientIpAddress: {1} - starting authentication", logonUserName, clientIpAddress);

            System.Diagnostics.Stopwatch stopWatch = new System.Diagnostics.Stopwatch();
            stopWatch.Start();

            // A new channel factory is built for each login from the named client endpoint
            // configuration, and it is disposed when the attempt ends.
            using (var authenticationFactory = new ConfigurableChannelFactory<AuthenticationService.IAuthenticationService>(AuthenticationServiceEndPointName))
            {
                ICommunicationObject communicationObj = null;

                try
                {
                    // Applied before CreateChannel, since a factory's credentials can no longer be
                    // changed once it has opened.
                    ClientCredentialsHelper.SetClientCredentials<AuthenticationService.IAuthenticationService>(authenticationFactory, authApplicationType, userCredentials);

                    AuthenticationService.IAuthenticationService authenticationChannel = authenticationFactory.CreateChannel();
                    communicationObj = ClientCredentialsHelper.GetCommunicationObject(authenticationChannel);

                    // Opening the channel is handed to the helper as a callback, and the helper
                    // produces the AuthenticationResult.
                    AuthenticationResult authenticationResult = ClientCredentialsHelper.Authenticate(communicationObj, () =>
                    {
                        communicationObj.Open();
                    });

                    stopWatch.Stop();
                    TimeSpan timeSpan = stopWatch.Elapsed;
                    Logger.InfoFormat("user: {0}, Mode: {1}, ApplicationType: {2} - authentication-result: {3}; authentication took {4}.",
                        logonUserName, authMode, authApplicationType, authenticationResult, timeSpan);

                    // Six results count as a successful login, including the password-change
                    // states, and only then is the channel closed gracefully; any other result
                    // leaves result false.
                    switch (authenticationResult)
                    {
                        case AuthenticationResult.Success:
                        case AuthenticationResult.IsGoodPassword:
                        case AuthenticationResult.IsForceChangedPassword:
                        case AuthenticationResult.PasswordChangeRequired:
                        case AuthenticationResult.PasswordChanged:
                        case AuthenticationResult.SingleUserPasswordIsValid:
                            communicationObj.Close();
                            result = true;
                            break;
                    }
                }
                catch (Exception exception)
                {
                    // The stopwatch may already be stopped if the failure came after the result
                    // was logged, for example from Close.
                    if (stopWatch.IsRunning)
                    {
                        stopWatch.Stop();
                    }

                    TimeSpan timeSpan = stopWatch.Elapsed;
                    string message = string.Format("user: {0}, Mode: {1}, ApplicationType: {2} - authentication failed after a timespan of {3} with {4} - {5}", logonUserName, authMode, authApplicationType, timeSpan,
                        exception.GetType().Name, exception.Message);

                    // The stack trace is logged only when debug logging is on; otherwise the
                    // message holds just the exception type and text.
                    if (Logger.IsDebugEnabled)
                    {
                        Logger.Warn(message, exception);
                    }
                    else
                    {
                        Logger.Warn(message);
                    }

                    if (communicationObj != null)
                    {
                        // Abort is used instead of Close because a faulted WCF channel cannot be
                        // closed normally.
                        communicationObj.Abort();
                    }

                    // Non-critical errors end in a false result; critical ones propagate to the
                    // caller.
                    if (ExceptionHandler.IsCritical(exception))
                    {
                        throw;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Releases the service.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Disposes managed resources.
        /// </summary>
        /// <param name="disposing">Indicates whether managed resources are to be released.</param>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    // Release managed resources.
                    SshService tunnelService = sshService;
                    // Same detach-then-dispose pattern as Stop; SshService.Dispose stops the
                    // instance first if it is running.
                    sshService = null;
                    if (tunnelService != null)
                    {
                        if (Logger.IsDebugEnabled)
                        {
                            Logger.DebugFormat("Disposing SshService({0}).", tunnelService.InstanceNumber);
                        }

                        tunnelService.Dispose();
                    }
                }
                finally
                {
                    // Set even if disposing throws, so later Start, Stop, Pause and Continue calls
                    // throw ObjectDisposedException.
                    isDisposed = true;
                }
            }
        }
    }
}

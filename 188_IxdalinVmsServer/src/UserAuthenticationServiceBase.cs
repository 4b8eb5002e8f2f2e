/*
 * Authenticates users of the server and tracks each login by its security context, the string that
 * the calling thread is bound to. Every Authenticate overload ends in the private Authenticate.
 * Under the static locker, that method runs PerformAuthenticate, which checks the credentials and
 * then the license. It then applies logon rules (multiple-logon denial, workstation license
 * limits, viewer-mode restrictions), and finally builds an authentication context hashtable and
 * opens a session context for it. RemoveSession works in reverse: it raises the removal event,
 * drops both contexts and raises SessionShutdown. A license timer closes client channels when
 * license limits no longer fit the configuration, and password changes check the old password, a
 * lockout counter and complexity rules before writing through the user profile cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;

using Belikov.GenuineChannels;
using Belikov.GenuineChannels.Messaging;
using Belikov.GenuineChannels.TransportContext;

using Ixdalin.Collections.Generic;
using Ixdalin.Core.Remote;
using Ixdalin.Infrastructure.ArgumentGuard;
using Ixdalin.Utilities;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Core.UserAuthenticationCommon;
using Ixdalin.Vms.Core.UserAuthenticationLdap;
using Ixdalin.Vms.Infrastructure.Threading.Async;
using Ixdalin.Vms.Server;
using Ixdalin.Vms.Service.Service.Shared.Services;
using Ixdalin.Vms.Service.Shared.Infrastructure.Services;
using Ixdalin.Vms.Shared.PasswordComplexity;
using Ixdalin.Vms.Shared.ScheduleManager;
using Ixdalin.Vms.Shared.ScheduleManagerService;
using Ixdalin.Vms.TokenProvider;

using log4net;

using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Schedules;
using ObjectRepository.Packages.SystemSettings;
using ObjectRepository.Packages.UserManagement;
using ObjectRepository.Storage;
using ObjectRepository.Types;
using ObjectRepository.TypeSystem;

namespace Ixdalin.Vms.Server
{
    public class UserAuthenticationServiceBase : MarshalByRefObject, IUserAuthenticationService, IAuthenticationProvider, ISessionContextAccessor, ISessionObserver, IStartAware, ISessionlessChangePassword
    {
        /// <summary>
        /// Limit on concurrent config client sessions, used by MaxConfigClientSessionsReached and
        /// in the warning about reached connections. The limit is skipped entirely when the
        /// EnableMultipleConfigClientSessions setting is true.
        /// </summary>
        protected const int MaxConfigClientSessionCount = 1;
        protected readonly IChannelUtility channelUtility;
        /// <summary>
        /// Ordered executor created in the constructor. In this class it is only read for
        /// statistics in StopModule and disposed there when the context is Destruct.
        /// </summary>
        protected readonly OrderedExecution AsyncRemoveSessions;
        protected readonly IUserProfileCache userProfileCache;
        protected static log4net.ILog logger = LogManager.GetLogger(typeof(UserAuthenticationServiceBase));
        /// <summary>
        /// Shared object repository used for user, group, settings and schedule lookups.
        /// ChangePasswordOfUser opens its own temporary broker from elementProviderFactory for
        /// activation state and password validation.
        /// </summary>
        private readonly ObjectBroker broker;
        private readonly IElementProviderFactory elementProviderFactory;
        private readonly IUserAuthenticationLdap ldap;
        private readonly ILicensedFeatureChecker featureChecker;
        /// <summary>
        /// Milliseconds that FeatureSupportCheck sleeps before each license check. It is read once
        /// in the constructor, and zero or less disables the sleep.
        /// </summary>
        private readonly int licenseFeatureCheckDelay;
        private readonly IPasswordComplexityValidator passwordComplexityValidator;
        /// <summary>
        /// Gate read under locker by the authenticate paths. It is false after construction, so
        /// every login returns AuthenticationDisabled until EnableAuthentication runs, which
        /// normally happens when the readiness event reports that all modules have started.
        /// </summary>
        private bool authenticationEnabled;
        /// <summary>
        /// Store of session contexts keyed by security context, kept apart from the authentication
        /// contexts. RemoveAuthenticationContext always clears both, so the two stay in step.
        /// </summary>
        private readonly UserSessionProvider sessionProvider;
        private readonly ILocalThreadSecurity localThreadSecurity;
        private readonly IServerReadinessEvents serverReadinessEvents;
        private readonly ISessionChannelRegistry sessionChannelRegistry;
        /// <summary>
        /// Hashtable key for the application type. CreateSessionContext writes the enum name as a
        /// string under it into the session context, and the authentication context is read under
        /// the same key by AuthenticationShouldBeNotified, UserLogout and the multiple-logon scan.
        /// </summary>
        private const string ApplicationTypeKey = "ApplicationType";
        /// <summary>
        /// Holds one authentication context hashtable per security context, along with the counts
        /// derived from them. The constructor seeds an entry for "LOCAL" with application type None
        /// and Singlesite mode, so calls made from threads without a security context still find a
        /// context.
        /// </summary>
        private readonly AuthenticationContextManager authenticationContextManager = new AuthenticationContextManager();
        /// <summary>
        /// Static, so all instances in the process serialize authentication, session removal and
        /// password checks on one monitor. C# lock is reentrant on the same thread, which is why
        /// nested lock(locker) blocks, such as PerformAuthenticate inside Authenticate or
        /// RemoveSession inside RemoveInvalidSessionContexts, do not block themselves.
        /// </summary>
        private static readonly object locker = new object();
        /// <summary>
        /// Licensed workstation count compared with the number of licensed client sessions. It
        /// starts at 1 and is replaced by the Workstations feature quantity whenever
        /// FeatureSupportCheck sees an active base package; MaxConnection can also set it.
        /// </summary>
        private int maxConnections = 1;
        /// <summary>
        /// The interval is given in milliseconds, so 15 * 60 * 1000 = 900000 ms is fifteen minutes.
        /// System.Timers.Timer raises Elapsed on a thread-pool thread and repeats by default.
        /// </summary>
        private readonly System.Timers.Timer timerLicense = new System.Timers.Timer(15 * 60 * 1000);
        /// <summary>
        /// Held by OnTimerLicense while a tick runs, so an overlapping tick returns early and
        /// DisableAuthentication can block until a running tick has finished.
        /// </summary>
        private readonly Mutex timerMutexLicense = new Mutex();
        private static ILog lifeCycleLogger = LogManager.GetLogger(typeof(IStartAware).FullName + ".Imp");
        /// <summary>
        /// Issues encrypted tickets per application type and verifies them. VerifyTicket returning
        /// AuthApplicationType.None is treated as an invalid ticket by every ticket-based overload.
        /// </summary>
        private readonly ITicketManager ticketManager = new TicketManager();
        /// <summary>
        /// Folds repeated warnings. A warning is written only when AccumulateTrace returns false,
        /// together with the count it reports, so many denials within the one-minute window produce
        /// a single log line.
        /// </summary>
        private readonly TraceAccumulator traceAccumulator = new TraceAccumulator();
        /// <summary>
        /// Field initializers run before the constructor body, so this wrapper captures the count
        /// provider that was installed globally before this service existed; the constructor then
        /// installs the wrapper in its place.
        /// </summary>
        private readonly ServerCameraAndSiteCountProvider serverCameraAndSiteCountProvider = new ServerCameraAndSiteCountProvider(FeatureStatusVerifcation.CameraAndSiteCountProvider);
        /// <summary>
        /// Application types whose existing sessions IsMultipleLogonOfOperatorsDenied scans for a
        /// login with the same name. ConfigClient is not included, so config client sessions never
        /// block an operator login.
        /// </summary>
        private readonly AuthApplicationType[] multipleLogonApplicationTypes = {
                                                                                   AuthApplicationType.OperatorClient,
                                                                                   AuthApplicationType.SDK,
                                                                                   AuthApplicationType.D4,
                                                                                   AuthApplicationType.NvrOperatorClient,
                                                                                   AuthApplicationType.WorkstationAppClient
                                                                               };

        /// <summary>
        /// Set in StartModule from the configuration. When it is true, each otherwise accepted
        /// login also passes through ShallDenyPvcLogin.
        /// </summary>
        private bool isInPowerViewerMode;

        /// <summary>
        /// Only the profile cache, the readiness events and the channel registry are null-checked;
        /// the other dependencies are stored as given, and a null featureChecker makes
        /// FeatureSupportCheck skip all license checks. The constructor seeds the LOCAL context,
        /// installs the caching count provider globally and starts the license timer, but
        /// authentication itself stays disabled.
        /// </summary>
        internal UserAuthenticationServiceBase(
            ObjectBroker broker,
            IElementProviderFactory elementProviderFactory,
            IUserAuthenticationLdap ldap,
            ILicensedFeatureChecker featureChecker,
            IPasswordComplexityValidator passwordComplexityValidator,
            IChannelUtility channelUtility,
            IUserProfileCache userProfileCache,
            IServerReadinessEvents serverReadinessEvents,
            ISessionChannelRegistry sessionChannelRegistry)
        {
            ArgumentGuard.VerifyNullObject(userProfileCache, "userProfileCache");
            ArgumentGuard.VerifyNullObject(serverReadinessEvents, "serverReadinessEvents");
            ArgumentGuard.VerifyNullObject(sessionChannelRegistry, "sessionChannelRegistry");

            this.broker = broker;
            this.elementProviderFactory = elementProviderFactory;
            localThreadSecurity = new LocalThreadSecurity();
            sessionProvider = new UserSessionProvider(broker);

            // Seeds the context that GetSecurityContext falls back to, so
            // ChangePasswordOfSessionUser and GetAuthenticationContext find an entry for threads
            // without a security context.
            authenticationContextManager.CreateAuthenticationContext(AuthApplicationType.None, AuthenticatedSessionMode.Singlesite, "LOCAL");

            this.ldap = ldap;

            this.featureChecker = featureChecker;
            // A missing setting gives 0, which means no artificial delay before license checks.
            licenseFeatureCheckDelay = ConfigReader.GetInt("LicenseFeatureCheckDelay", 0);

            if (licenseFeatureCheckDelay > 0)
            {
                logger.WarnFormat(
                    "Read licenseFeatureCheckDelay={0} from app-config-file. For production this value should be zero!",
                    licenseFeatureCheckDelay);
            }

            this.passwordComplexityValidator = passwordComplexityValidator;
            this.channelUtility = channelUtility;
            // From here on, every FeatureStatusVerifcation check in the process reads counts
            // through this instance's cache until StartModule clears it.
            FeatureStatusVerifcation.CameraAndSiteCountProvider = serverCameraAndSiteCountProvider;
            // The timer runs from construction on, independent of authenticationEnabled, until
            // DisableAuthentication stops it.
            timerLicense.Enabled = true;
            timerLicense.Elapsed += OnTimerLicense;

            AsyncRemoveSessions = new OrderedExecution("RemoveSessionsAsync");

            this.userProfileCache = userProfileCache;
            this.serverReadinessEvents = serverReadinessEvents;
            this.sessionChannelRegistry = sessionChannelRegistry;
        }

        /// <summary>
        /// Either prefix counts, so every DA WCF id is also a WCF id; null or empty is never a WCF
        /// id. Ordinal comparison keeps the prefix test independent of culture.
        /// </summary>
        public static bool IsWcfSessionId(string sessionId)
        {
            if (string.IsNullOrEmpty(sessionId))
            {
                return false;
            }

            if (sessionId.StartsWith(UserAuthenticationConstants.WcfSessionStringPrefix, StringComparison.Ordinal))
            {
                return true;
            }

            return sessionId.StartsWith(UserAuthenticationConstants.DaWcfSessionStringPrefix, StringComparison.Ordinal);
        }

        /// <summary>
        /// Narrower test than IsWcfSessionId: only the DA WCF prefix matches, and null or empty is
        /// false.
        /// </summary>
        public static bool IsDaWcfSessionId(string sessionId)
        {
            if (string.IsNullOrEmpty(sessionId))
            {
                return false;
            }

            return sessionId.StartsWith(UserAuthenticationConstants.DaWcfSessionStringPrefix, StringComparison.Ordinal);
        }

        public ILocalThreadSecurity LocalThreadSecurity => localThreadSecurity;

        /// <summary>
        /// Returning null from this remoting hook gives the object an unlimited lease, so the
        /// remoting infrastructure never releases it while the process runs.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// Formats the token bytes as upper-case two-digit hex values, each followed by a space;
        /// for example, the bytes 0x0A and 0xFF become "0A FF ".
        /// </summary>
        private static string GetToken()
        {
            byte[] token = TokenProvider.TokenProvider.Instance.GetToken();
            using var w = new StringWriter();
            foreach (byte t in token)
            {
                w.Write("{0:X2} ", t);
            }

            return w.ToString();
        }

        /// <summary>
        /// Periodic license recheck. A failed multisite check closes the operator client sessions
        /// in multisite modes. A failed device check closes those in single-site, remote and
        /// combined modes and also every SDK session. Only channels with WCF ids are closed here.
        /// </summary>
        private void OnTimerLicense(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                logger.Debug("license timer tick");
                // The signature is logged on every tick, before the mutex test, so it appears even
                // when the rest of the tick is skipped.
                logger.Info("Computer Signature " + GetToken());
                // A zero timeout makes this a non-blocking try: if another tick or
                // DisableAuthentication holds the mutex, the tick ends here.
                if (!timerMutexLicense.WaitOne(0, false))
                {
                    return;
                }

                bool checkFailure = false;
                if (!FeatureStatusVerifcation.LicenseFeatureCheck(broker, FeatureStatusVerifcation.CheckTypeMultisiteOnly))
                {
                    // true selects Multisite and MultisiteAndRemote sessions.
                    TerminateOperatorClientSessions(true);
                    checkFailure = true;
                }

                if (!FeatureStatusVerifcation.LicenseFeatureCheck(broker, FeatureStatusVerifcation.CheckTypeDevicesOnly))
                {
                    // false selects Singlesite, Remote and MultisiteAndRemote sessions. A
                    // MultisiteAndRemote session can therefore be targeted by both checks in one
                    // tick.
                    TerminateOperatorClientSessions(false);
                    TerminateSdkSessions();
                    checkFailure = true;
                }

                // The detailed results are logged once per tick, even when both checks failed.
                if (checkFailure)
                {

                    logger.Error("License feature limits invalid for current configuration");

                    FeatureStatusVerifcation.LogResults(broker);

                }
            }
            catch (Exception ex)
            {
                // Exceptions from the checks or from closing channels are logged here rather than
                // reaching the timer thread.
                logger.Error("OnTimerLicense failed generated exception", ex);
            }
            finally
            {
                timerMutexLicense.ReleaseMutex();
            }
        }

        /// <summary>
        /// Walks the operator client contexts and closes the channel of each one whose session mode
        /// matches the failed check. For example, with multisiteSessions false a Remote session
        /// over a WCF id is closed, while a Multisite one is kept.
        /// </summary>
        private void TerminateOperatorClientSessions(bool multisiteSessions)
        {
            List<string> securityContexts = authenticationContextManager.GetSecurityContexts(AuthApplicationType.OperatorClient);
            foreach (var securityContext in securityContexts)
            {
                Hashtable authenticationContext = GetAuthenticationContext(securityContext);
                // The id used for closing is read from the context's own SecurityContext entry,
                // not from the loop key; if the entry is missing or is not a string, the id is
                // null and IsWcfSessionId skips it.
                var securityContextString = authenticationContext[AuthenticationProviderKey.SecurityContext] as string;

                bool isAGoodCandidate;
                if (multisiteSessions)
                {
                    isAGoodCandidate =
                        ((AuthenticatedSessionMode) authenticationContext[AuthenticationProviderKey.AuthenticatedSessionMode] == AuthenticatedSessionMode.Multisite)
                        || ((AuthenticatedSessionMode) authenticationContext[AuthenticationProviderKey.AuthenticatedSessionMode] == AuthenticatedSessionMode.MultisiteAndRemote);
                }
                else
                {
                    isAGoodCandidate =
                        ((AuthenticatedSessionMode) authenticationContext[AuthenticationProviderKey.AuthenticatedSessionMode] == AuthenticatedSessionMode.Singlesite)
                        || ((AuthenticatedSessionMode) authenticationContext[AuthenticationProviderKey.AuthenticatedSessionMode] == AuthenticatedSessionMode.Remote)
                        || ((AuthenticatedSessionMode) authenticationContext[AuthenticationProviderKey.AuthenticatedSessionMode] == AuthenticatedSessionMode.MultisiteAndRemote);
                }

                // Only WCF sessions are closed through the registry; sessions on other channels
                // are not touched here.
                if (isAGoodCandidate && IsWcfSessionId(securityContextString))
                {
                    sessionChannelRegistry.CloseChannel(securityContextString);
                }
            }
        }

        /// <summary>
        /// Same walk as TerminateOperatorClientSessions, but for SDK contexts and without any mode
        /// filter, so every SDK session with a WCF id is closed.
        /// </summary>
        private void TerminateSdkSessions()
        {
            List<string> securityContexts = authenticationContextManager.GetSecurityContexts(AuthApplicationType.SDK);
            foreach (var securityContext in securityContexts)
            {
                Hashtable authenticationContext = GetAuthenticationContext(securityContext);
                var securityContextString = authenticationContext[AuthenticationProviderKey.SecurityContext] as string;

                if (IsWcfSessionId(securityContextString))
                {
                    sessionChannelRegistry.CloseChannel(securityContextString);
                }
            }
        }

        /// <summary>
        /// Clears the gate first so new logins are refused, then stops the timer. Taking and
        /// releasing the mutex blocks until a tick that is already running has finished, so no
        /// license tick is active once this method returns.
        /// </summary>
        public void DisableAuthentication()
        {
            authenticationEnabled = false;
            timerLicense.Enabled = false;

            timerMutexLicense.WaitOne();
            timerMutexLicense.ReleaseMutex();
        }

        /// <summary>
        /// Turns the gate on and restarts the license timer. Existing sessions are not re-evaluated
        /// here.
        /// </summary>
        public void EnableAuthentication()
        {
            authenticationEnabled = true;
            timerLicense.Enabled = true;
        }

        public bool AuthenticationEnabled => authenticationEnabled;

        /// <summary>
        /// The ticket encodes the application type that a later ticket-based Authenticate will use
        /// for the session.
        /// </summary>
        byte[] IUserAuthenticationService.GetTicket(AuthApplicationType appType)
        {
            return ticketManager.GetEncryptedTicket(appType);
        }

        /// <summary>
        /// Ticket-only login for a caller that already has an authentication context. With the base
        /// GetSecurityContext the context is never null, so an invalid ticket removes the calling
        /// session, including LOCAL, and raises the removal and shutdown events.
        /// </summary>
        AuthenticationResult IUserAuthenticationService.Authenticate(byte[] ticket)
        {
            var securityContext = GetSecurityContext();

            var applicationType = ticketManager.VerifyTicket(ticket);
            if (applicationType == AuthApplicationType.None)
            {
                if (securityContext != null) RemoveSession((object) securityContext);
                return AuthenticationResult.InvalidSessionTicket;
            }

            // CreateSession rebuilds the session context from the authentication context already
            // stored for this security context, checking the group type and the logon schedule
            // again for the ticket's application type.
            AuthenticationResult result = CreateSession(securityContext, applicationType);
            if (result == AuthenticationResult.Ok)
            {
                // SessionCreated is raised only on success, so observers never see a session that
                // CreateSession refused.
                OnSessionCreated(GetSecurityContext());
            }

            return result;
        }

        /// <summary>
        /// The ticket only supplies the application type; the credentials then go through the
        /// normal single-user path. An invalid ticket leaves any existing session untouched.
        /// </summary>
        AuthenticationResult IUserAuthenticationService.Authenticate(object credentials, byte[] ticket)
        {
            var applicationType = ticketManager.VerifyTicket(ticket);
            if (applicationType != AuthApplicationType.None)
            {
                return Authenticate(credentials, applicationType);
            }
            return AuthenticationResult.InvalidSessionTicket;
        }

        /// <summary>
        /// Two-credential variant: a valid ticket leads to the four-eyes path with fourEyes set to
        /// true, and an invalid one returns InvalidSessionTicket without side effects.
        /// </summary>
        AuthenticationResult IUserAuthenticationService.Authenticate(object credentials1, object credentials2, byte[] ticket)
        {
            var applicationType = ticketManager.VerifyTicket(ticket);
            if (applicationType != AuthApplicationType.None)
            {
                return Authenticate(credentials1, credentials2, applicationType);
            }
            return AuthenticationResult.InvalidSessionTicket;
        }

        /// <summary>
        /// Counts the authentication contexts for one application type;
        /// MaxConfigClientSessionsReached uses it for the ConfigClient limit.
        /// </summary>
        public int GetClientCount(AuthApplicationType applicationType)
        {
            return authenticationContextManager.GetClientCount(applicationType);
        }

        public delegate void AuthenticationSuccessDelegate(object securityContext, Hashtable authenticationContext);

        public delegate void AuthenticationRejectedDelegate(object securityContext, object credentials, AuthenticationResult reason);

        public delegate void AuthenticationRemovedDelegate(object securityContext, Hashtable authenticationContext);

        public event AuthenticationSuccessDelegate AuthenticationSuccess;

        public event AuthenticationRejectedDelegate AuthenticationRejected;

        public event EventHandler<UserAuthenticationErrorEventArgs> UserAccountDisabled;

        public event AuthenticationRemovedDelegate AuthenticationRemoved;

        /// <summary>
        /// Subscribers are only told about sessions that AuthenticationShouldBeNotified accepts,
        /// so, for example, operator client logins over plain WCF ids raise no success event.
        /// </summary>
        protected virtual void OnAuthenticationSuccess(object securityContext, Hashtable authenticationContext)
        {
            if (AuthenticationSuccess != null && AuthenticationShouldBeNotified(securityContext, authenticationContext))
            {
                AuthenticationSuccess(securityContext, authenticationContext);
            }
        }

        /// <summary>
        /// Unlike success and removal, rejections are not filtered by session type; every
        /// subscriber sees every rejection.
        /// </summary>
        protected virtual void OnAuthenticationRejected(object securityContext, object credentials, AuthenticationResult reason)
        {
            if (AuthenticationRejected != null)
            {
                AuthenticationRejected(securityContext, credentials, reason);
            }
        }

        /// <summary>
        /// The logout line is always logged, even when the event is filtered out or nobody
        /// subscribes; a null context is tolerated by both UserLogout and
        /// AuthenticationShouldBeNotified.
        /// </summary>
        protected virtual void OnAuthenticationRemoved(object securityContext, Hashtable authenticationContext)
        {
            UserLogout(authenticationContext);
            if (AuthenticationRemoved != null && AuthenticationShouldBeNotified(securityContext, authenticationContext)) AuthenticationRemoved(securityContext, authenticationContext);
        }

        /// <summary>
        /// Opens the session context and stamps the application type name on it. For operator
        /// clients it also records the remote host when the current call carries one. It returns
        /// false, writing nothing, when the provider refuses to open the session, and CreateSession
        /// reports that as MaximumConnectionsReached.
        /// </summary>
        protected virtual bool CreateSessionContext(string securityContext, Hashtable authContext, AuthApplicationType appType)
        {
            if (sessionProvider.OpenSession(securityContext, authContext))
            {
                Hashtable sessionContext = GetSessionContext(securityContext);
                // The name is stored as a string, for example "OperatorClient", rather than the
                // enum value.
                sessionContext[ApplicationTypeKey] = Enum.GetName(typeof(AuthApplicationType), appType);

                if (appType == AuthApplicationType.OperatorClient)
                {
                    try
                    {
                        HostInformation hostInformation = GenuineUtility.CurrentRemoteHost;
                        if (hostInformation != null)
                        {
                            sessionContext[AuthenticationProviderKey.HostInformation] = hostInformation;
                        }
                    }
                    catch (Exception)
                    {
                        // currently not supported for wcf sessions, ignore.
                    }
                }

                return true;
            }

            return false;
        }

        private void RemoveSessionContext(object securityContext)
        {
            sessionProvider.CloseSession(securityContext);
        }

        /// <summary>
        /// Drops the authentication context and then the session context of the same key. Every
        /// logout, replacement and failed login goes through here, so the two stores never keep one
        /// without the other through this class.
        /// </summary>
        public void RemoveAuthenticationContext(object securityContext)
        {
            authenticationContextManager.RemoveAuthenticationContext(securityContext);
            RemoveSessionContext(securityContext);
        }

        public Hashtable GetAuthenticationContext()
        {
            return GetAuthenticationContext(GetSecurityContext());
        }

        /// <summary>
        /// Runs the license check that follows a successful credential check. As a side effect it
        /// refreshes maxConnections from the Workstations quantity. Only OperatorClient and SDK
        /// logins are license-checked; every other application type, and any call without a
        /// featureChecker, passes.
        /// </summary>
        private bool FeatureSupportCheck(AuthApplicationType applicationType, UserGroupType userGroupType)
        {
            if (featureChecker != null && featureChecker.IsAnyBasePackageActive())
            {
                maxConnections = (int) featureChecker.GetLicensedQuantityForFeature("Workstations");
            }

            if (applicationType == AuthApplicationType.OperatorClient || applicationType == AuthApplicationType.SDK)
            {
                if (featureChecker != null)
                {
                    // Multisite groups are checked against the multisite limits only, and every
                    // other group type against the device limits; this pairing matches the split
                    // in OnTimerLicense.
                    FeatureStatusVerifcation.ICheckType checkType =
                        userGroupType == UserGroupType.Multisite ? FeatureStatusVerifcation.CheckTypeMultisiteOnly : FeatureStatusVerifcation.CheckTypeDevicesOnly;

                    if (licenseFeatureCheckDelay > 0)
                    {
                        logger.WarnFormat("Delaying FeatureSupportCheck for {0} milliseconds.", licenseFeatureCheckDelay);
                        // This call runs while locker is held, so the sleep delays every other
                        // login and session removal for its whole length.
                        Thread.Sleep(licenseFeatureCheckDelay);
                    }

                    if (!FeatureStatusVerifcation.LicenseFeatureCheck(broker, checkType))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Two-credential overload for remoting callers. It always runs the four-eyes path in Named
        /// mode. The ref ids are set only when the matching group is found and are otherwise left
        /// as the caller passed them, unlike the UserCredentials overload, which resets them to
        /// Guid.Empty first.
        /// </summary>
        public AuthenticationResult Authenticate(object credentials1, object credentials2, AuthApplicationType appType, ref Guid firstUserGroupId, ref Guid fourEyesPairGroupGuid)
        {
            CoreDataUserGroup firstUserGroup;
            CoreDataUserGroup fourEyesPairGroup;
            AuthenticationResult authenticationResult = Authenticate(AuthenticationMode.Named, credentials1, credentials2, appType, true, out firstUserGroup, out fourEyesPairGroup);
            if (firstUserGroup != null)
            {
                firstUserGroupId = firstUserGroup.Id;
            }

            if (fourEyesPairGroup != null)
            {
                fourEyesPairGroupGuid = fourEyesPairGroup.Id;
            }

            return authenticationResult;
        }

        /// <summary>
        /// Same four-eyes login as the overload above, discarding the groups.
        /// </summary>
        public AuthenticationResult Authenticate(object credentials1, object credentials2, AuthApplicationType appType)
        {
            return Authenticate(AuthenticationMode.Named, credentials1, credentials2, appType, true, out _, out _);
        }

        /// <summary>
        /// Single-user Named login; the second credentials are null and fourEyes is false, so
        /// fourEyesPairGroupGuid stays as passed in.
        /// </summary>
        public AuthenticationResult Authenticate(object credentials, AuthApplicationType appType, ref Guid firstUserGroupId, ref Guid fourEyesPairGroupGuid)
        {
            CoreDataUserGroup firstUserGroup;
            CoreDataUserGroup fourEyesPairGroup;
            AuthenticationResult authenticationResult = Authenticate(AuthenticationMode.Named, credentials, null, appType, false, out firstUserGroup, out fourEyesPairGroup);
            if (firstUserGroup != null)
            {
                firstUserGroupId = firstUserGroup.Id;
            }

            if (fourEyesPairGroup != null)
            {
                fourEyesPairGroupGuid = fourEyesPairGroup.Id;
            }

            return authenticationResult;
        }

        /// <summary>
        /// Single-user Named login that discards the resolved groups.
        /// </summary>
        public AuthenticationResult Authenticate(object credentials, AuthApplicationType appType)
        {
            return Authenticate(AuthenticationMode.Named, credentials, null, appType, false, out _, out _);
        }

        /// <summary>
        /// Splits the credentials through CheckUserCredentials, resets both ids to Guid.Empty and
        /// runs the full login. fourEyes is true whenever a second set of credentials results,
        /// which also happens for SDK password logins, where the same user is duplicated.
        /// </summary>
        public AuthenticationResult Authenticate(AuthenticationMode authenticationMode, UserCredentials userCredentials, AuthApplicationType authApplicationType, ref Guid firstUserGroupId, ref Guid fourEyesPairGroupGuid)
        {
            UserCredentials userCredentials1;
            UserCredentials userCredentials2;
            CheckUserCredentials(authenticationMode, userCredentials, authApplicationType, out userCredentials1, out userCredentials2);

            firstUserGroupId = Guid.Empty;
            fourEyesPairGroupGuid = Guid.Empty;

            // Invalid credential shapes throw from CheckUserCredentials before this point, so they
            // reach the caller as exceptions rather than as an AuthenticationResult.
            AuthenticationResult authenticationResult = Authenticate(
                authenticationMode,
                userCredentials1,
                userCredentials2,
                authApplicationType,
                userCredentials2 != null,
                out CoreDataUserGroup userGroup,
                out CoreDataUserGroup fourEyesGroup);
            if (userGroup != null)
            {
                firstUserGroupId = userGroup.Id;
            }

            if (fourEyesGroup != null)
            {
                fourEyesPairGroupGuid = fourEyesGroup.Id;
            }

            return authenticationResult;
        }

        /// <summary>
        /// Full login that discards the resolved groups.
        /// </summary>
        public AuthenticationResult Authenticate(AuthenticationMode authenticationMode, UserCredentials userCredentials, AuthApplicationType authApplicationType)
        {
            return AuthenticateInternal(authenticationMode, userCredentials, authApplicationType, out _);
        }

        /// <summary>
        /// Full login with context and session creation that returns only the first user group; the
        /// four-eyes group is discarded.
        /// </summary>
        public AuthenticationResult AuthenticateInternal(AuthenticationMode authenticationMode, UserCredentials userCredentials, AuthApplicationType authApplicationType, out CoreDataUserGroup firstUserGroup)
        {
            UserCredentials userCredentials1;
            UserCredentials userCredentials2;
            CheckUserCredentials(authenticationMode, userCredentials, authApplicationType, out userCredentials1, out userCredentials2);

            return Authenticate(
                authenticationMode,
                userCredentials1,
                userCredentials2,
                authApplicationType,
                userCredentials2 != null,
                out firstUserGroup,
                out _);
        }

        /// <summary>
        /// Credential and license check only, without creating any context or session.
        /// </summary>
        public AuthenticationResult TryAuthenticate(AuthenticationMode authenticationMode, UserCredentials userCredentials, AuthApplicationType authApplicationType)
        {
            return TryAuthenticateInternal(authenticationMode, userCredentials, authApplicationType, out _);
        }

        /// <summary>
        /// Checks the credentials and the license without touching contexts or sessions and without
        /// raising any event, so it suits a probe that must not log anyone in. The same gate as
        /// Authenticate applies: while authentication is disabled, the result is
        /// AuthenticationDisabled and firstUserGroup is null.
        /// </summary>
        public AuthenticationResult TryAuthenticateInternal(AuthenticationMode authenticationMode, UserCredentials userCredentials, AuthApplicationType authApplicationType, out CoreDataUserGroup firstUserGroup)
        {
            UserCredentials userCredentials1;
            UserCredentials userCredentials2;
            CheckUserCredentials(authenticationMode, userCredentials, authApplicationType, out userCredentials1, out userCredentials2);

            lock (locker)
            {
                if (!authenticationEnabled)
                {
                    firstUserGroup = null;
                    return AuthenticationResult.AuthenticationDisabled;
                }

                return
                    PerformAuthenticate(
                        authenticationMode,
                        userCredentials1,
                        userCredentials2,
                        authApplicationType,
                        userCredentials2 != null,
                        out _,
                        out firstUserGroup,
                        out _,
                        out _,
                        out _);
            }
        }

        /// <summary>
        /// Validates the credential shape and splits it into one or two PasswordUserCredentials.
        /// LocalSystem mode requires RemoteUserGroupCredentials and accepts an empty, non-null user
        /// name; every other mode forbids them and needs a non-empty name. Four-eyes credentials
        /// become two users. An SDK login with password credentials becomes the same user twice,
        /// for example "alice" and "alice". Remote group credentials pass through as the first
        /// user, and anything else passes through unchanged.
        /// </summary>
        private static void CheckUserCredentials(AuthenticationMode authenticationMode, UserCredentials userCredentials, AuthApplicationType applicationType, out UserCredentials userCredentials1, out UserCredentials userCredentials2)
        {
            if (userCredentials == null)
            {
                throw new ArgumentNullException("userCredentials", "User credentials cannot be null");
            }

            if (authenticationMode == AuthenticationMode.LocalSystem)
            {
                if (userCredentials.UserName == null)
                {
                    throw new ArgumentNullException("userCredentials", "Login name cannot be null");
                }
            }
            else if (string.IsNullOrEmpty(userCredentials.UserName))
            {
                throw new ArgumentNullException("userCredentials", "Login name cannot be null or empty");
            }

            userCredentials1 = null;
            userCredentials2 = null;

            var remoteUserGroupCredentials = userCredentials as RemoteUserGroupCredentials;

            // The test is symmetric: LocalSystem without remote group credentials fails, and
            // remote group credentials in any other mode fail too.
            if ((authenticationMode == AuthenticationMode.LocalSystem && remoteUserGroupCredentials == null) || (authenticationMode != AuthenticationMode.LocalSystem && remoteUserGroupCredentials != null))
            {
                throw new ArgumentException("Invalid authentication mode");
            }

            var passwordUserCredentials = userCredentials as PasswordUserCredentials;
            var isSdkApplicationWithCredentials = IsSdkApplication(applicationType) && passwordUserCredentials != null;

            var fourEyesUserCredentials = userCredentials as FourEyesUserCredentials;
            // The four-eyes branch is tested first, so it takes precedence over the SDK
            // duplication whenever both could apply.
            if (fourEyesUserCredentials != null)
            {
                if (string.IsNullOrEmpty(fourEyesUserCredentials.UserName2))
                {
                    throw new ArgumentNullException("userCredentials", "Name of the second user cannot be null or empty");
                }

                userCredentials1 = new PasswordUserCredentials(fourEyesUserCredentials.UserName, fourEyesUserCredentials.SecurePassword);
                userCredentials2 = new PasswordUserCredentials(fourEyesUserCredentials.UserName2, fourEyesUserCredentials.SecurePassword2);
            }
            else if (isSdkApplicationWithCredentials)
            {
                // Both copies carry the same name and password, so the later four-eyes check
                // authenticates the same user twice.
                userCredentials1 = new PasswordUserCredentials(passwordUserCredentials.UserName, passwordUserCredentials.Password);
                userCredentials2 = new PasswordUserCredentials(passwordUserCredentials.UserName, passwordUserCredentials.Password);
            }
            else if (remoteUserGroupCredentials != null)
            {
                if (string.IsNullOrEmpty(remoteUserGroupCredentials.LoginUserName))
                {
                    throw new ArgumentNullException("userCredentials", "Login user name cannot be null or empty");
                }

                userCredentials1 = remoteUserGroupCredentials;
            }
            else
            {
                userCredentials1 = userCredentials;
            }
        }

        private static bool IsSdkApplication(AuthApplicationType applicationType)
        {
            return applicationType == AuthApplicationType.SDK;
        }

        /// <summary>
        /// Central login and logout. Non-null first credentials log in: credentials and license are
        /// checked, and the result is checked against any context already on this connection.
        /// Multiple logon, workstation licenses, viewer mode and logon permission follow, and then
        /// the context is replaced and a session is created. Null first credentials log the caller
        /// out. Every exception becomes InternalServerError.
        /// </summary>
        private AuthenticationResult Authenticate(AuthenticationMode authenticationMode, object credentials1, object credentials2, AuthApplicationType applicationType, bool fourEyes, out CoreDataUserGroup firstUserGroup, out CoreDataUserGroup fourEyesPairGroup)
        {
            firstUserGroup = null;
            fourEyesPairGroup = null;

            AuthenticationResult authenticationResult;
            try
            {
                // The whole decision and the context changes run under locker, so two logins
                // cannot both pass a license count that only one of them fits.
                lock (locker)
                {
                    UserCredentials userCredentials1 = credentials1 as UserCredentials;
                    UserCredentials userCredentials2 = credentials2 as UserCredentials;

                    // Pruning stale channel contexts first keeps sessions that are already gone
                    // from counting against the workstation limit or the multiple-logon scan.
                    RemoveInvalidSessionContexts();

                    var securityContextString = GetSecurityContext();
                    if (logger.IsDebugEnabled)
                    {
                        var user1 = userCredentials1 != null ? $"\"{userCredentials1.UserName}\"" : "<null>";
                        var user2 = userCredentials2 != null ? $"\"{userCredentials2.UserName}\"" : "<null>";
                        logger.DebugFormat("AuthenticationMode: {0}; User1: {1}; User2: {2}; security context: {3} [{4}]", authenticationMode, user1, user2, securityContextString, applicationType);
                    }

                    // Null first credentials are the logout request handled in the else branch
                    // below. A non-null object that is not UserCredentials also becomes null after
                    // the cast, so it logs the caller out too.
                    if (userCredentials1 != null)
                    {
                        if (!authenticationEnabled)
                        {
                            logger.Info("Returning AuthenticationResult AuthenticationDisabled");
                            return AuthenticationResult.AuthenticationDisabled;
                        }

                        // The result of this call decides the switch below; PerformAuthenticate
                        // may turn a credential success into LicenseFeatureFailure.
                        authenticationResult = PerformAuthenticate(
                            authenticationMode,
                            userCredentials1,
                            userCredentials2,
                            applicationType,
                            fourEyes,
                            out var user,
                            out var userGroup1,
                            out var ldapUser,
                            out var fep,
                            out var userGroup2);

                        switch (authenticationResult)
                        {
                            case AuthenticationResult.Ok:
                                // no error - continue to set auth context

                                firstUserGroup = userGroup1;
                                // The four-eyes group is reported only when the caller asked for
                                // four-eyes and a pair was found.
                                if (fourEyes && fep != null)
                                {
                                    fourEyesPairGroup = fep.FourEyesGroup;
                                }

                                // These locals carry the multisite login from an existing context
                                // across the point where that context is removed and rebuilt.
                                bool updateExistingAuthCtx = false;
                                string multisiteLoginName = null;
                                object multisiteUserGroupId = null;
                                ObjectId userProfileId = ObjectId.Empty;
                                bool needsWorkstationLicense;

                                // validate session (implicit-login required vs explicit-login not allowed (and vice versa))
                                // note: we are IN a lock(locker) here!
                                Hashtable authCtx = GetAuthenticationContext(securityContextString);
                                // An existing context means this connection is already logged in,
                                // so the new login is treated as an addition to it or a
                                // replacement of it.
                                if (authCtx != null)
                                {
                                    var currentSessionMode = (AuthenticatedSessionMode) authCtx[AuthenticationProviderKey.AuthenticatedSessionMode];
                                    var requestedSessionMode = Convert(userGroup1.UserGroupType);

                                    // cannot upgrade implicit login to explicit login
                                    if ((currentSessionMode == AuthenticatedSessionMode.Singlesite && requestedSessionMode != AuthenticatedSessionMode.Singlesite) ||
                                        (currentSessionMode != AuthenticatedSessionMode.Singlesite && requestedSessionMode == AuthenticatedSessionMode.Singlesite))
                                    {
                                        // Single-site and the other modes cannot be mixed on one
                                        // connection: current Singlesite with a requested Remote
                                        // fails, and so does the reverse, while Remote followed by
                                        // Multisite continues.
                                        return AuthenticationResult.UserGroupTypeIsNotPermitted;
                                    }

                                    // The same group and login name again is a no-op: it returns
                                    // Ok without new events, and because it returns before the end
                                    // of the method, it also raises no SessionCreated.
                                    if ((Guid) (ObjectId) authCtx[AuthenticationProviderKey.UserGroupId] == userGroup1.Id && GetLoginName(userCredentials1) == (string) authCtx[AuthenticationProviderKey.LoginName])
                                    {
                                        if (logger.IsDebugEnabled)
                                        {
                                            logger.DebugFormat(
                                                "AuthenticationContext for '{0}' has already existed; the user '{1}' is equal to the one in the context. --> No further action necessary.",
                                                securityContextString,
                                                GetLoginName(userCredentials1));
                                        }

                                        return AuthenticationResult.Ok;
                                    }

                                    // Only adding a multisite login to a remote-only session takes
                                    // an extra workstation license; for example, Remote followed
                                    // by Multisite sets this flag, while any other pair leaves it
                                    // false.
                                    needsWorkstationLicense = (currentSessionMode == AuthenticatedSessionMode.Remote) && (requestedSessionMode == AuthenticatedSessionMode.Multisite);

                                    if (logger.IsDebugEnabled)
                                    {
                                        logger.DebugFormat(
                                            "AuthenticationContext for '{0}' has already existed; currentSessionMode: {1}; requestedSessionMode: {2}; needsWorkstationLicense: {3}",
                                            securityContextString,
                                            currentSessionMode,
                                            requestedSessionMode,
                                            needsWorkstationLicense);
                                    }

                                    // special case: new login is mobile-login user while there already exists a remote user
                                    if (requestedSessionMode == AuthenticatedSessionMode.Multisite
                                        && (currentSessionMode == AuthenticatedSessionMode.Remote || currentSessionMode == AuthenticatedSessionMode.MultisiteAndRemote))
                                    {
                                        // The multisite login is merged into the existing context
                                        // rather than replacing it, so the license check here is
                                        // the only gate; the multiple-logon, viewer-mode and
                                        // logon-permission checks below are not run.
                                        if (IsOutOfWorkstationLicenses(applicationType, needsWorkstationLicense, securityContextString))
                                        {
                                            return AuthenticationResult.MaximumConnectionsReached;
                                        }

                                        authCtx[AuthenticationProviderKey.MultisiteUserGroupId] = ObjectRepository.DataObject.GetObjectId(userGroup1);
                                        authCtx[AuthenticationProviderKey.MultisiteLoginName] = userCredentials1.UserName;
                                        if (fep != null)
                                        {
                                            // The profile used later by
                                            // ChangePasswordOfSessionUser in MultisiteAndRemote
                                            // mode is the four-eyes group's when a pair exists,
                                            // otherwise the user group's.
                                            authCtx[AuthenticationProviderKey.MultisiteUserProfileId] = ObjectRepository.DataObject.GetObjectId(fep.FourEyesGroup);
                                        }
                                        else
                                        {
                                            authCtx[AuthenticationProviderKey.MultisiteUserProfileId] = ObjectRepository.DataObject.GetObjectId(userGroup1);
                                        }

                                        authCtx[AuthenticationProviderKey.AuthenticatedSessionMode] = AuthenticatedSessionMode.MultisiteAndRemote;
                                        // The success event is raised on the merged context, but
                                        // no new session context is opened, and the early return
                                        // skips SessionCreated.
                                        OnAuthenticationSuccess(securityContextString, authCtx);
                                        return AuthenticationResult.Ok;
                                    }

                                    // special case: new login is remote-login user while there already exists an active mobile user or mobile and remote user
                                    if (requestedSessionMode == AuthenticatedSessionMode.Remote
                                        && (currentSessionMode == AuthenticatedSessionMode.Multisite || currentSessionMode == AuthenticatedSessionMode.MultisiteAndRemote))
                                    {
                                        // A remote login on top of a multisite login takes the
                                        // normal replace path below; the saved multisite fields
                                        // are written back into the new context afterwards.
                                        updateExistingAuthCtx = true;
                                        multisiteLoginName = (string) authCtx[AuthenticationProviderKey.MultisiteLoginName];
                                        multisiteUserGroupId = authCtx[AuthenticationProviderKey.MultisiteUserGroupId];

                                        var sessionContext = GetSessionContext();
                                        if (sessionContext != null)
                                        {
                                            // The profile id is read from the current session
                                            // context before RemoveAuthenticationContext closes
                                            // it. It stays ObjectId.Empty when no session context
                                            // exists.
                                            userProfileId = (ObjectId) sessionContext[AuthenticationProviderKey.UserProfileId];
                                        }
                                    }
                                }
                                else
                                {
                                    // A first login on this connection needs a workstation license
                                    // unless the group is Remote. For example, a Singlesite
                                    // operator client over a DA WCF id, with 5 licensed sessions
                                    // already open and a limit of 5, is refused.
                                    needsWorkstationLicense = (userGroup1.UserGroupType != UserGroupType.Remote);
                                }

                                // The checks run in a fixed order: multiple logon, then licenses,
                                // then viewer mode. Only a login that passes all three replaces
                                // the old context, so a refusal here leaves the existing session
                                // intact.
                                if (IsMultipleLogonOfOperatorsDenied(applicationType, userCredentials1, Convert(userGroup1.UserGroupType), securityContextString))
                                {
                                    if (!traceAccumulator.AccumulateTrace("MultipleLogonOfOperatorsDenied", TimeSpan.FromMinutes(1), out var denialCount))
                                    {
                                        logger.WarnFormat("authentication failed. MultipleLogonOfOperatorsDenied: {0} (occured {1} times since last trace)", maxConnections, denialCount);
                                    }

                                    authenticationResult = AuthenticationResult.MultipleLogonOfOperatorsDenied;
                                    OnAuthenticationRejected(securityContextString, userCredentials1, authenticationResult);
                                }
                                else if (IsOutOfWorkstationLicenses(applicationType, needsWorkstationLicense, securityContextString))
                                {
                                    if (!traceAccumulator.AccumulateTrace("MaxConnectionsReached", TimeSpan.FromMinutes(1), out var reachedCount))
                                    {
                                        // The logged limit follows the application type:
                                        // maxConnections for operator clients, and the fixed
                                        // config client limit otherwise.
                                        var clientType = applicationType == AuthApplicationType.OperatorClient ? "Maximum" : "Maximum config client";
                                        logger.WarnFormat(
                                            "authentication failed. {0} connections reached: {1} (occured {2} times since last trace)",
                                            clientType,
                                            applicationType == AuthApplicationType.OperatorClient ? maxConnections : MaxConfigClientSessionCount,
                                            reachedCount);
                                    }

                                    authenticationResult = AuthenticationResult.MaximumConnectionsReached;
                                    OnAuthenticationRejected(securityContextString, userCredentials1, authenticationResult);
                                }
                                else if (isInPowerViewerMode && ShallDenyPvcLogin(applicationType, securityContextString))
                                {
                                    // Reached only in viewer mode and only when ShallDenyPvcLogin
                                    // refuses this application type or local process.
                                    authenticationResult = AuthenticationResult.PvcNotAllowed;
                                    OnAuthenticationRejected(securityContextString, userCredentials1, authenticationResult);
                                }
                                else
                                {
                                    // The old context and session are dropped before the
                                    // permission check, so a login that fails from here on leaves
                                    // the connection without any context.
                                    RemoveAuthenticationContext(securityContextString);

                                    // fourEyesPairGroup is null unless four-eyes was requested and
                                    // a pair was found, so logon permission is checked on the
                                    // pair's group when there is one, otherwise on the user's own
                                    // group.
                                    CoreDataUserGroup userGroupFinal = fourEyesPairGroup ?? userGroup1;

                                    if (!AuthenticationHelper.CheckLogonPermissionOfUserGroupForApplicationType(userGroupFinal, applicationType, broker))
                                    {
                                        logger.Info(AuthenticationHelper.GetLogMessageForMissingLogonPermission(userGroupFinal, applicationType, userCredentials1, userCredentials2));

                                        authenticationResult = AuthenticationResult.MissingLogonPermission;
                                        OnAuthenticationRejected(securityContextString, userCredentials1, authenticationResult);
                                    }
                                    else
                                    {
                                        // The new context is stored under GetSecurityContext,
                                        // which on this thread is the same string as
                                        // securityContextString. The second user's name and group
                                        // default to empty strings for single-user logins.
                                        CreateAuthenticationContext(userCredentials1, applicationType, userGroup1, ldapUser, fep, userCredentials2 != null ? userCredentials2.UserName : "", userGroup2 != null ? userGroup2.DisplayName : "");
                                        // CreateSession validates the effective permission group
                                        // against the application type and its logon schedule,
                                        // opens the session context and raises the success event.
                                        authenticationResult = CreateSession(securityContextString, applicationType);
                                        if (authenticationResult == AuthenticationResult.Ok)
                                        {
                                            if (fourEyes && userCredentials2 != null)
                                            {
                                                var message = !ldapUser
                                                                  ? "Users '{2}\\{0}, {1}' {3} [{4}] successfully logged in."
                                                                  : "Users '{2}\\{0}, {1}' {3} [{4}] successfully logged in (using LDAP authentication).";
                                                logger.InfoFormat(message, userCredentials1.UserName, userCredentials2.UserName, GetNetworkAddress(), securityContextString, applicationType);
                                            }
                                            else
                                            {
                                                var message = !ldapUser ? "User '{1}\\{0}' {2} [{3}] successfully logged in." : "User '{1}\\{0}' {2} [{3}] successfully logged in (using LDAP authentication).";
                                                logger.InfoFormat(message, userCredentials1.UserName, GetNetworkAddress(), securityContextString, applicationType);
                                            }
                                        }
                                        else
                                        {
                                            // The context just created is removed again, so a
                                            // refused session leaves no authentication context
                                            // behind.
                                            OnAuthenticationRejected(securityContextString, userCredentials1, authenticationResult);
                                            RemoveAuthenticationContext(securityContextString);

                                            logger.WarnFormat("User '{1}\\{0}'login failed from client - unable to create session!", userCredentials1.UserName, GetNetworkAddress());
                                        }

                                        // Writes the saved multisite login back into the rebuilt
                                        // context and marks it MultisiteAndRemote, so the remote
                                        // login joins the mobile one instead of ending it.
                                        if (updateExistingAuthCtx)
                                        {
                                            Hashtable authCtxNew = GetAuthenticationContext(securityContextString);
                                            authCtxNew[AuthenticationProviderKey.AuthenticatedSessionMode] = AuthenticatedSessionMode.MultisiteAndRemote;
                                            // The multisite ids are copied only when a multisite
                                            // login name was saved; the profile id below is
                                            // written in every case.
                                            if (!string.IsNullOrEmpty(multisiteLoginName))
                                            {
                                                authCtxNew[AuthenticationProviderKey.MultisiteUserGroupId] = multisiteUserGroupId;
                                                authCtxNew[AuthenticationProviderKey.MultisiteLoginName] = multisiteLoginName;
                                            }

                                            authCtxNew[AuthenticationProviderKey.MultisiteUserProfileId] = userProfileId;
                                        }
                                    }
                                }

                                break;
                            // Each credential failure is logged at info level with the user name
                            // and reported to rejection subscribers; no context is changed.
                            case AuthenticationResult.WrongUserOrPassword:
                                logger.Info("user authentication failed. wrong user name or password: " + userCredentials1.UserName);
                                OnAuthenticationRejected(securityContextString, userCredentials1, authenticationResult);
                                break;
                            case AuthenticationResult.WrongPasswordDisabled:
                                logger.Info("User authentication failed. Wrong password too many times: " + userCredentials1.UserName);
                                OnAuthenticationRejected(securityContextString, userCredentials1, authenticationResult);
                                break;
                            case AuthenticationResult.AccountIsDisabled:
                                logger.Info("User authentication failed. Account is disabled: " + userCredentials1.UserName);
                                OnAuthenticationRejected(securityContextString, userCredentials1, authenticationResult);
                                break;
                            // Repeated license failures within a minute produce a single warning
                            // with the count reported by AccumulateTrace.
                            case AuthenticationResult.LicenseFeatureFailure:
                                if (!traceAccumulator.AccumulateTrace("LicenseFeatureFailure", TimeSpan.FromMinutes(1), out var failureCount))
                                {
                                    logger.WarnFormat("authentication failed. License feature failure (occured {0} times since last trace)!", failureCount);
                                }

                                OnAuthenticationRejected(securityContextString, userCredentials1, authenticationResult);
                                break;
                            // No rejection event is raised for these two results; only the group
                            // is returned to the caller.
                            case AuthenticationResult.GroupHasNoWindowsAccount:
                            case AuthenticationResult.WrongExpirationDate:
                                // setting firstUserGroup will trigger PermissionDeniedException
                                firstUserGroup = userGroup1;
                                break;
                            case AuthenticationResult.MustChangePassword:
                                logger.Info("User must change password: " + userCredentials1.UserName);
                                OnAuthenticationRejected(securityContextString, userCredentials1, authenticationResult);
                                break;
                            case AuthenticationResult.PasswordHasExpired:
                                logger.Info("User password has expired: " + userCredentials1.UserName);
                                OnAuthenticationRejected(securityContextString, userCredentials1, authenticationResult);
                                break;
                            // Any other result throws, and the catch below turns that into
                            // InternalServerError.
                            default:
                                throw new ArgumentOutOfRangeException(string.Format("PerformAuthenticate returned \"{0}\" - only Ok, WrongUserOrPassword, LicenseFeatureFailure expected.", authenticationResult));
                        }
                    }
                    else
                    {
                        // Logout: the removal event sees the context before it is dropped. Both
                        // run even when no context exists, and the result None triggers
                        // SessionShutdown below.
                        OnAuthenticationRemoved(securityContextString, GetAuthenticationContext(securityContextString));
                        RemoveAuthenticationContext(securityContextString);
                        authenticationResult = AuthenticationResult.None;
                    }
                }
            }
            catch (Exception ex)
            {
                // The lock statement has already released locker here, so an exception never
                // leaves other logins blocked.
                logger.Error($"Unexpected \"{ex.GetType().Name}\" caught:", ex);
                return AuthenticationResult.InternalServerError;
            }

            // SessionCreated is raised outside the lock and only at the end of a login that
            // reaches this point; the early returns inside the lock, the no-op and the multisite
            // merge among them, skip it.
            if (authenticationResult == AuthenticationResult.Ok && credentials1 != null)
            {
                OnSessionCreated(GetSecurityContext());
            }

            // Shutdown observers are only told about explicit logouts, not about failed logins.
            if (authenticationResult == AuthenticationResult.None && credentials1 == null)
            {
                OnSessionShutdown(GetSecurityContext());
            }

            // The count call exists only for its debug log line.
            if (logger.IsDebugEnabled)
            {
                GetCountLicensedClientConnections();
            }

            return authenticationResult;
        }

        /// <summary>
        /// Returns true when "Deny multiple logon of operators" is set and another qualifying
        /// session already holds the same login name in the same session mode. The name comparison
        /// ignores case, so "Alice" is refused while "alice" is logged in as Singlesite, but
        /// allowed when the existing session is Remote. Only sessions that
        /// CheckSessionForMultipleLogon accepts, on both sides, are compared.
        /// </summary>
        private bool IsMultipleLogonOfOperatorsDenied(AuthApplicationType applicationType, UserCredentials credentials, AuthenticatedSessionMode sessionMode, string securityContextString)
        {
            if (CheckSessionForMultipleLogon(applicationType, securityContextString))
            {
                // consult User Management option "Deny multiple logon of operators"
                var systemSettings = broker[typeof(SystemSettingsDataObject)].GetFirst<SystemSettingsDataObject>();
                if (!systemSettings.MultipleLogonOfOperatorsDenied)
                    return false;

                // For remote group credentials the login name is LoginUserName, which matches what
                // CreateAuthenticationContext stored under LoginName.
                var loginName = GetLoginName(credentials);
                var securityContexts = authenticationContextManager.GetSecurityContexts(multipleLogonApplicationTypes);
                foreach (var securityContext in securityContexts)
                {
                    Hashtable authContext = GetAuthenticationContext(securityContext);
                    // Contexts without a login name, such as the LOCAL seed, are skipped, and so
                    // are existing sessions of types or channels that are not subject to the rule.
                    if (authContext != null && authContext[AuthenticationProviderKey.LoginName] != null && CheckSessionForMultipleLogon((AuthApplicationType) authContext[ApplicationTypeKey], securityContext))
                    {
                        // "ignore" sessions of different type (i.e. implicit-login sessions should not block explicit-login)
                        var currentSessionMode = (AuthenticatedSessionMode) authContext[AuthenticationProviderKey.AuthenticatedSessionMode];
                        if (currentSessionMode == sessionMode)
                            if (authContext[AuthenticationProviderKey.LoginName].ToString().Equals(loginName, StringComparison.OrdinalIgnoreCase))
                                return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Decides which sessions are subject to the multiple-logon rule. Operator client, NVR
        /// operator client, D4 and workstation app logins count only over DA WCF ids; SDK logins
        /// count only over ids that are not WCF at all. For example, an SDK login over a WCF id is
        /// never blocked and never blocks.
        /// </summary>
        private static bool CheckSessionForMultipleLogon(AuthApplicationType applicationType, string securityContextString)
        {
            if (applicationType == AuthApplicationType.OperatorClient ||
                applicationType == AuthApplicationType.NvrOperatorClient ||
                applicationType == AuthApplicationType.D4 ||
                applicationType == AuthApplicationType.WorkstationAppClient)
            {
                if (IsDaWcfSessionId(securityContextString))
                {
                    return true;
                }
            }

            if (applicationType == AuthApplicationType.SDK)
            {
                return !IsWcfSessionId(securityContextString);
            }

            return false;
        }

        /// <summary>
        /// Plain credential probe without license checks, contexts or events. LDAP is tried only
        /// when the local attempt found no user group; a local group with a wrong password does not
        /// fall back to LDAP.
        /// </summary>
        public bool TryAuthenticate(UserCredentials credentials)
        {
            UserDataObject user;
            CoreDataUserGroup userGroup;
            AuthenticationResult error;
            // Try for local authentication
            if (AuthenticationHelper.TryLocalAuthenticate(AuthenticationMode.Named, credentials, broker, userProfileCache, out user, out userGroup, out error))
            {
                return true;
            }

            // If local authentication failed and user tries to login using LDAP
            if (userGroup == null)
            {
                // Try for Ldap authentication
                if (AuthenticationHelper.TryLdapAuthenticate(credentials, broker, ldap, out _))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Credential and license check that also reports who the user is, without creating a
        /// context. The details are built even when the result is a failure, from whatever
        /// PerformAuthenticate resolved; missing parts become empty GUIDs and strings.
        /// </summary>
        public AuthenticationResult TryAuthenticate(AuthenticationMode authenticationMode, UserCredentials credentials1, UserCredentials credentials2, AuthApplicationType appType, out UserDetails userDetails)
        {
            lock (locker)
            {
                if (!authenticationEnabled)
                {
                    userDetails = new UserDetails(Guid.Empty,
                        string.Empty,
                        Guid.Empty,
                        string.Empty,
                        false,
                        Guid.Empty,
                        Guid.Empty,
                        false);
                    return AuthenticationResult.AuthenticationDisabled;
                }
                bool ldapUser;
                FourEyesPair fourEyesPair;
                UserDataObject user;
                CoreDataUserGroup userGroup, userGroup2;
                AuthenticationResult result = PerformAuthenticate(authenticationMode, credentials1, credentials2, appType, credentials2 != null, out user, out userGroup, out ldapUser, out fourEyesPair, out userGroup2);

                UserProfileDataObject userProfileDO =
                    user != null ? user.UserProfile : null;
                // The effective group is the four-eyes group when a pair was resolved, otherwise
                // the user's own group.
                CoreDataUserGroup effdUserGroupDO =
                    fourEyesPair != null ? fourEyesPair.FourEyesGroup : userGroup;

                // Determines whether this user is an Administrator.
                bool isAdmin = userGroup is UserGroupAdminDataObject;
                userDetails = new UserDetails(
                        user != null ? user.Id : Guid.Empty,
                        user != null ? user.LoginName : string.Empty,
                        userGroup != null ? userGroup.Id : Guid.Empty,
                        userGroup != null ? userGroup.DisplayName : string.Empty,
                        ldapUser,
                        userProfileDO != null ? userProfileDO.Id : Guid.Empty,
                        effdUserGroupDO != null ? effdUserGroupDO.Id : Guid.Empty,
                        isAdmin);

                return result;
            }
        }

        /// <summary>
        /// Changes the password of the user logged in on the calling security context. LOCAL and
        /// LDAP users are refused. The permission group, which is the four-eyes group when there is
        /// one, decides the permissions. The profile comes from the multisite entry in combined
        /// mode and from the session context otherwise.
        /// </summary>
        public ChangePasswordResult ChangePasswordOfSessionUser(string oldPassword, string newPassword)
        {
            var ctx = GetSecurityContext();
            if (ctx == "LOCAL")
            {
                logger.ErrorFormat("Cannot change password because the current security context does not belong to a user session.");
                return ChangePasswordResult.InternalError;
            }

            var authContext = GetAuthenticationContext(ctx);
            if (authContext == null)
            {
                logger.ErrorFormat("Could not find an authentication context for the current security-context {0}.", ctx);
                return ChangePasswordResult.InternalError;
            }

            var loginName = (string) authContext[AuthenticationProviderKey.LoginName];
            var common = (string) authContext[AuthenticationProviderKey.LoginNameUserGroup];

            if (authContext.ContainsKey(AuthenticationProviderKey.LdapGroup))
            {
                logger.WarnFormat("Cannot change password for user {0} because he/she belongs to LDAP group \"{1}\".", loginName, common);
                return ChangePasswordResult.LdapUser;
            }

            logger.DebugFormat("The current security context belongs to user {0} from user goup \"{1}\".", loginName, common);

            var pgo = authContext[AuthenticationProviderKey.PermissionGroupId];
            if (!(pgo is ObjectId))
            {
                logger.ErrorFormat("The authentication context does not contain a PermissionGroupId for user {0}.", loginName);
                return ChangePasswordResult.InternalError;
            }

            var permissionGroupId = (ObjectId) pgo;

            var authenticatedSessionMode = (AuthenticatedSessionMode) authContext[AuthenticationProviderKey.AuthenticatedSessionMode];

            ObjectId upo2;
            // In MultisiteAndRemote mode the session context belongs to the remote login, so the
            // multisite user's profile is taken from the authentication context instead.
            if (authenticatedSessionMode == AuthenticatedSessionMode.MultisiteAndRemote)
            {
                upo2 = (ObjectId) authContext[AuthenticationProviderKey.MultisiteUserProfileId];
            }
            else
            {
                var sessionContext = GetSessionContext();
                if (sessionContext == null)
                {
                    return ChangePasswordResult.InternalError;
                }

                upo2 = (ObjectId) sessionContext[AuthenticationProviderKey.UserProfileId];
            }

            // A context rebuilt without any session context stores an empty profile id, which
            // counts as no profile here.
            if (upo2 == ObjectId.Null)
            {
                logger.ErrorFormat("The session context does contain a valid UserProfileId for user {0}.", loginName);
                return ChangePasswordResult.InternalError;
            }

            var userProfileId = (Guid) upo2;

            // Both ObjectIds are converted to Guids for the shared change routine.
            return ChangePasswordOfUser(loginName, userProfileId, (Guid) permissionGroupId, oldPassword, newPassword);
        }

        /// <summary>
        /// Sessionless change by login name. Missing credentials or an empty name give
        /// InternalError. An unknown login name gives the same WrongOldPassword result, and the
        /// same rejection event, as a wrong old password.
        /// </summary>
        public ChangePasswordResult ChangePassword(PasswordUserCredentials oldCredentials, PasswordUserCredentials newCredentials)
        {
            if (oldCredentials == null)
            {
                return ChangePasswordResult.InternalError;
            }

            if (newCredentials == null)
            {
                return ChangePasswordResult.InternalError;
            }

            if (string.IsNullOrEmpty(oldCredentials.UserName))
            {
                return ChangePasswordResult.InternalError;
            }

            var user = broker[typeof(UserDataObject)].Filter("LoginName", oldCredentials.UserName).GetFirst() as UserDataObject;

            if (user == null)
            {
                logger.DebugFormat("ChangePassword was called with wrong login name or password\"{0}\".", oldCredentials.UserName);
                OnAuthenticationRejected(GetSecurityContext(), oldCredentials, AuthenticationResult.WrongUserOrPassword);
                return ChangePasswordResult.WrongOldPassword;
            }

            if (user.UserProfile == null)
            {
                var message = string.Format("UserProfileDataObject (returned by CurrentBroker) for user \"{0}\" is null.", user.LoginName);
                logger.Error(message);
                return ChangePasswordResult.InternalError;
            }

            SecuritySettingsDataObject securitySettings;

            // The group's settings are only checked for presence here; ChangePasswordOfUser reads
            // them again from the group it looks up.
            if (user.UserGroup is UserGroupBaseDataObject usrGrp)
            {
                securitySettings = usrGrp.SecuritySettings;

                if (securitySettings == null)
                {
                    var message = string.Format("ChangePassword for user \"{0}\": property SecuritySettings of UserGroup \"{1}\" is null.", user.LoginName, usrGrp.DisplayName);
                    logger.Error(message);
                    return ChangePasswordResult.InternalError;
                }
            }
            else
            {
                var message = string.Format("ChangePassword for user \"{0}\": property UserGroup of UserDataObject is null.", user.LoginName);
                logger.Error(message);
                return ChangePasswordResult.InternalError;
            }

            return ChangePasswordOfUser(user.LoginName, user.UserProfile.Id, user.UserGroup.Id, oldCredentials.Password, newCredentials.Password);
        }

        /// <summary>
        /// Shared password change. Remote groups are refused, and groups other than admin groups
        /// need a directive that allows the change. The import state is checked next, and then the
        /// account state, the old password and the lockout counter. The new password is written
        /// only after the complexity validator accepts it.
        /// </summary>
        public ChangePasswordResult ChangePasswordOfUser(string loginName, Guid userProfileId, Guid permissionGroupId, string oldPassword, string newPassword)
        {
            var usrGrpBase = broker.GetObjectById<UserGroupBaseDataObject>(permissionGroupId);
            if (usrGrpBase == null)
            {
                logger.ErrorFormat("Could not find UserGroupBaseDataObject for PermissionGroupId {0} of user {1}.", permissionGroupId, loginName);
                return ChangePasswordResult.InternalError;
            }

            if (usrGrpBase.UserGroupType == UserGroupType.Remote)
            {
                logger.WarnFormat("User {0} has no permission for password-change because he/she is logged on via remote-access group \"{1}\".", loginName, usrGrpBase.DisplayName);
                return ChangePasswordResult.RemoteAccessUserGroup;
            }

            // Admin groups skip the directive lookup, so their users may always change their
            // password here.
            if (!(usrGrpBase is UserGroupAdminDataObject))
            {
                var usrGrpDir = broker[typeof(UserGroupDirectiveObject)].Filter("Target", usrGrpBase).GetFirst() as UserGroupDirectiveObject;

                if (usrGrpDir == null)
                {
                    logger.ErrorFormat("Cannot find UserGroupDirectiveObject for UserGroup with Id={0} and DisplayName=\"{1}\".", usrGrpBase.Id, usrGrpBase.DisplayName);
                    return ChangePasswordResult.InternalError;
                }

                if (!usrGrpDir.ChangePassword)
                {
                    logger.WarnFormat("User {0}, logged on with permission group \"{1}\", has no permission to change his password.", loginName, usrGrpBase.DisplayName);
                    return ChangePasswordResult.InsufficientPermission;
                }
            }

            // The temporary broker gives the activation check and the password validator their own
            // transaction apart from the shared broker; both are disposed when the using blocks
            // end.
            using (var tempBroker = new ObjectBroker(elementProviderFactory))
            {
                using (tempBroker.Transaction.Begin())
                {
                    var activationState = tempBroker[typeof(ActivationState)].GetFirst<ActivationState>();
                    var importedButNotActivated = (activationState != null) && (activationState.ConfigImportedButNotYetActivated);
                    // While an imported configuration is waiting for activation, every password
                    // change is refused.
                    if (importedButNotActivated)
                    {
                        logger.WarnFormat("Cannot change passwords because ActivationState.ConfigImportedButNotYetActivated is true.");
                        return ChangePasswordResult.InternalError;
                    }

                    IUserProfileCacheEntry userProfileEntry = userProfileCache.GetUserProfile(userProfileId);
                    if (userProfileEntry == null)
                    {
                        logger.WarnFormat("Could not find UserProfileDataObject with Id={0} for user {1}.", userProfileId, loginName);
                        return ChangePasswordResult.InternalError;
                    }

                    SecuritySettingsDataObject securitySettings = usrGrpBase.SecuritySettings;
                    if (securitySettings == null)
                    {
                        logger.WarnFormat("Could not find SecuritySettingsDataObject with Id={0} for user {1}.", userProfileId, loginName);
                        return ChangePasswordResult.InternalError;
                    }

                    // The account state, the counter update and the write run under locker, so
                    // they cannot interleave with a login that reads the same profile.
                    lock (locker)
                    {
                        if (!userProfileEntry.AccountEnabled)
                        {
                            logger.InfoFormat("ChangePassword fails - account for user \"{0}\" is disabled.", loginName);
                            OnAuthenticationRejected(GetSecurityContext(), new PasswordUserCredentials(loginName, oldPassword), AuthenticationResult.AccountIsDisabled);
                            return ChangePasswordResult.AccountIsDisabled;
                        }

                        if (!AuthenticationHelper.PasswordMatches(oldPassword, userProfileEntry))
                        {
                            var result = ChangePasswordResult.WrongOldPassword;

                            // With lockout enabled, each wrong old password raises the counter.
                            // For example, with a counter of 2 and a threshold of 3, the new value
                            // 3 reaches the threshold, so the account is deactivated and
                            // AccountLocked is returned; with a counter of 0, the counter becomes
                            // 1 and WrongOldPassword is returned.
                            if (securitySettings.AccountLockoutThresholdEnabled)
                            {
                                logger.InfoFormat("ChangePassword fails - old password supplied for user \"{0}\" is wrong; WrongPasswordCounter={1}.", loginName, userProfileEntry.WrongPasswordCounter);
                                // The counter is stored as a short, so the incremented value is
                                // cast back.
                                var now = (short)(userProfileEntry.WrongPasswordCounter + 1);

                                if (now >= securitySettings.AccountLockoutThreshold)
                                {
                                    logger.InfoFormat("ChangePassword fails - disabling account of user \"{0}\" because WrongPasswordCounter >= AccountLockoutThreshold (={1}).", loginName, securitySettings.AccountLockoutThreshold);
                                    userProfileCache.TryDeactivateUser(userProfileEntry);
                                    result = ChangePasswordResult.AccountLocked;
                                }
                                else
                                {
                                    userProfileCache.TrySetWrongPasswordCounter(userProfileEntry, now);
                                }
                            }
                            else
                            {
                                logger.WarnFormat("Rejecting change-password request because the old password for user {0} is incorrect.", loginName);
                            }

                            // Rejection subscribers see WrongUserOrPassword for a plain wrong
                            // password and WrongPasswordDisabled when this attempt locked the
                            // account.
                            OnAuthenticationRejected(GetSecurityContext(), new PasswordUserCredentials(loginName, oldPassword),
                                                     result == ChangePasswordResult.WrongOldPassword ? AuthenticationResult.WrongUserOrPassword : AuthenticationResult.WrongPasswordDisabled);
                            return result;
                        }

                        // The validator needs the profile as a repository ObjectId, built from the
                        // profile Guid bytes and the class code of UserProfileDataObject, so it
                        // can look up the password history.
                        var userProfileObjectId = new ObjectId(userProfileEntry.ProfileId.ToByteArray(), TypeManager.GetClassCode(typeof(UserProfileDataObject)));
                        var newPasswordComplexityCheckResult =
                            passwordComplexityValidator.ValidateWithSecuritySettings(securitySettings, newPassword, PasswordUtility.EncryptPasswordMd5(oldPassword), tempBroker, userProfileObjectId, elementProviderFactory);

                        // Each state listed here refuses the change with its matching result; any
                        // state not listed reaches the default branch, which writes the new
                        // password.
                        switch (newPasswordComplexityCheckResult.CheckState)
                        {
                            case PasswordComplexityCheckState.UsesCharacterClassesNotAllowed:
                            case PasswordComplexityCheckState.HasSufficientComplexity:
                            case PasswordComplexityCheckState.UsesDigitsNotAllowed:
                                {
                                    logger.WarnFormat("Rejecting change-password request for user {0} because the new password is not complex enough.", loginName);
                                    return ChangePasswordResult.NewPasswordTooWeak;
                                }

                            case PasswordComplexityCheckState.HasCorrectLength:
                                {
                                    logger.WarnFormat("Rejecting change-password request for user {0} because the new password is too short.", loginName);
                                    return ChangePasswordResult.NewPasswordTooShort;
                                }

                            case PasswordComplexityCheckState.IsNotUsed:
                                {
                                    logger.DebugFormat("ChangePassword fails - new password supplied for user \"{0}\" was used already.", loginName);
                                    return ChangePasswordResult.NewPasswordUsedTooRecently;
                                }

                            default:
                                {
                                    // The cache write can fail, for example when the user was
                                    // removed meanwhile, and that is reported as InternalError.
                                    if (userProfileCache.TryChangePassword(userProfileEntry, newPassword))
                                    {
                                        logger.InfoFormat("Changed password for user {0}.", loginName);
                                        return ChangePasswordResult.Ok;
                                    }

                                    logger.WarnFormat("Changed password filed for user {0}. Possible reason - user was removed in ConfigClient.", loginName);
                                    return ChangePasswordResult.InternalError;
                                }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Change by login name and plain passwords. A known user goes to ChangePasswordOfUser with
        /// the user's own group as the permission group; an unknown name is reported as a wrong old
        /// password.
        /// </summary>
        public ChangePasswordResult ChangePassword(string userName, string oldPassword, string newPassword)
        {
            var user = broker[typeof(UserDataObject)].Filter("LoginName", userName).GetFirst() as UserDataObject;

            if (user != null)
            {
                return ChangePasswordOfUser(userName, user.UserProfile.Id, user.UserGroup.Id, oldPassword, newPassword);
            }

            OnAuthenticationRejected(GetSecurityContext(), new PasswordUserCredentials(userName, oldPassword), AuthenticationResult.WrongUserOrPassword);
            return ChangePasswordResult.WrongOldPassword;
        }

        public bool IsAuthenticationValid(string userName, bool isRemoteUserGroup)
        {
            return AuthenticationHelper.IsAuthenticationValid(userName, isRemoteUserGroup, broker, userProfileCache);
        }

        protected void RemoveInvalidSessionContexts()
        {
            RemoveInvalidSessionContexts(null);
        }

        /// <summary>
        /// Removes every context whose channel session is no longer known. Removal goes through
        /// RemoveSession, so the removal and shutdown events fire for each stale context.
        /// </summary>
        protected void RemoveInvalidSessionContexts(HostInformation hostInformation)
        {
            lock (locker)
            {
                var knownGenuineChannelSessions = GetKnownSecurityContexts(hostInformation);
                var invalidSessions = GetInvalidSessions(knownGenuineChannelSessions);
                RemoveSession(invalidSessions);
            }
        }

        /// <summary>
        /// Returns the context keys that are not LOCAL, do not start with "KEYBOARD", are not WCF
        /// ids and are missing from the known list. A null list removes nothing, while an empty
        /// list marks every such key; for example, a key "abc" missing from ["xyz"] is returned.
        /// </summary>
        private ArrayList GetInvalidSessions(ArrayList knownGenuineChannelSessions)
        {
            var invalidSessions = new ArrayList();
            if (knownGenuineChannelSessions != null)
            {
                var securityContexts = authenticationContextManager.SecurityContextKeys();
                foreach (string securityContext in securityContexts)
                {
                    if (securityContext != "LOCAL" && !securityContext.StartsWith("KEYBOARD") && !IsWcfSessionId(securityContext) && !knownGenuineChannelSessions.Generic<object>().ReadOnly().Contains(securityContext))
                    {
                        logger.InfoFormat("Removing security context '{0}' (which is no longer associated with a GC session).", securityContext);
                        invalidSessions.Add(securityContext);
                    }
                }
            }

            return invalidSessions;
        }

        /// <summary>
        /// The base returns an empty list rather than null, so with this implementation every
        /// context outside the kept groups is pruned at the start of each login.
        /// </summary>
        protected virtual ArrayList GetKnownSecurityContexts(HostInformation hostInformation)
        {
            return new ArrayList();
        }

        private void RemoveSession(IEnumerable securityContextList)
        {
            foreach (var securityContext in securityContextList)
            {
                RemoveSession(securityContext);
            }
        }

        /// <summary>
        /// Runs the credential check in AuthenticationHelper and then, for Ok,
        /// GroupHasNoWindowsAccount and WrongExpirationDate, the license check. A failed license
        /// check turns any of those into LicenseFeatureFailure; every other result passes through
        /// unchanged. All out values are reset first, so a caller sees nulls when the helper
        /// resolves nothing.
        /// </summary>
        private AuthenticationResult PerformAuthenticate(AuthenticationMode authenticationMode, UserCredentials credentials1, UserCredentials credentials2, AuthApplicationType applicationType, bool fourEyes, out UserDataObject user, out CoreDataUserGroup userGroup1, out bool ldapUser, out FourEyesPair fourEyesPair, out CoreDataUserGroup userGroup2)
        {
            user = null;
            userGroup1 = null;
            ldapUser = false;
            fourEyesPair = null;
            userGroup2 = null;

            AuthenticationResult authenticationResult;
            lock (locker)
            {
                authenticationResult = AuthenticationHelper.PerformAuthenticate(authenticationMode, credentials1, credentials2, fourEyes, ldap, broker, userProfileCache, out user, out userGroup1, out ldapUser, out fourEyesPair, out userGroup2);

                switch (authenticationResult)
                {
                    case AuthenticationResult.Ok:
                    case AuthenticationResult.GroupHasNoWindowsAccount:
                    case AuthenticationResult.WrongExpirationDate:
                        if (!FeatureSupportCheck(applicationType, userGroup1.UserGroupType))
                        {
                            authenticationResult = AuthenticationResult.LicenseFeatureFailure;
                        }

                        break;

                }

            }

            return authenticationResult;
        }

        /// <summary>
        /// Builds the authentication context for the current security context. The permission group
        /// starts out as the user's group and is overwritten by the four-eyes group when a pair
        /// exists. Multisite logins also record their multisite group and name, and LDAP logins
        /// record the LdapGroup key, whose presence ChangePasswordOfSessionUser and UserLogout
        /// test.
        /// </summary>
        private void CreateAuthenticationContext(UserCredentials credentials, AuthApplicationType applicationType, CoreDataUserGroup userGroup, bool ldapUser, FourEyesPair fep, string userName2, string userGrpName2)
        {
            Hashtable authContext = authenticationContextManager.CreateAuthenticationContext(applicationType, Convert(userGroup.UserGroupType), GetSecurityContext());
            // Hashtable.Add throws when the key already exists, so these lines rely on the manager
            // returning a hashtable without these keys.
            authContext.Add(AuthenticationProviderKey.UserGroupId, ObjectRepository.DataObject.GetObjectId(userGroup));
            authContext.Add(AuthenticationProviderKey.UserGroupType, userGroup.GetType());

            // Initially the user group is the effective permission group
            authContext[AuthenticationProviderKey.PermissionGroupId] = authContext[AuthenticationProviderKey.UserGroupId];
            authContext[AuthenticationProviderKey.PermissionGroupType] = authContext[AuthenticationProviderKey.UserGroupType];

            authContext[AuthenticationProviderKey.IsSilentAuthentication] = credentials.SilentAuthentication;
            authContext[AuthenticationProviderKey.NetworkAddress] = GetNetworkAddress();
            // For remote group credentials the stored login name is LoginUserName rather than
            // UserName, so the multiple-logon scan and the no-op test compare the same value.
            authContext[AuthenticationProviderKey.LoginName] = GetLoginName(credentials);

            // set implicit-login multisite session information (allow "double-login" during operation)
            if ((AuthenticatedSessionMode) authContext[AuthenticationProviderKey.AuthenticatedSessionMode] == AuthenticatedSessionMode.Multisite)
            {
                authContext[AuthenticationProviderKey.MultisiteUserGroupId] = ObjectRepository.DataObject.GetObjectId(userGroup);
                authContext[AuthenticationProviderKey.MultisiteLoginName] = credentials.UserName;
            }

            if (ldapUser && userGroup is UserGroupDataObject)
            {
                var userGroupDataObject = userGroup as UserGroupDataObject;
                authContext.Add(AuthenticationProviderKey.LoginNameUserGroup, userGroupDataObject.DisplayName);
                authContext.Add(AuthenticationProviderKey.LdapGroup, userGroupDataObject.LdapUserGroup);
            }
            else
            {
                authContext.Add(AuthenticationProviderKey.LoginNameUserGroup, userGroup.DisplayName);
            }

            if (fep != null)
            {
                authContext[AuthenticationProviderKey.PermissionGroupId] = ObjectRepository.DataObject.GetObjectId(fep.FourEyesGroup);
                authContext[AuthenticationProviderKey.PermissionGroupType] = fep.FourEyesGroup.GetType();

                authContext[AuthenticationProviderKey.DualUser2GroupName] = userGrpName2;
                authContext[AuthenticationProviderKey.DualUser2UserName] = userName2;
                authContext[AuthenticationProviderKey.FourEyesGroup] = fep.FourEyesGroup.DisplayName;
            }
        }

        /// <summary>
        /// Remote group credentials carry the actual login in LoginUserName; every other credential
        /// type uses UserName.
        /// </summary>
        private static string GetLoginName(UserCredentials userCredentials)
        {
            var rugCreds = userCredentials as RemoteUserGroupCredentials;
            if (rugCreds != null)
            {
                return rugCreds.LoginUserName;
            }

            return userCredentials.UserName;
        }

        /// <summary>
        /// Returns the remote IP address of the current channel message as text. It returns an
        /// empty string when there is no current message or host, or when the endpoint is not an IP
        /// endpoint with an address.
        /// </summary>
        private static string GetNetworkAddress()
        {
            var hostInformation = GenuineUtility.CurrentRemoteHost;

            if (GenuineUtility.CurrentMessage == null || hostInformation == null)
            {
                return string.Empty;
            }
            if (!(hostInformation.PhysicalAddress is IPEndPoint remoteEndpoint))
            {
                return string.Empty;
            }
            if (remoteEndpoint.Address == null)
            {
                return string.Empty;
            }

            return remoteEndpoint.Address.ToString();
        }

        /// <summary>
        /// Maps group types to session modes one to one; any type not listed is treated as
        /// Singlesite.
        /// </summary>
        private static AuthenticatedSessionMode Convert(UserGroupType typeOfGroupDataObject)
        {
            switch (typeOfGroupDataObject)
            {
                case UserGroupType.Multisite:
                    return AuthenticatedSessionMode.Multisite;

                case UserGroupType.Remote:
                    return AuthenticatedSessionMode.Remote;

                case UserGroupType.Singlesite:
                default:
                    return AuthenticatedSessionMode.Singlesite;
            }
        }

        /// <summary>
        /// Validates the context already stored for this security context and opens its session.
        /// The effective permission group must be permitted for the application type and have an
        /// active logon schedule. A provider that refuses to open the session is reported as
        /// MaximumConnectionsReached.
        /// </summary>
        private AuthenticationResult CreateSession(string securityContext, AuthApplicationType appType)
        {
            Hashtable authCtx = GetAuthenticationContext(securityContext);
            var permissionGroupId = (ObjectId) authCtx[AuthenticationProviderKey.PermissionGroupId];
            var permissionGroup = (UserGroupBaseDataObject) broker.GetObjectById(permissionGroupId);
            if (!IsUserGroupTypePermitted(permissionGroup, appType))
            {
                string loginName = (string) authCtx[AuthenticationProviderKey.LoginName];
                logger.Info("Login failed for user '" + loginName + "' with effective permission group '" + permissionGroup.DisplayName + "' - " + string.Format("{0} is not permitted for '{1}' user groups.", appType, permissionGroup.UserGroupType));
                return AuthenticationResult.UserGroupTypeIsNotPermitted;
            }

            if (!IsLoginTaskScheduleActive(permissionGroup, appType))
            {
                logger.Info("Login failed: Inactive task schedule for user: " + (string) authCtx[AuthenticationProviderKey.LoginName]);
                return AuthenticationResult.TaskScheduleIsNotActive;
            }

            // The context is passed to the session provider as the authentication context of the
            // session.
            if (!CreateSessionContext(securityContext, GetAuthenticationContext(securityContext), appType))
            {
                logger.ErrorFormat("Strange situation, could not create session! SecurityContext \"{0}\", appType {1}", securityContext, appType);
                return AuthenticationResult.MaximumConnectionsReached;
            }

            OnAuthenticationSuccess(securityContext, GetAuthenticationContext(securityContext));
            return AuthenticationResult.Ok;
        }

        /// <summary>
        /// Filters the success and removal events. Null input and a missing or unparsable
        /// application type are suppressed. DA WCF ids and SDK logins over WCF ids are always
        /// reported, and other WCF ids never are. Everything else is reported unless it is an
        /// operator client; for example, a config client over a channel session is reported.
        /// </summary>
        private static bool AuthenticationShouldBeNotified(object securityContext, Hashtable authenticationContext)
        {
            if (securityContext == null || authenticationContext == null)
            {
                return false;
            }

            string securityContextString = securityContext.ToString();
            if (!authenticationContext.ContainsKey(ApplicationTypeKey))
            {
                logger.Error("AuthenticationContext hashtable doesn't contain key ApplicationType.");
                return false;
            }

            if (!Enum.TryParse(authenticationContext[ApplicationTypeKey].ToString(), true, out AuthApplicationType applicationType))
            {
                logger.ErrorFormat("AuthApplicationType enum parsing error. Couldn't parse string {0}.", authenticationContext[ApplicationTypeKey]);
                return false;
            }

            if (securityContextString.StartsWith(UserAuthenticationConstants.WcfSessionStringPrefix, StringComparison.Ordinal) && applicationType == AuthApplicationType.SDK)
            {
                return true;
            }

            if (securityContextString.StartsWith(UserAuthenticationConstants.DaWcfSessionStringPrefix, StringComparison.Ordinal))
            {
                return true;
            }

            if (securityContextString.StartsWith(UserAuthenticationConstants.WcfSessionStringPrefix, StringComparison.Ordinal))
            {
                return false;
            }

            return applicationType != AuthApplicationType.OperatorClient;
        }

        /// <summary>
        /// Admin groups are never time-limited, and groups without a schedule may always log on.
        /// Workstation app logins are allowed only with the default always-on schedule. Other
        /// logins ask the schedule manager whether the schedule is active now in UTC, where a
        /// positive value means active; a null group counts as not allowed.
        /// </summary>
        private static bool IsLoginTaskScheduleActive(UserGroupBaseDataObject userGroup, AuthApplicationType appType)
        {
            if (userGroup == null)
            {
                return false;
            }

            if (userGroup is UserGroupAdminDataObject)
            {
                return true;
            }

            if (userGroup.LogonTaskSchedule != null)
            {
                if (appType == AuthApplicationType.WorkstationAppClient)
                {
                    return (userGroup.LogonTaskSchedule is DefaultAlwaysScheduleDataObject);
                }

                ISchedule logonTaskSchedule = ScheduleMgr.Instance.GetSchedule(userGroup.LogonTaskSchedule.Id);
                return logonTaskSchedule.IsActive(DateTime.UtcNow) > 0;
            }

            return true;
        }

        /// <summary>
        /// Workstation app and config client logins require a Singlesite effective group; every
        /// other application type accepts any group type.
        /// </summary>
        private static bool IsUserGroupTypePermitted(UserGroupBaseDataObject userGroup, AuthApplicationType appType)
        {
            if (appType == AuthApplicationType.WorkstationAppClient)
            {
                return userGroup.UserGroupType == UserGroupType.Singlesite;
            }

            return appType != AuthApplicationType.ConfigClient || userGroup.UserGroupType == UserGroupType.Singlesite;
        }

        /// <summary>
        /// Threads without a security context fall back to "LOCAL", the context seeded in the
        /// constructor, so callers of the base implementation never receive null.
        /// </summary>
        protected virtual string GetSecurityContext()
        {
            var securityContextLocalSystem = localThreadSecurity.GetCurrentThreadSecurityContext() ?? "LOCAL";
            return securityContextLocalSystem;
        }

        public Hashtable GetAuthenticationContext(object securityContext)
        {
            return authenticationContextManager.GetAuthenticationContext(securityContext);
        }

        /// <summary>
        /// Viewer-mode restrictions. Config clients, and operator clients over DA WCF ids, are
        /// allowed only when their viewer process runs locally and is the one that authenticates.
        /// NVR operator clients are always refused, and every other login is allowed.
        /// </summary>
        private bool ShallDenyPvcLogin(AuthApplicationType applicationType, string securityContextString)
        {
            if (applicationType == AuthApplicationType.ConfigClient)
            {
                return ShallDenyPvcClientLogin(UserAuthenticationConstants.PvcConfigClientProcessName, UserAuthenticationConstants.PvcConfigClientGlobalEventPrefix);
            }

            if (applicationType == AuthApplicationType.OperatorClient && IsDaWcfSessionId(securityContextString))
            {
                return ShallDenyPvcClientLogin(UserAuthenticationConstants.PvcOperatorClientProcessName, UserAuthenticationConstants.PvcOperatorClientGlobalEventPrefix);
            }

            if (applicationType == AuthApplicationType.NvrOperatorClient)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Ties the login to a local process by its process id. If no process lookup is possible,
        /// the login is allowed. If no such process runs, or no named event with the prefix and
        /// that process's id exists, for example the prefix followed by 4321, the login is denied.
        /// Any exception while opening the event allows the login.
        /// </summary>
        private bool ShallDenyPvcClientLogin(string processName, string eventPrefix)
        {
            if (!FindProcessPid(processName, out int localProcessId))
            {
                logger.WarnFormat("GARTEVO Viewer | '{0}' login allowed despite process cannot be determined!", processName);
                return false;
            }

            if (localProcessId == -1)
            {
                logger.WarnFormat("GARTEVO Viewer | '{0}' login is denied (reason: process is not running on this machine)", processName);
                return true;
            }

            EventWaitHandle ewh = null;
            try
            {
                var eventName = $"{eventPrefix}{localProcessId}";
                // Opening with Synchronize rights only tests that the event exists; the handle is
                // disposed in finally without being waited on.
                if (!EventWaitHandle.TryOpenExisting(eventName, System.Security.AccessControl.EventWaitHandleRights.Synchronize, out ewh))
                {
                    logger.WarnFormat("GARTEVO Viewer | '{0}' login is denied (reason: local process {1} is not the one that tries to authenticate)", processName, localProcessId);
                    return true;
                }
            }
            catch (Exception ex)
            {
                logger.ErrorFormat("GARTEVO Viewer | '{0}' login allowed despite following exception when trying to open global event: {1}", processName, ex);
            }
            finally
            {
                ewh?.Dispose();
            }

            return false;
        }

        /// <summary>
        /// Reports the id of the first process with the given name, or -1 when none runs. It
        /// returns false only for a non-critical exception during the lookup; critical exceptions
        /// are rethrown.
        /// </summary>
        private static bool FindProcessPid(string processName, out int processId)
        {
            processId = -1;

            try
            {
                var processes = Process.GetProcessesByName(processName);
                if (processes.Length > 0)
                {
                    processId = processes[0].Id;
                }
            }
            catch (Exception ex)
            {
                if (ExceptionHandler.IsCritical(ex))
                {
                    throw;
                }
                logger.ErrorFormat("Exception when looking for process '{0}': {1}", processName, ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only operator client logins over DA WCF ids are counted against maxConnections: the
        /// current licensed count plus one when a new license is needed must not exceed the limit.
        /// For example, 4 + 1 &gt; 5 is false, so the login is allowed, while 5 + 1 &gt; 5 refuses
        /// it. Other WCF logins are never limited, and non-WCF logins are limited only for config
        /// clients.
        /// </summary>
        private bool IsOutOfWorkstationLicenses(AuthApplicationType applicationType, bool needWorkstationLicense, string securityContextString)
        {
            if (IsWcfSessionId(securityContextString))
            {
                if (applicationType == AuthApplicationType.OperatorClient && IsDaWcfSessionId(securityContextString))
                {
                    return GetCountLicensedClientConnections() + (needWorkstationLicense ? 1 : 0) > maxConnections;
                }

                // wcf session, but not D-A session
                return false;
            }

            return applicationType == AuthApplicationType.ConfigClient && MaxConfigClientSessionsReached();
        }

        /// <summary>
        /// Logs the logout line from whatever the context holds, using empty strings for missing
        /// keys. The two-user form is used only when a four-eyes group is recorded and a second
        /// user name is present.
        /// </summary>
        private static void UserLogout(Hashtable authContext)
        {
            if (authContext == null)
            {
                return;
            }

            var isLdapUser = authContext.ContainsKey(AuthenticationProviderKey.LdapGroup);
            var isFourEyesLogon = authContext.ContainsKey(AuthenticationProviderKey.FourEyesGroup);
            var loginName = authContext.ContainsKey(AuthenticationProviderKey.LoginName) ? authContext[AuthenticationProviderKey.LoginName].ToString() : string.Empty;
            var dualNamePart2 = authContext.ContainsKey(AuthenticationProviderKey.DualUser2UserName) ? authContext[AuthenticationProviderKey.DualUser2UserName].ToString() : string.Empty;
            var address = authContext.ContainsKey(AuthenticationProviderKey.NetworkAddress) ? authContext[AuthenticationProviderKey.NetworkAddress].ToString() : string.Empty;
            var ctx = authContext.ContainsKey(AuthenticationProviderKey.SecurityContext) ? authContext[AuthenticationProviderKey.SecurityContext].ToString() : string.Empty;

            var authApplicationType = authContext.ContainsKey(ApplicationTypeKey) ? authContext[ApplicationTypeKey].ToString() : string.Empty;

            if (isFourEyesLogon && !string.IsNullOrEmpty(dualNamePart2))
            {
                var message = !isLdapUser ? "Users '{2}\\{0}, {1}' {3}  [{4}] logged out." : "Users '{2}\\{0}, {1}' {3}  [{4}] logged out (using LDAP authentication).";
                logger.InfoFormat(message, loginName, dualNamePart2, address, ctx, authApplicationType);
            }
            else
            {
                var message = !isLdapUser ? "User '{1}\\{0}' {2} [{3}] logged out." : "User '{1}\\{0}' {2} [{3}] logged out (using LDAP authentication).";
                logger.InfoFormat(message, loginName, address, ctx, authApplicationType);
            }
        }

        /// <summary>
        /// The reason is stored in the caller's own authentication context, so it travels with that
        /// context into the removal event; a caller without a context is ignored.
        /// </summary>
        void IUserAuthenticationService.SetLogoffReason(LogoffReason logoffReason)
        {
            Hashtable authContext = GetAuthenticationContext();
            if (authContext != null)
            {
                authContext[AuthenticationProviderKey.LogoffReason] = logoffReason;
            }
        }

        #region IAuthenticationProvider Implementation

        Hashtable IAuthenticationProvider.GetAuthenticationContext(object securityContext)
        {
            return authenticationContextManager.GetAuthenticationContext(securityContext);
        }

        object IAuthenticationProvider.GetSecurityContext()
        {
            return GetSecurityContext();
        }
        #endregion

        /// <summary>
        /// A value set here is overwritten by the next FeatureSupportCheck that sees an active base
        /// package.
        /// </summary>
        public int MaxConnection
        {
            set => maxConnections = value;
            get => maxConnections;
        }

        /// <summary>
        /// Besides returning the count, this writes a debug line, which is why debug-only paths
        /// call it without using the result.
        /// </summary>
        public int GetCountLicensedClientConnections()
        {
            var count = authenticationContextManager.CountLicensedClientSessions();
            logger.DebugFormat("Current count of licensed client sessions: {0}", count);
            return count;
        }

        /// <summary>
        /// Returns true once one config client is logged in, unless the configuration allows
        /// multiple config client sessions.
        /// </summary>
        protected bool MaxConfigClientSessionsReached()
        {
            if (IsMultipleClientSessionEnabled())
            {
                return false;
            }

            return GetClientCount(AuthApplicationType.ConfigClient) >= MaxConfigClientSessionCount;
        }

        /// <summary>
        /// The setting is read on every call, so a change to it affects the next config client
        /// login.
        /// </summary>
        private static bool IsMultipleClientSessionEnabled()
        {
            return ConfigReader.GetBool("EnableMultipleConfigClientSessions", false);
        }

        /// <summary>
        /// Session context of the calling thread's security context, or of LOCAL when the thread
        /// has none.
        /// </summary>
        public Hashtable GetSessionContext()
        {
            var securityContext = GetSecurityContext();
            return GetSessionContext(securityContext);
        }

        protected Hashtable GetSessionContext(string securityContext)
        {
            return sessionProvider.GetSessionContext(securityContext);
        }

        #region Implementation of ISessionObserver

        /// <summary>
        /// Backing delegate for the explicit interface event, so subscribers attach only through
        /// ISessionObserver.
        /// </summary>
        private EventHandler<SessionObserverEventArgs> sessionCreated;
        event EventHandler<SessionObserverEventArgs> ISessionObserver.SessionCreated
        {
            add => sessionCreated += value;
            remove => sessionCreated -= value;
        }
        /// <summary>
        /// Raised after a successful login or ticket authentication, outside the locker in both
        /// callers.
        /// </summary>
        protected virtual void OnSessionCreated(object securityContext)
        {
            if (sessionCreated != null)
            {
                sessionCreated(this, new SessionObserverEventArgs(securityContext));
            }
        }

        private EventHandler<SessionObserverEventArgs> sessionShutdown;
        event EventHandler<SessionObserverEventArgs> ISessionObserver.SessionShutdown
        {
            add => sessionShutdown += value;
            remove => sessionShutdown -= value;
        }

        /// <summary>
        /// Raised after a logout or session removal, including removals of stale channel contexts.
        /// </summary>
        protected virtual void OnSessionShutdown(object securityContext)
        {
            if (sessionShutdown != null)
            {
                sessionShutdown(this, new SessionObserverEventArgs(securityContext));
            }
        }

        /// <summary>
        /// Removes one session in a fixed order: the removal event sees the context while it still
        /// exists, both stores are then cleared, and shutdown observers are told last. An unknown
        /// security context still raises the shutdown event.
        /// </summary>
        public void RemoveSession(object securityContext)
        {
            lock (locker)
            {
                OnAuthenticationRemoved(securityContext, GetAuthenticationContext(securityContext));
                RemoveAuthenticationContext(securityContext);
                OnSessionShutdown(securityContext);
            }

            if (logger.IsDebugEnabled)
            {
                GetCountLicensedClientConnections();
            }
        }

        #endregion
        #region IStartAware
        /// <summary>
        /// Subscriptions only; authentication is switched on later by the all-modules-started event
        /// and switched off before the modules stop.
        /// </summary>
        void IStartAware.InitializeModule()
        {
            serverReadinessEvents.AllStartAwareModulesHaveBeenStarted += OnEventAllStartAwareModulesHaveBeenStarted;
            serverReadinessEvents.StartAwareModulesAreGoingToBeStopped += OnEventStartAwareModulesAreGoingToBeStopped;
            userProfileCache.UserAccountDeactivated += OnUserProfileCacheUserAccountDisabled;
        }

        void IStartAware.ShutdownModule()
        {
            serverReadinessEvents.AllStartAwareModulesHaveBeenStarted -= OnEventAllStartAwareModulesHaveBeenStarted;
            serverReadinessEvents.StartAwareModulesAreGoingToBeStopped -= OnEventStartAwareModulesAreGoingToBeStopped;
            userProfileCache.UserAccountDeactivated -= OnUserProfileCacheUserAccountDisabled;
        }

        /// <summary>
        /// The executor is disposed only on Destruct, so a plain stop followed by a start can still
        /// use it. The trace accumulator is cleared so that counts do not carry over into the next
        /// start.
        /// </summary>
        void IStartAware.StopModule(StartContext context)
        {
            lifeCycleLogger.Info("Processing StopModule...");

            logger.InfoFormat("Asynchronous session removal statistics '{0}': max. queued = {1}, max. execution time = {2} ms, total processed = {3}",
                              AsyncRemoveSessions.PartitionedThreadPool.ThreadPoolInfo.ThreadPoolName, AsyncRemoveSessions.PartitionedThreadPool.ThreadPoolInfo.MaxWorkItemsQueued,
                              AsyncRemoveSessions.PartitionedThreadPool.ThreadPoolInfo.MaximumExecutionTime, AsyncRemoveSessions.PartitionedThreadPool.ThreadPoolInfo.TotalExecutedWorkItems);
            if (context == StartContext.Destruct)
            {
                // Explicitly invoke Dispose because OrderedExecution is not added to the global container.
                AsyncRemoveSessions.Dispose();
            }

            traceAccumulator.Clear();

            lifeCycleLogger.Info("Processing StopModule done.");
        }

        /// <summary>
        /// Under locker, it reads whether the configuration is in viewer mode, clears the cached
        /// counts so that the next license checks recount the current configuration, and logs when
        /// the full license check fails. Sessions are not closed here.
        /// </summary>
        void IStartAware.StartModule(StartContext context)
        {
            lifeCycleLogger.Info("Processing StartModule...");
            lock (locker)
            {
                isInPowerViewerMode = PowerViewerInformationProvider.IsPowerViewerConfiguration(broker);
                serverCameraAndSiteCountProvider.ClearCache();
                using (broker.Transaction.Begin())
                {
                    if (!FeatureStatusVerifcation.LicenseFeatureCheck(broker, FeatureStatusVerifcation.CheckTypeAll))
                    {

                        logger.Error("License feature limits invalid for current configuration");

                        FeatureStatusVerifcation.LogResults(broker);
                    }
                }
            }

            lifeCycleLogger.Info("Processing StartModule done.");
        }

        #endregion IStartAware

        /// <summary>
        /// Enables logins only once every start-aware module is up.
        /// </summary>
        private void OnEventAllStartAwareModulesHaveBeenStarted(object source, EventArgs eventArgs)
        {
            logger.Info("Enabling authentication.");
            EnableAuthentication();
        }

        /// <summary>
        /// Disables logins and waits for a running license tick before the modules stop.
        /// </summary>
        private void OnEventStartAwareModulesAreGoingToBeStopped(object source, EventArgs eventArgs)
        {
            logger.Info("Disabling authentication.");
            DisableAuthentication();
        }

        /// <summary>
        /// Forwards a deactivated account as UserAccountDisabled. The name is "login/group" when a
        /// user owns the profile, the group's display name when a group owns it, and empty
        /// otherwise. The security context is whatever the raising thread carries.
        /// </summary>
        private void OnUserProfileCacheUserAccountDisabled(object source, UserAccountDeactivatedEventArgs eventArgs)
        {
            var userName = string.Empty;
            var user = broker[typeof(UserDataObject)].Filter("UserProfile", eventArgs.UserProfile)?.GetFirst<UserDataObject>();
            if (user != null)
            {
                userName = user.LoginName + @"/" + user.UserGroup.DisplayName;
            }
            else
            {
                var userGroup = broker[typeof(UserGroupBaseDataObject)].Filter("UserProfile", eventArgs.UserProfile)?.GetFirst<UserGroupBaseDataObject>();
                if (userGroup != null)
                {
                    userName = userGroup.DisplayName ?? "";
                }
            }

            UserAccountDisabled?.Invoke(this, new UserAuthenticationErrorEventArgs(GetSecurityContext(), userName, AuthenticationResult.AccountIsDisabled));
        }

        /// <summary>
        /// Caches each count from the wrapped provider until ClearCache runs. The first call's
        /// arguments decide the cached value, so later calls with a different dictionary, broker or
        /// viewer flag get that first value back.
        /// </summary>
        private sealed class ServerCameraAndSiteCountProvider : FeatureStatusVerifcation.ICameraAndSiteCountProvider
        {
            private readonly FeatureStatusVerifcation.ICameraAndSiteCountProvider defaultCameraAndSiteCountProvider;
            /// <summary>
            /// Marks an entry as not yet computed; a provider that returned -1 itself would be
            /// asked again on the next call.
            /// </summary>
            private const int NotCached = -1;

            private long cachedCameraCount = NotCached;
            private long dualRecordingVrmChannelCount = NotCached;
            private long failoverVrmChannelCount = NotCached;
            private long unmanagedSitesCount = NotCached;
            private FeatureStatusVerifcation.VideoStitcherCountInfo stitchingCountInfo;

            private long personIdentificationChannels = NotCached;
            private long licensePlateReaderDeviceCount = NotCached;

            private readonly object syncCache = new object();

            public ServerCameraAndSiteCountProvider(FeatureStatusVerifcation.ICameraAndSiteCountProvider defaultCameraAndSiteCountProvider)
            {
                this.defaultCameraAndSiteCountProvider = defaultCameraAndSiteCountProvider;
            }

            /// <summary>
            /// Resets every entry, so each count is computed afresh on its next request;
            /// StartModule calls this after a configuration change.
            /// </summary>
            public void ClearCache()
            {
                lock (syncCache)
                {
                    unmanagedSitesCount = NotCached;
                    cachedCameraCount = NotCached;
                    dualRecordingVrmChannelCount = NotCached;
                    failoverVrmChannelCount = NotCached;
                    personIdentificationChannels = NotCached;
                    licensePlateReaderDeviceCount = NotCached;
                    stitchingCountInfo = null;
                }
            }

            public long GetCameraCount(IDictionary<Type, ICollection> type2CamsOfType, bool isPowerViewer)
            {
                return GetValueFromCache(ref cachedCameraCount, this.defaultCameraAndSiteCountProvider.GetCameraCount, type2CamsOfType, isPowerViewer);
            }

            public long GetDualRecordingVrmChannelCount(IDictionary<Type, ICollection> type2CamsOfType, bool isPowerViewer)
            {
                return GetValueFromCache(ref dualRecordingVrmChannelCount, this.defaultCameraAndSiteCountProvider.GetDualRecordingVrmChannelCount, type2CamsOfType, isPowerViewer);
            }

            public long GetFailoverVrmChannelCount(IDictionary<Type, ICollection> type2CamsOfType, bool isPowerViewer)
            {
                return GetValueFromCache(ref failoverVrmChannelCount, this.defaultCameraAndSiteCountProvider.GetFailoverVrmChannelCount, type2CamsOfType, isPowerViewer);
            }

            /// <summary>
            /// Computes the count once under the cache lock and returns the stored value
            /// afterwards.
            /// </summary>
            public long GetUnmanagedSites(IObjectBroker broker)
            {
                lock (syncCache)
                {
                    if (unmanagedSitesCount == NotCached)
                    {
                        unmanagedSitesCount = this.defaultCameraAndSiteCountProvider.GetUnmanagedSites(broker);
                    }

                    return unmanagedSitesCount;
                }
            }

            /// <summary>
            /// Same memoization as the counts, with null as the not-computed marker.
            /// </summary>
            public FeatureStatusVerifcation.VideoStitcherCountInfo GetVideoStitchersCountInfo(IDictionary<Type, ICollection> type2CamsOfType)
            {
                lock (syncCache)
                {
                    if (stitchingCountInfo == null)
                    {
                        stitchingCountInfo = this.defaultCameraAndSiteCountProvider.GetVideoStitchersCountInfo(type2CamsOfType);
                    }

                    return stitchingCountInfo;
                }
            }

            public long GetPersonIdentificationChannels(IObjectBroker broker)
            {
                lock (syncCache)
                {
                    if (personIdentificationChannels == NotCached)
                    {
                        personIdentificationChannels = this.defaultCameraAndSiteCountProvider.GetPersonIdentificationChannels(broker);
                    }

                    return personIdentificationChannels;
                }
            }

            public long GetLicensePlateReaderDeviceCount(IObjectBroker broker)
            {
                lock (syncCache)
                {
                    if (licensePlateReaderDeviceCount == NotCached)
                    {
                        licensePlateReaderDeviceCount = this.defaultCameraAndSiteCountProvider.GetLicensePlateReaderDeviceCount(broker);
                    }
                }

                return licensePlateReaderDeviceCount;
            }

            /// <summary>
            /// Takes the field by ref so one helper serves every cached count. The computation runs
            /// under the cache lock, so concurrent first calls invoke the wrapped provider only
            /// once.
            /// </summary>
            private long GetValueFromCache(ref long cachedEntry, Ixdalin.Collections.Generic.Func<IDictionary<Type, ICollection>, bool, long> func, IDictionary<Type, ICollection> type2CamsOfType, bool isPowerViewer)
            {
                lock (syncCache)
                {
                    if (cachedEntry == NotCached)
                    {
                        cachedEntry = func(type2CamsOfType, isPowerViewer);
                    }

                    return cachedEntry;
                }
            }
        }
    }
}

/*
 * Extends the base authentication service so that security contexts and session bookkeeping come
 * from a channel utility. The constructor subscribes to the utility's connection-lost event, and
 * each such event queues removal of invalid session contexts for the lost host. GetSecurityContext
 * falls back to the caller's remote URI when the base yields no context or LOCAL, and it stores
 * that URI in the current session. CreateSessionContext records the context in the current session
 * once the base has succeeded.
 */
using System;
using System.Collections;
using Belikov.GenuineChannels.TransportContext;
using Ixdalin.Core.Remote;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Core.UserAuthenticationCommon;
using Ixdalin.Vms.Service.Shared.Infrastructure.Services;
using Ixdalin.Vms.Shared.PasswordComplexity;
using ObjectRepository;
using ObjectRepository.Storage;

namespace Ixdalin.Vms.Server
{
    public class UserAuthenticationService : UserAuthenticationServiceBase
    {
        protected IChannelUtility ChannelUtility
        {
            get
            {
                return channelUtility;
            }
        }

        internal UserAuthenticationService(ObjectBroker broker, IElementProviderFactory elementProviderFactory, IUserAuthenticationLdap ldap,
            ILicensedFeatureChecker featureChecker, IPasswordComplexityValidator passwordComplexityValidator,
            IChannelUtility channelUtility, IUserProfileCache userProfileCache, IServerReadinessEvents serverReadinessEvents,
            ISessionChannelRegistry sessionChannelRegistry) : 
            base(broker, elementProviderFactory, ldap, featureChecker, passwordComplexityValidator, channelUtility, userProfileCache, serverReadinessEvents, sessionChannelRegistry)
        {
            // Each lost connection reported by the utility leads to ConnectionLost, which queues
            // cleanup of that host's sessions.
            this.channelUtility.ConnectionLost += ConnectionLost;
        }

        internal UserAuthenticationService(ObjectBroker broker, IElementProviderFactory elementProviderFactory, IUserAuthenticationLdap ldap,
            ILicensedFeatureChecker featureChecker, IPasswordComplexityValidator passwordComplexityValidator,
            IUserProfileCache userProfileCache, IServerReadinessEvents serverReadinessEvents, ISessionChannelRegistry sessionChannelRegistry) :
            this(broker, elementProviderFactory, ldap, featureChecker, passwordComplexityValidator, new GenuineChannelUtility(), userProfileCache, serverReadinessEvents, sessionChannelRegistry)
        {
        }

        protected override ArrayList GetKnownSecurityContexts(HostInformation hostInformation)
        {
            return channelUtility.GetKnownSecurityContexts(hostInformation);
        }

        protected override string GetSecurityContext()
        {
            string securityContext = base.GetSecurityContext();
            // Only a missing or LOCAL context is replaced. For example, a base value of "LOCAL"
            // becomes the remote URI when one is available, and any other value passes through
            // unchanged.
            if (securityContext == null || securityContext == "LOCAL")
            {
                try
                {
                    // A null URI leaves the base value (null or LOCAL) unchanged. Any
                    // NullReferenceException raised in this block is swallowed, and the base value
                    // is returned.
                    string remoteUri = channelUtility.FetchCurrentRemoteUri();
                    if (remoteUri != null)
                    {
                        securityContext = remoteUri;
                        // Writing the context into the current session keeps it with the caller's
                        // channel session.
                        channelUtility.CurrentSession["SecurityContext"] = securityContext;
                    }
                }
                catch (NullReferenceException)
                { }
            }
            
            return securityContext;
        }

        protected override bool CreateSessionContext(string securityContext, Hashtable authContext, AuthApplicationType appType)
        {
            if (base.CreateSessionContext(securityContext, authContext, appType))
            {
                try
                {
                    // A failed write is only logged. The base has already created the session
                    // context, so the method still reports success.
                    channelUtility.CurrentSession["GartevoSessionContext"] = securityContext;
                }
                catch
                {
                    logger.Debug("UserAuthenticationService: Genuine Channels session unavailable.");
                }
                return true;
            }
            return false;
        }
        
        private void ConnectionLost(object sender, ConnectionLostEventArgs e)
        {
            try
            {
                logger.InfoFormat("Queueing removal of session with SecurityContext({0})", e.SecurityContext);
                // The removal runs later with the lost host's information. An
                // ObjectDisposedException from the queue is ignored, so events arriving after the
                // queue has been disposed do nothing.
                AsyncRemoveSessions.Add(RemoveInvalidSessionContexts, e.HostInformation);
            }
            catch (ObjectDisposedException)
            {
            }
        }
    }
}

/*
 * Adapts an authentication provider and a session observer to ISecurityContextProvider. Security
 * contexts come straight from the authentication provider, and each session shutdown is relayed as
 * a ContextCleanup event that carries the ended session's security context.
 */
using ObjectRepository.Storage;
using Ixdalin.Vms.Core;

namespace ObjectRepository.Vms
{
    internal class SecurityContextProvider : ISecurityContextProvider
    {
        private readonly IAuthenticationProvider authenticationProvider;
        private readonly ISessionObserver sessionObserver;

        /// <summary>
        /// Both dependencies are required. The shutdown subscription made here is not removed
        /// anywhere in this class, so the observer keeps this instance reachable.
        /// </summary>
        public SecurityContextProvider(ISessionObserver sessionObserver, IAuthenticationProvider authenticationProvider)
        {
            if (sessionObserver == null)
            {
                throw new System.ArgumentNullException("sessionObserver", "ISessionObserver sessionObserver must not be null");
            }

            if (authenticationProvider == null)
            {
                throw new System.ArgumentNullException("authenticationProvider", "IAuthenticationProvider authenticationProvider must not be null");
            }
            

            this.sessionObserver = sessionObserver;
            this.authenticationProvider = authenticationProvider;
            this.sessionObserver.SessionShutdown += sessionObserver_SessionShutdown;
        }

        /// <summary>
        /// If nothing is subscribed to ContextCleanup, the shutdown is ignored.
        /// </summary>
        void sessionObserver_SessionShutdown(object sender, SessionObserverEventArgs e)
        {
            if (this.ContextCleanup != null)
            {
                this.ContextCleanup(this, new ContextCleanupEventArgs(e.SecurityContext));
            }
        }

        public object GetSecurityContext()
        {
            return authenticationProvider.GetSecurityContext();
        }

        #region Implementation of ISecurityContextProvider

        public event System.EventHandler<ContextCleanupEventArgs> ContextCleanup;

        #endregion
    }
}

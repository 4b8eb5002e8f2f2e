using System;
using System.Collections.Generic;

namespace Ixdalin.Vms.Server.ServerHostPlugins.ServerDispatcherBase
{
    using Ixdalin.Vms.Core;

    using log4net;

    /// <summary>
    /// This class observes all client references passed to it
    /// in terms of the client's logging off
    /// </summary>
    public class RemotingClientConnectionStatusObserver<T> : IClientConnectionStatusObserver<T>
    {
        /// <summary>
        /// logging facilites
        /// </summary>
        private readonly ILog logger = LogManager.GetLogger(typeof(RemotingClientConnectionStatusObserver<T>));

        /// <summary>
        /// collection of client objects that are observed for logging off
        /// </summary>
        private readonly SortedDictionary<object, List<T>> clients = new SortedDictionary<object, List<T>>();

        /// <summary>
        /// the logon/session observer 
        /// </summary>
        private readonly ISessionObserver observer;

        /// <summary>
        /// authentication provider given as a demand by constructor.
        /// </summary>
        private readonly IAuthenticationProvider authenticationProvider;

        /// <summary>
        /// CTOR
        /// </summary>
        /// <param name="observer">Logon/session observer facitilies to provide logon/-off notifications</param>
        /// <param name="authenticationProvider">SSPI login account</param>
        public RemotingClientConnectionStatusObserver(ISessionObserver observer, IAuthenticationProvider authenticationProvider)
        {
            if (observer == null)
            {
                throw new ArgumentNullException(
                    "observer", "Cannot work without ISessionObserver");
            }
            
            if (authenticationProvider == null)
            {
                throw new ArgumentNullException(
                    "authenticationProvider", "Cannot work without IAuthenticationProvider");
            }

            this.observer = observer;
            this.authenticationProvider = authenticationProvider;

            observer.SessionShutdown += RemotingClientConnectionStatusObserver_SessionShutdown;
            observer.SessionCreated += SessionCreated;
        }

        /// <summary>
        /// Callback for the Vms Core 
        /// session logon observer
        /// </summary>
        /// <param name="sender">the Vms Core logon observer</param>
        /// <param name="e">information about the new client logon</param>
        private void SessionCreated(object sender, SessionObserverEventArgs e)
        {
            lock (this.clients)
            {
                // A context entry is only created at session start. Observe relies on this and
                // ignores clients whose context has no entry yet.
                if (!this.clients.ContainsKey(e.SecurityContext))
                {
                    this.clients[e.SecurityContext] = new List<T>();
                }
            }
        }

        /// <summary>
        /// just for debug purposes
        /// </summary>
        ~RemotingClientConnectionStatusObserver()
        {
            ILog log = LogManager.GetLogger("*FINALIZER");
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("Entering finalizer {0}, Hash: {1}", this.GetType().Name, this.GetHashCode());
            }

            // Only SessionShutdown is detached here; the SessionCreated subscription is left in
            // place.
            if (this.observer != null)
            {
                this.observer.SessionShutdown -= RemotingClientConnectionStatusObserver_SessionShutdown;
            }
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("Leaving finalizer {0}, Hash: {1}", this.GetType().Name, this.GetHashCode());
            }
        }

        /// <summary>
        /// event handler for client logging off,
        /// do cleanup and raises <see cref="ClientLoggedOff"/> event in turn
        /// </summary>
        /// <param name="sender">the Vms Core logon observer</param>
        /// <param name="e">information about the new client logoff</param>
        private void RemotingClientConnectionStatusObserver_SessionShutdown(object sender, SessionObserverEventArgs e)
        {
            List<T> clientsList;
            lock (clients)
            {
                // The entry is taken out under the lock, but the events are raised after it is
                // released. Handlers such as ClientSessionMgr's take their own lock, and this
                // order avoids holding both locks at once. A second shutdown for the same context
                // finds no entry and returns.
                if (!clients.ContainsKey(e.SecurityContext))
                {
                    return;
                }

                clientsList = clients[e.SecurityContext];
                clients.Remove(e.SecurityContext);
            }

            logger.InfoFormat("removed SecurityContext({0})", e.SecurityContext);
    
            RaiseLoggedOffEventForClients(e, clientsList);
        }

        /// <summary>
        /// raises <see cref="ClientLoggedOff"/> event
        /// </summary>
        /// <param name="e">information about client logging off</param>
        /// <param name="clientsList">
        /// </param>
        private void RaiseLoggedOffEventForClients(SessionObserverEventArgs e, List<T> clientsList)
        {
            // With no subscribers, the removed clients are discarded without notice.
            if (this.ClientLoggedOff == null)
            {
                return;
            }

            foreach (T client in clientsList)
            {
                // raise event
                this.ClientLoggedOff(this, new ClientEventArgs<T>(client));
            }
        }

        /// <summary>
        /// <see cref="ClientConnectionHandler{T}"/>
        /// </summary>
        public event EventHandler<ClientEventArgs<T>> ClientLoggedOff;

        /// <summary>
        /// wrapper ClientConnectionHandler to observer client for Logoff events
        /// while counting the number of client sinks
        /// </summary>
        /// <param name="client">client objects for observation</param>
        public void Observe(T client)
        {
            // The context comes from the calling thread, so Observe must run on the thread serving
            // the client's request. It is read outside the lock because the call does not touch
            // this observer's state.
            object securityContext = this.authenticationProvider.GetSecurityContext();
            lock (this.clients)
            {
                if (this.clients.ContainsKey(securityContext))
                {
                    this.clients[securityContext].Add(client);
                    this.logger.InfoFormat("added client({0}) for SecurityContext({1})", client, securityContext);
                }
            }
        }
    }
}

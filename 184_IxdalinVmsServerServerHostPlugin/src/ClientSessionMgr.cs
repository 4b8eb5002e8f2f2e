/*
 * Keeps each client registration in step across two collaborators: registering hands the client to
 * the connection observer, which watches for its log-off, and to the remote object manager, which
 * adds it to dispatch for its interface type. Unregistering removes it from the manager only. A
 * log-off event from the observer runs the same unregister path, and every path holds one mutex.
 */
using System;

namespace Ixdalin.Vms.Server.ServerHostPlugins.ServerDispatcherBase
{
    using log4net;

    /// <summary>
    /// Session management for clients
    /// </summary>
    internal class ClientSessionMgr : IClientSessionMgr
    {
        private ILog logger;
        private object mutex = new object();
        private IClientConnectionStatusObserver<IClient> connectionObserver;
        private IRemoteObjectMgr remoteObjectMgr;

        /// <summary>
        /// CTOR
        /// </summary>
        /// <param name="connectionObserver">Enables observation of physical channel connections to client references</param>
        /// <param name="logger">Logging class
        /// Might be null. Will, in that case, result in a standard log for this class being used</param>
        /// <param name="remoteObjectMgr">Provides the set of dispatchers behind the scene</param>
        internal ClientSessionMgr(ILog logger, IClientConnectionStatusObserver<IClient> connectionObserver, IRemoteObjectMgr remoteObjectMgr)
        {
            if (logger == null)
            {
                logger = LogManager.GetLogger(typeof(ClientSessionMgr));
            }
            this.logger = logger;

            if (connectionObserver == null)
            {
                throw new ArgumentNullException("connectionObserver");
            }
            this.connectionObserver = connectionObserver;

            if (remoteObjectMgr == null)
            {
                throw new ArgumentNullException("remoteObjectMgr");
            }

            this.remoteObjectMgr = remoteObjectMgr;

            // A log-off reported by the observer is turned into an unregister of that client.
            this.connectionObserver.ClientLoggedOff += connectionObserver_ClientLoggedOff;
        }

        private void connectionObserver_ClientLoggedOff(object sender, ClientEventArgs<IClient> e)
        {
            // UnRegisterClient takes this same mutex again on the same thread, which C# lock
            // (Monitor) allows.
            lock (mutex)
            {
                (this as IClientSessionMgr).UnRegisterClient(e.Client.InterfaceType, e.Client.RemoteObject);
            }
        }

        void IClientSessionMgr.RegisterClient(Type interfaceType, MarshalByRefObject remoteObject)
        {
            lock (mutex)
            {
                // Arguments are checked before anything changes, so a null input throws without
                // touching the observer or the manager.
                VerifyArgs(interfaceType, remoteObject);
                // Each collaborator gets its own Client wrapper built from the same type and sink.
                this.connectionObserver.Observe(new Client(interfaceType, remoteObject));
                remoteObjectMgr.Add(new Client(interfaceType, remoteObject));

                this.logger.InfoFormat("client REGISTERED (hash: {0})",
                    remoteObject.GetHashCode());
            }
        }

        void IClientSessionMgr.UnRegisterClient(Type interfaceType, MarshalByRefObject remoteObject)
        {
            lock (mutex)
            {
                VerifyArgs(interfaceType, remoteObject);

                // RemoteObjectMgr.Remove finds the dispatcher by InterfaceType and removes the
                // RemoteObject, so a freshly built wrapper reaches the entry added at
                // registration.
                remoteObjectMgr.Remove(new Client(interfaceType, remoteObject));

                this.logger.InfoFormat("client UNREGISTERED (hash: {0})",
                    remoteObject.GetHashCode());
            }
        }

        /// <summary>
        /// interfaceType is checked first, so when both arguments are null the exception names
        /// interfaceType.
        /// </summary>
        private static void VerifyArgs(Type interfaceType, MarshalByRefObject remoteObject)
        {
            if (interfaceType == null)
            {
                throw new ArgumentNullException("interfaceType");
            }
            else if (remoteObject == null)
            {
                throw new ArgumentNullException("remoteObject");
            }
        }
    }
}

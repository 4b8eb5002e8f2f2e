using System;

namespace Ixdalin.Vms.Server.ServerHostPlugins.ServerDispatcherBase
{
    /// <summary>
    /// Session management for clients
    /// </summary>
    public interface IClientSessionMgr
    {
        /// <summary>
        /// Register another client with this dispatcher
        /// </summary>
        /// <param name="interfaceType">client interface type</param>
        /// <param name="remoteObject">client remote object</param>
        void RegisterClient(Type interfaceType, MarshalByRefObject remoteObject);

        /// <summary>
        /// Unregister client from this dispatcher
        /// </summary>
        /// <param name="interfaceType">client interface type</param>
        /// <param name="remoteObject">client remote object</param>
        void UnRegisterClient(Type interfaceType, MarshalByRefObject remoteObject);
    }
}

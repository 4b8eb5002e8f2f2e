namespace Ixdalin.Vms.Server.ServerHostPlugins.ServerDispatcherBase
{
    /// <summary>
    /// Interface for remote object manager. It is implemented by class
    /// RemoteObjectMgr.
    /// </summary>
    internal interface IRemoteObjectMgr
    {
        /// <summary>
        /// Add a client
        /// </summary>
        /// <param name="client">client</param>
        void Add(IClient client);

        /// <summary>
        /// Remove a client
        /// </summary>
        /// <param name="client">client</param>
        void Remove(IClient client);

    }
}

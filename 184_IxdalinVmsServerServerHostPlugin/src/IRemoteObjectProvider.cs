using System;

namespace Ixdalin.Vms.Server.ServerHostPlugins.ServerDispatcherBase
{
    /// <summary>
    /// Provide a remote object reference for the given given type.
    /// In most cases this will be a TransparentProxy
    /// </summary>
    public interface IRemoteObjectProvider
    {
        /// <summary>
        /// Get a particular remote object interface
        /// </summary>
        /// <typeparam name="T">The remote interface class</typeparam>
        /// <returns>The remote object</returns>
        T GetRemoteObject<T>();

        /// <summary>
        /// Fired then the server tries to propagate an event towards a certain client,
        /// and fails ungunrantely.
        /// </summary>
        event EventHandler<RemoteObjectErrorHandlerEventArgs> RemoteObjectErrorHandler;
    }
}

using System;

namespace Ixdalin.Vms.Server.ServerHostPlugins.ServerDispatcherBase
{
    /// <summary>
    /// EventArgs class for the RemoteObjectMgrErrorHandler event that tells
    /// the client about a serious dispatch error when dispatching a event towards
    /// a certain client
    /// </summary>
    public class RemoteObjectErrorHandlerEventArgs : System.EventArgs
    {
        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="remoteObjectType">The remote object type to which the broadcast target failed</param>
        public RemoteObjectErrorHandlerEventArgs(Type remoteObjectType)
        {
            // A null type is rejected so subscribers can always rely on RemoteObjectType.
            if (remoteObjectType == null)
            {
                throw new ArgumentNullException("remoteObjectType");
            }
            this.remoteObjectType = remoteObjectType;
        }

        private readonly Type remoteObjectType;

        /// <summary>
        /// Gets the remote object type
        /// </summary>
        public Type RemoteObjectType
        {
            get
            {
                return remoteObjectType;
            }
        }
    }
}

using System;

namespace Ixdalin.Vms.Server.ServerHostPlugins.ServerDispatcherBase
{
    /// <summary>
    /// An object wrapper around a MarshalByRefObject that can be identified by its types
    /// and can be accessed by 
    /// </summary>
    internal interface IClient
    {
        /// <summary>
        /// Gets the type of the remote object interface
        /// </summary>
        /// <remarks>Needed only internally by the server.
        /// Unless something else is needed
        /// 1. to identify a particular instance of this class (the runtime instance object will be moved over the wire)
        /// 2. to identify a set of instances of this class,</remarks>
        Type InterfaceType { get; }

        /// <summary>
        /// Gets the MarshalByRef object
        /// used to communicate with client runtime
        /// </summary>
        /// <remarks>Needed only internally by the server.
        /// Unless something else is needed
        /// 1. to identify a particular instance of this class (the runtime instance object will be moved over the wire)
        /// 2. to identify a set of instances of this class,</remarks>
        MarshalByRefObject RemoteObject { get; }
    }
}

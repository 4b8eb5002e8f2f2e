using System;

namespace Ixdalin.Vms.Server.ServerHostPlugins.ServerDispatcherBase
{
    /// <summary>
    /// Represents a client instance connected to the server
    /// </summary>
    internal class Client : IClient
    {
        /// <summary>
        /// type of the remote object
        /// </summary>
        private Type interfaceType;

        /// <summary>
        /// MarshalByRef object
        /// used to communicate with client runtime
        /// </summary>
        private MarshalByRefObject sink;

        /// <summary>
        /// CTOR
        /// </summary>
        /// <param name="interfaceType">type of the remote object</param>
        /// <param name="sink">MarshalByRef object used to communicate with client runtime</param>
        internal Client(Type interfaceType, MarshalByRefObject sink)
        {
            // Both values are stored unchecked; ClientSessionMgr rejects nulls before building a
            // Client.
            this.interfaceType = interfaceType;
            this.sink = sink;
        }

        /// <summary>
        /// Gets the type of the remote object interface
        /// </summary>
        /// <remarks>Needed only internally by the server.
        /// Unless something else is needed
        /// 1. to identify a particular instance of this class (the runtime instance object will be moved over the wire)
        /// 2. to identify a set of instances of this class,</remarks>
        Type IClient.InterfaceType
        {
            get
            {
                return interfaceType;
            }
        }

        /// <summary>
        /// Gets the MarshalByRef object
        /// used to communicate with client runtime
        /// </summary>
        /// <remarks>Needed only internally by the server.
        /// Unless something else is needed
        /// 1. to identify a particular instance of this class (the runtime instance object will be moved over the wire)
        /// 2. to identify a set of instances of this class,</remarks>
        MarshalByRefObject IClient.RemoteObject
        {
            get
            {
                return sink;
            }
        }

        /// <summary>
        /// Checks if the compound object is equal
        /// to this type and to the passed object 
        /// </summary>
        /// <param name="obj">object instance to be checkekd</param>
        /// <returns>true if object instance is equal
        /// to this type and to the passed object</returns>
        public override bool Equals(object obj)
        {
            // Two Client instances are equal when they hold the same interface type and the same
            // remote object reference. This lets Remove find a receiver using a new Client built
            // from the same pair.
            IClient client = obj as IClient;

            if (client == null)
            {
                return false;
            }

            return ((interfaceType == client.InterfaceType)
                    && (sink == client.RemoteObject));
        }

        /// <summary>
        /// Base hash code
        /// </summary>
        /// <returns>base hash code</returns>
        public override int GetHashCode()
        {
            // This is the object-identity hash, so two equal Clients usually hash differently.
            // Hash-based collections of Clients will not match them, and lookups only work through
            // Equals.
            return base.GetHashCode();
        }
    }
}

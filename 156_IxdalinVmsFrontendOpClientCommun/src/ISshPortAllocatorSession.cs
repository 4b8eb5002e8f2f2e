using System;
using System.Collections.Generic;

namespace Ixdalin.Vms.Frontend.OpClient.Communication
{
    /// <summary>
    /// Allocates one session of port numbers requested for the ssh tunnel.
    /// </summary>
    public interface ISshPortAllocatorSession : IDisposable
    {
        /// <summary>
        /// The name of the session that will be used in the VRM.
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// The port allocator plugin can be extended if the application sets this object. Currently this is the username.
        /// </summary>
        object UserData { get; }

        /// <summary>
        /// Allocates a number of network ports.
        /// </summary>
        /// <param name="portTarget">The type of the port.</param>
        /// <param name="portCount">The number of ports to allocate.</param>
        /// <returns>The allocated port ranges</returns>
        ICollection<SshPortRange> AllocateNetworkPorts(SshProxyPortTarget portTarget, int portCount);

        /// <summary>
        /// Releases all allocated network ports.
        /// </summary>
        void ReleaseNetworkPorts();
    }
}

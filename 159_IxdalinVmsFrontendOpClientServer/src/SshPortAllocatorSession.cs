namespace Ixdalin.Vms.Frontend.OpClient.ServerManagement
{
    using System;
    using System.Collections.Generic;

    using Ixdalin.Vms.Frontend.OpClient.Communication;

    /// <summary>
    /// Handle for one caller's ports. The allocator keys allocations on this instance. After
    /// Dispose, allocate and release throw ObjectDisposedException.
    /// </summary>
    internal class SshPortAllocatorSession : ISshPortAllocatorSession, IDisposable
    {
        private readonly SshPortAllocator portAllocator;

        /// <summary>
        /// Volatile so IsDisposed read on another thread sees the latest value.
        /// </summary>
        private volatile bool isDisposed;

        internal SshPortAllocatorSession(SshPortAllocator portAllocator, int sessionId, string displayName, object userData)
        {
            this.portAllocator = portAllocator;
            this.SessionId = sessionId;
            this.DisplayName = displayName;
            this.UserData = userData;
        }

        /// <summary>
        /// Gets the internal session ID.
        /// </summary>
        /// <value>The session id.</value>
        internal int SessionId { get; private set; }

        /// <summary>
        /// Gets the display name.
        /// </summary>
        /// <value>The display name.</value>
        public string DisplayName { get; private set; }

        /// <summary>
        /// Gets the user data.
        /// </summary>
        /// <value>The user data.</value>
        public object UserData { get; private set; }

        /// <summary>
        /// Allocates a network port or range of ports.
        /// </summary>
        /// <param name="portTarget">The target of the port.</param>
        /// <param name="portCount">The port count.</param>
        /// <returns>
        /// The network port or ports.
        /// </returns>
        /// <exception cref="System.ObjectDisposedException"></exception>
        public ICollection<SshPortRange> AllocateNetworkPorts(SshProxyPortTarget portTarget, int portCount)
        {
            if (this.isDisposed)
            {
                throw new ObjectDisposedException(this.DisplayName);
            }

            // Passing this lets the allocator tie the ports to this session.
            return this.portAllocator.AllocateNetworkPorts(this, portTarget, portCount);
        }

        /// <summary>
        /// Releases the network port or ports.
        /// </summary>
        /// <exception cref="System.ObjectDisposedException"></exception>
        public void ReleaseNetworkPorts()
        {
            if (this.isDisposed)
            {
                throw new ObjectDisposedException(this.DisplayName);
            }

            // Releases all ports of this session. The session stays open and can allocate again.
            this.portAllocator.ReleaseNetworkPorts(this);
        }

        /// <summary>
        /// Gets the is disposed flag.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is disposed; otherwise, <c>false</c>.
        /// </value>
        public bool IsDisposed
        {
            get
            {
                return this.isDisposed;
            }
        }

        /// <summary>
        /// Dispose OpClient session.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">Called from Dispose().</param>
        protected virtual void Dispose(bool disposing)
        {
            // A second call does nothing.
            if (this.isDisposed)
            {
                return;
            }

            try
            {
                // Cleared first so the session no longer holds a reference to the caller's data.
                this.UserData = null;
                this.portAllocator.CloseSession(this);
            }
            finally
            {
                // Set in finally, so even if CloseSession throws, the session counts as disposed
                // and Dispose does not try again.
                this.isDisposed = true;
            }
        }
    }
}

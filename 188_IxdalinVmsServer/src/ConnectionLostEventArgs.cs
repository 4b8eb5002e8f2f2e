using System;

using Belikov.GenuineChannels.TransportContext;

namespace Ixdalin.Vms.Server
{
    /// <summary>
    /// Implements a class derived from <see cref="EventArgs"/> used for pass event arguments for a connection lost.
    /// </summary>
    public class ConnectionLostEventArgs : EventArgs
    {
        private readonly string securityContext;
        private readonly HostInformation hostInformation;

        /// <summary>
        ///  Initializes a new instance of the <see cref="ConnectionLostEventArgs"/> class.
        /// </summary>
        /// <param name="hostInformation">
        /// Specifies the <see cref="Belikov.GenuineChannels.TransportContext.HostInformation"/> object.
        /// </param>
        public ConnectionLostEventArgs(HostInformation hostInformation)
        {
            this.hostInformation = hostInformation;
            // With no host, the security context is the empty string and not null, and it is taken
            // from the host URI.
            securityContext = hostInformation?.Uri ?? string.Empty;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionLostEventArgs"/> class.
        /// </summary>
        /// <param name="securityContext">
        /// The security context as a string.
        /// </param>
        public ConnectionLostEventArgs(string securityContext)
        {
            this.securityContext = securityContext;
        }

        /// <summary>
        /// Gets the security context.
        /// </summary>
        public string SecurityContext => securityContext;

        /// <summary>
        /// Gets the host information where to lost the connection.
        /// </summary>
        public HostInformation HostInformation => hostInformation;
    }
}

using System;
using System.Net.Security;

namespace Ixdalin.Vms.Shared.Subsystem.Contracts
{
    /// <summary>Connection state of a proxy to a subsystem (face recognition system, access control system).</summary>
    public enum ProxyConnectionState
    {
        Unknown,
        Connected,
        Disconnected,
        ConnectionFailed,
        ConnectionLost
    }

    public class ProxyConnectionStateChangeEventArgs : EventArgs
    {
        public ProxyConnectionStateChangeEventArgs(object connectionToken, ProxyConnectionState oldState, ProxyConnectionState newState)
        {
            ConnectionToken = connectionToken;
            OldState = oldState;
            NewState = newState;
        }

        public object ConnectionToken { get; }

        public ProxyConnectionState OldState { get; }

        public ProxyConnectionState NewState { get; }
    }

    /// <summary>The subsystem could not be reached or answered in a way the proxy cannot use.</summary>
    public class ProxyCommunicationException : Exception
    {
        public ProxyCommunicationException(string message)
            : base(message)
        {
        }

        public ProxyCommunicationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    public interface IProxySettings
    {
        /// <summary>Decides whether the subsystem's server certificate is accepted; without one every certificate is refused.</summary>
        RemoteCertificateValidationCallback ServerCertificateValidationCallback { get; }
    }
}

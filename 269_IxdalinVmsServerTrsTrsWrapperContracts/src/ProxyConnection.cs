using System;
using System.Net.Security;

namespace Ixdalin.Vms.Server.Trs.TrsWrapper.Contracts
{
    /// <summary>Connection state of a proxy to a face recognition system (TRS).</summary>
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

    /// <summary>The TRS could not be reached or answered in a way the proxy cannot use.</summary>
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
        /// <summary>Decides whether the TRS's server certificate is accepted; without one every certificate is refused.</summary>
        RemoteCertificateValidationCallback ServerCertificateValidationCallback { get; }
    }

    public class TrsProxySettings : IProxySettings
    {
        public RemoteCertificateValidationCallback ServerCertificateValidationCallback { get; set; }
    }
}

using System;
using System.Collections.Generic;
using Ixdalin.Vms.Frontend.Shared.RcppCapabilities;

namespace Ixdalin.Vms.Client.ConfigClient.RcpPlus.RcppConnector
{
    /// <summary>
    /// The outcome of one RCP+ connect (password check) to a device.
    /// </summary>
    public class ConnectResultEventArgs : EventArgs
    {
        public ConnectResultEventArgs(string ipAddress, bool succeeded, ConnectResultEnum result)
        {
            IpAddress = ipAddress;
            Succeeded = succeeded;
            Result = result;
        }

        public string IpAddress { get; private set; }

        public bool Succeeded { get; private set; }

        public ConnectResultEnum Result { get; private set; }
    }

    /// <summary>
    /// Connects to devices over RCP+, waiting for the result or reporting it through ConnectionResult.
    /// </summary>
    public interface IRcppConnection
    {
        TimeSpan DefaultTimeout { get; }

        event EventHandler Connecting;

        event EventHandler<ConnectResultEventArgs> ConnectionResult;

        ConnectResultEventArgs Connect(string protocol, string ipAddress, string password);

        ConnectResultEventArgs Connect(string protocol, string ipAddress, string password, TimeSpan timeout);

        void ConnectAsynchronously(string protocol, string ipAddress, string password);

        /// <summary>Connects to each (protocol, address, password) at once.</summary>
        void ConnectAsynchronously(IEnumerable<Tuple<string, string, string>> ipPasswordPairList);

        bool IsAsyncConnecting();
    }

    public interface IRcppConnectionFactory
    {
        IRcppConnection Create();
    }
}

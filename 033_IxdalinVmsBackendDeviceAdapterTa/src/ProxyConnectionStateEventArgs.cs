/*
 * Carries a connection state value, set once by the constructor and read-only afterwards, as data
 * for connection state change events.
 */
using System;
using Ixdalin.Vms.Backend.Shared.AdapterWebInterface;

namespace Ixdalin.Vms.Backend.DeviceAdapter.TattileAdapter
{
    internal class ProxyConnectionStateEventArgs : EventArgs
    {
        public ProxyConnectionStateEventArgs(ConnectionStateValue connectionState)
        {
            ConnectionState = connectionState;
        }

        public ConnectionStateValue ConnectionState { get; }
    }
}

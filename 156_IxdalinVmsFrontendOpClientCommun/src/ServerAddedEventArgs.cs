/*
 * Carries the proxy of a newly added central server to event handlers; the proxy is set once in
 * the constructor.
 */
using System;

namespace Ixdalin.Vms.Frontend.OpClient.Communication
{
    public class ServerAddedEventArgs : EventArgs
    {
        public ServerAddedEventArgs(ICentralServerProxy serverProxy)
        {
            this.ServerProxy = serverProxy;
        }

        public ICentralServerProxy ServerProxy { get; }
    }
}

/*
 * Event data for the CheckPasswordFeedback event: the device address, a success flag and a
 * ConnectResultEnum detail. The constructor sets all three values, and they are exposed only
 * through getters, so handlers cannot change them.
 */
using System;

namespace Ixdalin.Vms.Frontend.Shared.RcppCapabilities
{
    public class RcppSucceededEventArgs : EventArgs
    {
        private bool succeeded;

        private string ipAddress;

        private ConnectResultEnum result;

        public RcppSucceededEventArgs(string ipAddress, bool succeeded, ConnectResultEnum result)
        {
            this.succeeded = succeeded;
            this.ipAddress = ipAddress;
            this.result = result;
        }

        public bool Succeeded
        {
            get { return this.succeeded; }
        }

        public string IpAddress
        {
            get { return this.ipAddress; }
        }

        public ConnectResultEnum Result
        {
            get { return this.result; }
        }
    }
}

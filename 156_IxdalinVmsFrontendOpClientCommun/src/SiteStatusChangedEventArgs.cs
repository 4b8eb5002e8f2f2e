/*
 * Carries to event handlers the number of the site whose status changed, set once in the
 * constructor.
 */
using System;

namespace Ixdalin.Vms.Frontend.OpClient.Communication
{
    public class SiteStatusChangedEventArgs : EventArgs
    {
        public SiteStatusChangedEventArgs(int serverNumber)
        {
            this.ServerNumber = serverNumber;
        }

        public int ServerNumber { get; }
    }
}

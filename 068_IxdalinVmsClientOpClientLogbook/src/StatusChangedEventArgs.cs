/*
 * Event data carrying one status message string, assigned in the constructor and publicly
 * read-only.
 */
using System;

namespace Ixdalin.Vms.Client.OpClient.Logbook
{
    public class StatusChangedEventArgs : EventArgs
    {
        public string Message { get; private set; }

        public StatusChangedEventArgs(string message)
        {
            Message = message;
        }
    }
}

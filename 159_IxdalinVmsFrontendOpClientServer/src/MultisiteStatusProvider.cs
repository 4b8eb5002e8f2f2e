/*
 * Keeps one status text per site number for a multisite logon and notifies listeners of every
 * change. Reads and writes take a lock, so sites can report from different threads. The event is
 * raised outside the lock and carries only the site number.
 */
namespace Ixdalin.Vms.Frontend.OpClient.ServerManagement
{
    using System;
    using System.Collections.Generic;

    using Ixdalin.Vms.Frontend.OpClient.Communication;

    /// <summary>
    /// The status text of each site of a multisite logon (shown on the splash screen).
    /// </summary>
    public class MultisiteStatusProvider : IMultisiteStatusProvider
    {
        private readonly Dictionary<int, string> statuses = new Dictionary<int, string>();

        public event EventHandler<SiteStatusChangedEventArgs> SiteStatusChanged;

        public bool IsMultisiteEnabled { get; set; }

        public string GetStatus(int serverNumber)
        {
            string status;
            // Returns null for a site that has never reported.
            lock (statuses) { return statuses.TryGetValue(serverNumber, out status) ? status : null; }
        }

        public void SetStatus(int? serverNumber, string status)
        {
            if (!serverNumber.HasValue)
            {
                // A status without a site number is dropped, and no event is raised for it.
                return;
            }

            lock (statuses) { statuses[serverNumber.Value] = status; }
            // Raised after the lock is released, even when the text is the same as before;
            // handlers read the text back through GetStatus.
            SiteStatusChanged?.Invoke(this, new SiteStatusChangedEventArgs(serverNumber.Value));
        }
    }
}

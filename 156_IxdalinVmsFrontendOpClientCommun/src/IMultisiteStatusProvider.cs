/*
 * Reports whether multisite is enabled and a status string per server number, with an event
 * carrying SiteStatusChangedEventArgs.
 */
namespace Ixdalin.Vms.Frontend.OpClient.Communication
{
    using System;

    public interface IMultisiteStatusProvider
    {
        event EventHandler<SiteStatusChangedEventArgs> SiteStatusChanged;

        bool IsMultisiteEnabled { get; }
        string GetStatus(int serverNumber);
    }
}

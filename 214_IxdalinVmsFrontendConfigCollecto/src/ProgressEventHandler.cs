namespace Ixdalin.Vms.Frontend.ConfigCollector
{
    // <summary>
    // The event handler which handles the display and update of a progress bar control
    // </summary>
    internal delegate void ShowProgressHandler(object sender, UpdateProgressArgs e);

    // <summary>
    // The event handler which handles closing of a progress bar control
    // </summary>
    public delegate void ProgressClosedNotification(object sender);

    // <summary>
    // The event handler which handles creation of a progress bar control
    // </summary>
    public delegate void ProgressCreatedNotification(object sender);
}

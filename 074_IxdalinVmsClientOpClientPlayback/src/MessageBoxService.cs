using Ixdalin.HostApplication.GuiHost;

namespace Ixdalin.Vms.Client.OpClient.Playback.TimelineService.Nvr
{
  /// <summary>
  /// Message service implementation.
  /// </summary>
  internal class MessageBoxService : IMessageService
  {
    /// <summary>
    /// Show a message as modal dialog.
    /// </summary>
    /// <param name="message">The message to display.</param>
    public void ShowMessage(string message)
    {
      // Uses BeginInvoke so the call returns without waiting for the dialog to be shown or closed.
      MessageBox.BeginInvokeShowInformation(message);
    }
  }
}

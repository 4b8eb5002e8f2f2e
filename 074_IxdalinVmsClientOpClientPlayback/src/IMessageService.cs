namespace Ixdalin.Vms.Client.OpClient.Playback.TimelineService.Nvr
{
  /// <summary>
  /// Shows a message to the operator.
  /// </summary>
  internal interface IMessageService
  {
    void ShowMessage(string message);
  }
}

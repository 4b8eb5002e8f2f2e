using log4net;

namespace Ixdalin.Vms.Client.OpClient.Playback.TimelineService.Nvr
{
  /// <summary>
  /// Message service implementation. It will print the message in the logger.
  /// </summary>
  internal class LoggerMessageService : IMessageService
  {
    /// <summary>
    /// Used where no dialog should appear; messages go to the log at Info level.
    /// </summary>
    private static readonly ILog Logger = LogManager.GetLogger(typeof(LoggerMessageService));

    /// <summary>
    /// Show a message. In this implementation, message will be logged.
    /// </summary>
    /// <param name="message">The message to display.</param>
    public void ShowMessage(string message)
    {
      Logger.Info(message);
    }
  }
}

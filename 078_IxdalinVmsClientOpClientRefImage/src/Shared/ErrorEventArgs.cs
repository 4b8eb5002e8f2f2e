/*
 * Error event arguments whose message is kept as given or, when a reason is supplied, rebuilt
 * through the resource format string.
 */
namespace Ixdalin.Vms.Client.OpClient.RefImage.Shared {
  public class ErrorEventArgs : AsyncOpEventArgs {
    private readonly string message;

    public ErrorEventArgs(object clientData, string message) : base(clientData) {
      this.message = message;
    }

    public ErrorEventArgs(object clientData, string message, object reason) : this(clientData, message) {
      // With a null reason the plain message stays; otherwise the format gets the message and the
      // reason as its two arguments.
      if (reason != null) {
        this.message = string.Format(Resources.ErrorFormatString, this.message, reason);
      }
    }

    public string Message {
      get { return message; }
    }
  }
}

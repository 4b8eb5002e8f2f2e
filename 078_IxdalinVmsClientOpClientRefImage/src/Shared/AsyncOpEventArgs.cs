/*
 * Event arguments that carry an opaque object, supplied by the caller of an asynchronous
 * operation, back to that caller.
 */
using System;
namespace Ixdalin.Vms.Client.OpClient.RefImage.Shared {
  public class AsyncOpEventArgs : EventArgs {
    private object clientData;

    public AsyncOpEventArgs(object clientData) {
      this.clientData = clientData;
    }

    public object ClientData {
      get { return clientData; }
    }
  }
}

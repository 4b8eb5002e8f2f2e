/*
 * Event data that carries a content object alongside the client data, which is passed on to the
 * AsyncOpEventArgs base.
 */
using System.Diagnostics.Contracts;
using Ixdalin.Vms.Client.OpClient.RefImage.Shared;

namespace Ixdalin.Vms.Client.OpClient.RefImage.Content
{
  public class ContentAccessEventArgs : AsyncOpEventArgs
  {
    public object Content
    {
      get { return _content; }
    }

    public ContentAccessEventArgs(object content, object clientData)
      : base(clientData)
    {
      _content = content;
    }

    /// <summary>
    /// Assigned only by the constructor.
    /// </summary>
    private object _content;
  }
}

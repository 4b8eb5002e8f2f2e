/*
 * Base for the presenters. Subclasses supply Setup, Show and Host, and may override GetContent and
 * TearDown. The explicit IViewContentPresenter members call these and, after Show, raise
 * ContentDisplayed with the content and the caller's client data. Errors go to the handler given
 * at construction.
 */
using Ixdalin.Vms.Client.OpClient.RefImage.Content;
using System;
using System.Windows.Forms;

namespace Ixdalin.Vms.Client.OpClient.RefImage.View.Presenter {
  internal abstract class ViewContentPresenter : IViewContentPresenter {
    private readonly IErrorHandler errorHandler;
    private event EventHandler<ContentAccessEventArgs> contentDisplayedHandler;

    protected ViewContentPresenter(IErrorHandler errorHandler) {
      this.errorHandler = errorHandler;
    }

    internal event EventHandler<ContentAccessEventArgs> ContentDisplayed {
      add { this.contentDisplayedHandler += value; }
      remove { this.contentDisplayedHandler -= value; }
    }

    internal abstract void Show(object content);

    void IViewContentPresenter.Show(object content, object clientData) {
      Show(content);
      // The delegate is copied before the null check, so an unsubscription between the check and
      // the call cannot make it null. The event is raised whenever Show returns, including after
      // an error was reported.
      var handler = this.contentDisplayedHandler;
      if (handler != null) {
        handler(this, new ContentAccessEventArgs(content, clientData));
      }
    }

    object IViewContentPresenter.GetContent() {
      return GetContent();
    }

    internal virtual void TearDown() {
    }

    internal abstract void Setup(Control parent);

    internal abstract object Host { get; }

    protected void HandleError(object content, string message) {
      this.errorHandler.HandleError(content, message);
    }

    protected internal virtual object GetContent() {
      return null;
    }
  }
}

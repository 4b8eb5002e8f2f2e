/*
 * Base for video data controllers whose cleanup is tied to the lifetime of their view. The
 * interface entry point first subscribes to the view's deinitializing event and then runs the
 * derived AsyncHandleContent. When the view deinitializes, the handler unsubscribes itself and
 * calls Cleanup. Derived classes report completion through NotifyListener, which passes this
 * controller and its view to the listener.
 */
using System;
using Ixdalin.Vms.Client.OpClient.RefImage.View;

namespace Ixdalin.Vms.Client.OpClient.RefImage.Command.Imp
{
    abstract class DeinitializableController : IVideoDataController
    {
        #region Fields

        private readonly IBasicView basicView;
        private readonly IControllerListener listener;

        #endregion

        #region IVideoDataController Members

        void IVideoDataController.AsyncHandleContent()
        {
            basicView.ViewDeinitializating += ViewDeinitializing;
            AsyncHandleContent();
        }

        bool IVideoDataController.IsContentSuccessfullyHandled
        {
            get { return IsContentSuccessfullyHandled; }
        }

        #endregion

        #region DeinitializableController

        protected abstract void AsyncHandleContent();

        protected abstract bool IsContentSuccessfullyHandled { get; }

        protected abstract void Cleanup();

        protected internal DeinitializableController(IBasicView basicView, IControllerListener listener)
        {
            this.basicView = basicView;
            this.listener = listener;
        }

        protected IBasicView BasicView
        {
            get { return basicView; }
        }

        protected void NotifyListener()
        {
            // A null listener is allowed, and completion is then not reported.
            if (listener != null)
            {
                listener.ControllerComplete(this, BasicView);
            }
        }

        #endregion

        #region Implementation

        private void ViewDeinitializing(
            object sender,
            EventArgs e)
        {
            // Unsubscribing before Cleanup keeps a repeated deinitialize from running it again
            // through this subscription.
            basicView.ViewDeinitializating -= ViewDeinitializing;
            Cleanup();
        }

        #endregion
    }
}

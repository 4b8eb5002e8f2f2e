/*
 * Sends a focus speed to the dome: the begin step calls BeginFocus with the base completion
 * handler, and EndFocus later finishes it on the worker thread.
 */
using System;

namespace Ixdalin.Vms.Server
{
    class FocusDomeAction : DomeAction
    {
        private readonly int focusSpeed;

        internal FocusDomeAction(int focusSpeed)
        {
            this.focusSpeed = focusSpeed;
        }

        protected override void OnBeginDomeAction()
        {
            AsyncPtzService.BeginFocus(focusSpeed, BeginDomeActionCompleted, null);
        }

        protected override void OnEndDomeAction(IAsyncResult asyncResult)
        {
            AsyncPtzService.EndFocus(asyncResult);
        }
    }
}

/*
 * Sends an iris speed to the dome: the begin step calls BeginIris with the base completion
 * handler, and EndIris later finishes it on the worker thread.
 */
using System;

namespace Ixdalin.Vms.Server
{
    class IrisDomeAction : DomeAction
    {
        private readonly int irisSpeed;

        internal IrisDomeAction(int irisSpeed)
        {
            this.irisSpeed = irisSpeed;
        }

        protected override void OnBeginDomeAction()
        {
            AsyncPtzService.BeginIris(irisSpeed, BeginDomeActionCompleted, null);
        }

        protected override void OnEndDomeAction(IAsyncResult asyncResult)
        {
            AsyncPtzService.EndIris(asyncResult);
        }
    }
}

/*
 * Sends one combined pan and tilt speed to the dome: the begin step calls BeginMove with the base
 * completion handler, and EndMove later finishes it on the worker thread.
 */
using System;

namespace Ixdalin.Vms.Server
{
    class MoveDomeAction : DomeAction
    {
        private readonly int panSpeed;

        private readonly int tiltSpeed;

        internal MoveDomeAction(int panSpeed, int tiltSpeed)
        {
            this.panSpeed = panSpeed;
            this.tiltSpeed = tiltSpeed;
        }

        protected override void OnBeginDomeAction()
        {
            AsyncPtzService.BeginMove(panSpeed, tiltSpeed, BeginDomeActionCompleted, null);
        }

        protected override void OnEndDomeAction(IAsyncResult asyncResult)
        {
            AsyncPtzService.EndMove(asyncResult);
        }
    }
}

/*
 * Sends a zoom speed to the dome: the begin step calls BeginZoom with the base completion handler,
 * and EndZoom later finishes it on the worker thread.
 */
using System;

namespace Ixdalin.Vms.Server
{
    class ZoomDomeAction : DomeAction
    {
        private readonly int zoomSpeed;

        internal ZoomDomeAction(int zoomSpeed)
        {
            this.zoomSpeed = zoomSpeed;
        }

        protected override void OnBeginDomeAction()
        {
            AsyncPtzService.BeginZoom(zoomSpeed, BeginDomeActionCompleted, null);
        }

        protected override void OnEndDomeAction(IAsyncResult asyncResult)
        {
            AsyncPtzService.EndZoom(asyncResult);
        }
    }
}

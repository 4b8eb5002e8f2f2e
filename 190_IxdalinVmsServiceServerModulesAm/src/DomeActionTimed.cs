/*
 * Holds the PTZ actions of an Amg sequence step. The timed actions start a zoom, pan/tilt or focus
 * movement at the user PTZ speed, together with a one-shot timer of actionData seconds. Stop ends
 * the movement when the timer fires, when the step is left, or on disposal. Subclasses give only
 * the direction to start and the zero-speed call that stops. The preposition action moves once to
 * saved position actionData and needs no timer. Every action does nothing when the camera has no
 * dome control.
 */
using System.Threading;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Shared.Dome.Services;
using Ixdalin.Vms.Shared.Sequences.Support;

namespace Ixdalin.Vms.Service.Server.Modules.Amg.AmgSequences
{
    /// <summary>
    /// A PTZ movement at the user PTZ speed that runs for actionData seconds when the step
    /// starts, and stops then or when the step is left.
    /// </summary>
    internal abstract class DomeActionTimed : AmgSequenceDomeAction
    {
        /// <summary>
        /// Non-null only while a movement runs; Stop takes it out atomically.
        /// </summary>
        private Timer stopTimer;

        protected DomeActionTimed(ICamera camera, CameraFunction actionCameraFunction, int actionData, string threadSecurityContext)
            : base(camera, actionCameraFunction, actionData, threadSecurityContext)
        {
        }

        protected abstract void StartMovement(IDomeControl dome);

        protected abstract void StopMovement(IDomeControl dome);

        internal override void Execute()
        {
            // Without dome control no movement, no timer and no base.Execute happen.
            if (domeControl == null)
            {
                return;
            }
            StartMovement(domeControl);
            // Fires once, because the period is Timeout.Infinite: actionData 3 stops the movement
            // 3000 ms after it started. The callback runs Stop on a pool thread.
            stopTimer = new Timer(state => Stop(), null, actionData * 1000, Timeout.Infinite);
            base.Execute();
        }

        internal override void Stop()
        {
            // The timer callback, leaving the step and Dispose can call Stop at the same time;
            // only the caller that gets the timer sends the stop command, and the others return.
            var timer = Interlocked.Exchange(ref stopTimer, null);
            if (timer == null)
            {
                return;
            }
            timer.Dispose();
            if (domeControl != null)
            {
                StopMovement(domeControl);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Stops a movement still running when the action is disposed; after an earlier Stop
            // this returns at once.
            Stop();
            base.Dispose(disposing);
        }
    }

    internal class DomeActionTimedZoom : DomeActionTimed
    {
        public DomeActionTimedZoom(ICamera camera, CameraFunction actionCameraFunction, int actionData, string threadSecurityContext)
            : base(camera, actionCameraFunction, actionData, threadSecurityContext) { }

        protected override void StartMovement(IDomeControl dome)
        {
            // IptZoomIn zooms in at the user speed; any other function zooms out at the same
            // speed.
            dome.Zoom(actionCameraFunction == CameraFunction.IptZoomIn ? UserPtzSpeed : -UserPtzSpeed);
        }

        protected override void StopMovement(IDomeControl dome) { dome.Zoom(0); }
    }

    internal class DomeActionTimedMove : DomeActionTimed
    {
        public DomeActionTimedMove(ICamera camera, CameraFunction actionCameraFunction, int actionData, string threadSecurityContext)
            : base(camera, actionCameraFunction, actionData, threadSecurityContext) { }

        protected override void StartMovement(IDomeControl dome)
        {
            // Right and up are positive, left and down negative, and any other function leaves
            // that axis at 0; IptMoveLeft gives Move(-speed, 0).
            int pan = actionCameraFunction == CameraFunction.IptMoveRight ? UserPtzSpeed : actionCameraFunction == CameraFunction.IptMoveLeft ? -UserPtzSpeed : 0;
            int tilt = actionCameraFunction == CameraFunction.IptMoveUp ? UserPtzSpeed : actionCameraFunction == CameraFunction.IptMoveDown ? -UserPtzSpeed : 0;
            dome.Move(pan, tilt);
        }

        protected override void StopMovement(IDomeControl dome) { dome.Move(0, 0); }
    }

    internal class DomeActionTimedFocus : DomeActionTimed
    {
        public DomeActionTimedFocus(ICamera camera, CameraFunction actionCameraFunction, int actionData, string threadSecurityContext)
            : base(camera, actionCameraFunction, actionData, threadSecurityContext) { }

        protected override void StartMovement(IDomeControl dome)
        {
            // IptFocusFar focuses far; any other function focuses near at the same speed.
            dome.Focus(actionCameraFunction == CameraFunction.IptFocusFar ? UserPtzSpeed : -UserPtzSpeed);
        }

        protected override void StopMovement(IDomeControl dome) { dome.Focus(0); }
    }

    /// <summary>Moves the dome to the saved position numbered actionData.</summary>
    internal class DomeActionPreposition : AmgSequenceDomeAction
    {
        public DomeActionPreposition(ICamera camera, CameraFunction actionCameraFunction, int actionData, string threadSecurityContext)
            : base(camera, actionCameraFunction, actionData, threadSecurityContext) { }

        internal override void Execute()
        {
            if (domeControl == null)
            {
                return;
            }
            // A one-time jump to saved position actionData; nothing is started that Stop would
            // need to end.
            domeControl.MoveToSavedPos(actionData);
            base.Execute();
        }
    }
}

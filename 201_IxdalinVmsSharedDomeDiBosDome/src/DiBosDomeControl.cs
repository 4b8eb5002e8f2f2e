/*
 * Turns each dome control request for one camera into a command object and hands it to an injected
 * action processor. The constructor stores the processor and a camera pointer. Each supported call
 * reads the pointer's Object, wraps it with the call's arguments in a new action, and passes that
 * action on through one private helper. SavePosition, AuxOn and AuxOff send nothing, CameraData is
 * always null, and Dispose releases nothing because the class holds no resources of its own.
 */
using System;
using Ixdalin.Cctv.DeviceApi.DeviceData;
using Ixdalin.Vms.Dvs.Dibos;
using Ixdalin.Vms.Shared.Dome.DiBosDome.DomeAction;
using Ixdalin.Vms.Shared.Dome.Services;
using Ixdalin.Vms.Shared.Dome.Support;

namespace Ixdalin.Vms.Shared.Dome.DiBosDome
{
    internal class DiBosDomeControl : IDomeControl, IDisposable
    {
        private readonly DibosCameraPointer diBosCameraPointer;
        private readonly IDomeActionProcessor domeCmdProcessor;

        internal DiBosDomeControl(IDomeActionProcessor domeCmdProcessor, DibosCameraPointer diBosCameraPointer)
        {
            this.domeCmdProcessor = domeCmdProcessor;
            this.diBosCameraPointer = diBosCameraPointer;
        }

        /// <summary>
        /// Every command leaves through here, so the processor's Execute decides when an action
        /// reaches the camera; this class never calls the camera itself.
        /// </summary>
        private void EnqueueDomeAction(IDomeAction domeAction)
        {
            this.domeCmdProcessor.Execute(domeAction);
        }

        #region IDomeControl

        public void MoveToSavedPos(int savedPosId)
        {
            // Object is read anew on each call; if it is null, the action's base constructor
            // throws ArgumentNullException before anything reaches the processor.
            EnqueueDomeAction(new MoveToSavedPosDomeAction(diBosCameraPointer.Object, savedPosId));
        }

        public void SavePosition(int posId)
        {
            //currently there isn't an interface for this routine
        }

        public void CallCommand(int commandId)
        {
            EnqueueDomeAction(new CallCommandDomeAction(diBosCameraPointer.Object, commandId));
        }

        /// <summary>
        /// Gets the camera data, null for dibos cameras.
        /// </summary>
        public ICameraDeviceData CameraData => null;

        public void Focus(int focusSpeed)
        {
            // The focus action flips the sign of the speed, so a caller's 3 reaches the camera as
            // -3.
            EnqueueDomeAction(new FocusDomeAction(diBosCameraPointer.Object, focusSpeed));
        }

        public void Iris(int irisSpeed)
        {
            EnqueueDomeAction(new IrisDomeAction(diBosCameraPointer.Object, irisSpeed));
        }

        public void Zoom(int zoomSpeed)
        {
            EnqueueDomeAction(new ZoomDomeAction(diBosCameraPointer.Object, zoomSpeed));
        }

        public void Move(int panSpeed, int tiltSpeed)
        {
            EnqueueDomeAction(new MoveDomeAction(diBosCameraPointer.Object, panSpeed, tiltSpeed));
        }

        public void PanTiltZoom(int panSpeed, int tiltSpeed, int zoomSpeed)
        {
            // One action carries all three speeds; when it runs, it sends pan and tilt through
            // Move first and then zoom.
            EnqueueDomeAction(new PanTiltZoomDomeAction(diBosCameraPointer.Object, panSpeed, tiltSpeed, zoomSpeed));
        }

        /// <summary>
        /// Switch the auxiliary off
        /// </summary>
        /// <param name="command">The corresponding command</param>
        public void AuxOff(int command)
        {
            //currently there isn't an interface for this routine
        }

        /// <summary>
        /// Switch the auxiliary on
        /// </summary>
        /// <param name="command">The corresponding command</param>
        public void AuxOn(int command)
        {
            //currently there isn't an interface for this routine
        }

        #endregion

        #region IDisposable

        public void Dispose()
        {
        }

        #endregion
    }
}

/*
 * Holds one camera slot of an AMG sequence step, plus an optional dome action for that camera when
 * the user is permitted to run it. The constructor checks PTZ and aux permissions and only then
 * asks DomeActionFactory for a dome action. Execute runs that action and returns a display item
 * carrying the camera ID, while Stop and Dispose pass through to it. AmgSequence stops these
 * actions on every step change and disposes them together with the sequence.
 */
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Cctv.DeviceApi.DeviceData;
using Ixdalin.Utilities;
using Ixdalin.Vms.Shared.Sequences;
using Ixdalin.Vms.Shared.Sequences.Support;
using Ixdalin.Vms.Shared.UserService;
using log4net;
using System;

namespace Ixdalin.Vms.Service.Server.Modules.Amg.AmgSequences
{
    internal sealed class AmgSequenceAction : ISequenceAction
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(AmgSequenceAction));
        private readonly ICamera camera;
        private readonly Int32 position;
        private readonly Int32 actionData;
        private readonly CameraFunction actionCameraFunction;
        /// <summary>
        /// Null when no function is configured, when permission is missing, or after Dispose; every
        /// member checks for null before using it.
        /// </summary>
        private AmgSequenceDomeAction domeAction;

        public AmgSequenceAction(ICamera camera, Int32 position, CameraFunction actionCameraFunction, Int32 actionData, IUserPermissions userPermissions, object securityContext) {
            this.camera = camera;
            this.position = position;
            this.actionData = actionData;
            this.actionCameraFunction = actionCameraFunction;
            bool cameraFunctionAllowed = IsCameraFunctionAllowed(actionCameraFunction, camera, userPermissions);
            // None counts as allowed but creates no dome action. Any other function needs the
            // permission check to pass, and that check needs a non-null camera.
            if (cameraFunctionAllowed && actionCameraFunction != CameraFunction.None) {
                this.domeAction = DomeActionFactory.Create(camera, actionCameraFunction, actionData, (string)securityContext);
            }
            // Warns only for a real camera; with a null camera and a function other than None, the
            // action silently has no dome action.
            if(!cameraFunctionAllowed && camera != null)
            {
                logger.WarnFormat(
                    "PTZ control '{0}' for dome camera {1} via AMG sequence is not possible due to missing permission(s)!",
                    actionCameraFunction, camera.NetworkAddress);
            }

            if(logger.IsDebugEnabled)
            {
                logger.DebugFormat("AmgSequenceAction created | camera {0}, position {1}, configured action {2}, param {3}",
                                   camera != null?camera.NetworkAddress:"<null>", position, actionCameraFunction, actionData);
            }

        }

        /// <summary>
        /// None passes whatever the camera or permissions are. Otherwise both must be present, and
        /// the user needs general PTZ control plus PTZ on this camera; Aux also needs aux
        /// permission. Example: with PTZ allowed and aux denied, a PTZ function passes and Aux
        /// fails.
        /// </summary>
        private static bool IsCameraFunctionAllowed(CameraFunction function, ICamera camera, IUserPermissions permissions) {
            if (function == CameraFunction.None) {
                return true;
            }
            if (permissions == null || camera == null) {
                return false;
            }
            var cameraDeviceData = CameraDeviceData.FromCamera(camera);
            if (!permissions.PTZControl) {
                return false;
            }
            if (!permissions.PTZ(cameraDeviceData)) {
                return false;
            }
            if (!permissions.Aux(cameraDeviceData) && function == CameraFunction.Aux) {
                return false;
            }
            return true;
        }

        #region ISequenceAction Members

        public ISequenceDisplayItem Execute()
        {
            // Guid.Empty marks a slot without a camera.
            AmgSequenceDisplayItem result = new AmgSequenceDisplayItem(camera != null ? camera.ID : Guid.Empty);

            if (domeAction != null) {
                try {
                    domeAction.Execute();
                }
                catch (Exception ex) {
                    logger.Error("Unhandled exception when executing a dome action during an AMG sequence", ex);
                    // Non-critical failures are logged and swallowed, so the step still gets its
                    // display item; critical ones are rethrown.
                    if (ExceptionHandler.IsCritical(ex))
                    {
                        throw;
                    }
                }
            }

            return result;
        }

        public IDisplayable CameoDisplayable
        {
            get { return camera as IDisplayable; }
        }

        public Int32 ActionNumber
        {
            get { return position; }
        }

        public bool CameraConfigured
        {
            get { return camera != null; }
        }

        public void Stop() {
            if (domeAction != null) {
                domeAction.Stop();
            }
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("AmgSequenceAction stopped | camera {0}, position {1}, action {2}, param {3}", 
                    camera != null?camera.NetworkAddress:"<null>", 
                    position, actionCameraFunction, actionData);
            }
        }

        public void Dispose() {
            if (domeAction != null) {
                domeAction.Dispose();
            }
            // Clearing the field makes any later Stop or Execute skip the disposed dome action.
            domeAction = null;

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("AmgSequenceAction disposed | camera {0}, position {1}, action {2}, param {3}", 
                            camera != null?camera.NetworkAddress:"<null>", 
                            position, actionCameraFunction, actionData);
            }
        }

        #endregion

        internal AmgSequenceDomeAction DomeAction
        {
            get { return domeAction; }
        }
    }
}

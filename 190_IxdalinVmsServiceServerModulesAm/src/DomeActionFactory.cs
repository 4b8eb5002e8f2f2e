/*
 * Turns one sequence step, given as a camera, a camera function, an integer of action data and a
 * thread security context, into the dome action object that carries it out. The function picks the
 * action class, one class per group of related functions, and all four inputs are passed to that
 * class unchanged. A null camera or an unsupported function throws instead of yielding an action.
 */
using Ixdalin.Cctv.DeviceApi;

using System;

using Ixdalin.Vms.Shared.Sequences.Support;

namespace Ixdalin.Vms.Service.Server.Modules.Amg.AmgSequences
{
    /// <summary>
    /// This class initializes the Dome Action attributes
    /// </summary>
    internal static class DomeActionFactory
    {
        /// <summary>
        /// This method created the Dome Action Object
        /// </summary>
        /// <returns>AmgSequenceDomeAction</returns>
        public static AmgSequenceDomeAction Create(ICamera camera, CameraFunction actionCameraFunction, int actionData, string threadSecurityContext)
        {
            // The camera is checked before the function, so a null camera throws
            // ArgumentNullException even when the function is also unsupported.
            if (null == camera)
            {
                throw new ArgumentNullException("camera");
            }

            switch (actionCameraFunction)
            {
                // None still yields an action object, so a step with no camera function does not
                // throw.
                case CameraFunction.None:
                {
                    return new DomeActionEmpty(camera, actionCameraFunction, actionData, threadSecurityContext);
                }

                // Both zoom directions share one timed class, and the function passed along tells
                // it which way to go.
                case CameraFunction.IptZoomIn:
                case CameraFunction.IptZoomOut:
                {
                    return new DomeActionTimedZoom(camera, actionCameraFunction, actionData, threadSecurityContext);
                }

                case CameraFunction.IptMoveUp:
                case CameraFunction.IptMoveRight:
                case CameraFunction.IptMoveDown:
                case CameraFunction.IptMoveLeft:
                {
                    return new DomeActionTimedMove(camera, actionCameraFunction, actionData, threadSecurityContext);
                }

                case CameraFunction.IptFocusNear:
                case CameraFunction.IptFocusFar:
                {
                    return new DomeActionTimedFocus(camera, actionCameraFunction, actionData, threadSecurityContext);
                }

                case CameraFunction.Aux:
                {
                    return new DomeActionAux(camera, actionCameraFunction, actionData, threadSecurityContext);
                }

                case CameraFunction.Preposition:
                {
                    return new DomeActionPreposition(camera, actionCameraFunction, actionData, threadSecurityContext);
                }

                // Track move, wipe and NumFunctions are grouped with default, so they throw the
                // same ArgumentException as any other unlisted value.
                case CameraFunction.IptTrackMove:
                case CameraFunction.IptWipe:
                case CameraFunction.NumFunctions:
                default:
                {
                    throw new ArgumentException("Camera function '" + actionCameraFunction.ToString() + "' in sequence step is not supported!", "actionCameraFunction");
                }
            }
        }
    }
}

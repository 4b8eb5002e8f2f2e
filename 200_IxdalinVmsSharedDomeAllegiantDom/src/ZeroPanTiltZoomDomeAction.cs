using Ixdalin.Vms.Shared.Dome.Support;

namespace Ixdalin.Vms.Shared.Dome.AllegiantDome.DomeAction
{
    /// <summary>
    ///     IDomeAction implementation for zeroing a PTZ controller (using a direction bit command
    /// </summary>
    internal class ZeroPanTiltZoomDomeAction : AllegiantDomeAction
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="ZeroPanTiltZoomDomeAction" /> class.
        /// </summary>
        internal ZeroPanTiltZoomDomeAction(MatrixCameraCommandContext commandContext, int cameraId)
          : base(commandContext, cameraId)
        {
        }

        public override void Execute()
        {
            // The three parts are joined with "|" and sent in one SendCommand call, so the stop,
            // the zero pan/tilt/zoom and the direction-bit reset keep this order.
            var command = "BILINX_STOP";
            command += "|";
            command += AllegiantProtocol.PanTiltZoom(cameraId, 0, 0, 0);
            command += "|";
            command += AllegiantProtocol.ZeroPanTiltZoomWithDirectionBit(cameraId);

            commandContext.SendCommand(command);
        }
    }
}

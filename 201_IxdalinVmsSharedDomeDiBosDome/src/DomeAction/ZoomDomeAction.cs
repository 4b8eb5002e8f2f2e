/*
 * Zoom action that keeps the given zoom speed as is and forwards it to the camera's Zoom call when
 * the processor executes it.
 */
using interop.DomeCameraUnit;

namespace Ixdalin.Vms.Shared.Dome.DiBosDome.DomeAction
{
    internal class ZoomDomeAction : DiBosDomeAction
    {
        private readonly int zoomSpeed;

        public ZoomDomeAction(ICamera diBosDomeCamera, int zoomSpeed) : base(diBosDomeCamera)
        {
            this.zoomSpeed = zoomSpeed;
        }

        public override void Execute()
        {
            this.diBosDomeCamera.Zoom(this.zoomSpeed);
        }
    }
}

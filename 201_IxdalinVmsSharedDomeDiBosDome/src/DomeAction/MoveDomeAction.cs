/*
 * Pan and tilt action that keeps both speeds exactly as given and sends them together in a single
 * Move call on the camera when executed.
 */
using interop.DomeCameraUnit;

namespace Ixdalin.Vms.Shared.Dome.DiBosDome.DomeAction
{
    internal class MoveDomeAction : DiBosDomeAction
    {
        private readonly int panSpeed;
        private readonly int tiltSpeed;

        public MoveDomeAction(ICamera diBosDomeCamera, int panSpeed, int tiltSpeed) : base(diBosDomeCamera)
        {
            this.panSpeed = panSpeed;
            this.tiltSpeed = tiltSpeed;
        }

        public override void Execute()
        {
            this.diBosDomeCamera.Move(this.panSpeed, this.tiltSpeed);
        }
    }
}

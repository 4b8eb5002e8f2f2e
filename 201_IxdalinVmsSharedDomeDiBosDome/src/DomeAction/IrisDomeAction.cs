/*
 * Iris action that keeps the given iris speed as is and forwards it to the camera's Iris call when
 * the processor executes it.
 */
using interop.DomeCameraUnit;

namespace Ixdalin.Vms.Shared.Dome.DiBosDome.DomeAction
{
    internal class IrisDomeAction : DiBosDomeAction
    {
        private readonly int irisSpeed;

        public IrisDomeAction(ICamera diBosDomeCamera, int irisSpeed) : base(diBosDomeCamera)
        {
            this.irisSpeed = irisSpeed;
        }

        public override void Execute()
        {
            this.diBosDomeCamera.Iris(this.irisSpeed);
        }
    }
}

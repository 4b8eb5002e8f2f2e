/*
 * Focus action that stores the focus speed with its sign inverted and passes that stored value to
 * the camera's Focus when executed.
 */
using interop.DomeCameraUnit;

namespace Ixdalin.Vms.Shared.Dome.DiBosDome.DomeAction
{
    internal class FocusDomeAction : DiBosDomeAction
    {
        private readonly int focusSpeed;

        public FocusDomeAction(ICamera diBosDomeCamera, int focusSpeed) : base(diBosDomeCamera)
        {
            // Negation happens once, here: a speed of 5 is stored and sent as -5, and a speed of
            // -2 as 2.
            this.focusSpeed = -1 * focusSpeed;
        }

        public override void Execute()
        {
            this.diBosDomeCamera.Focus(this.focusSpeed);
        }
    }
}

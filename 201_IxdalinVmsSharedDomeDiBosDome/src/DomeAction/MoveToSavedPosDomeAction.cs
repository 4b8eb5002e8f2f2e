/*
 * Action that stores a saved position id and, when executed, asks the camera to move there through
 * MoveToSavedPos, passing the id unchanged.
 */
using interop.DomeCameraUnit;

namespace Ixdalin.Vms.Shared.Dome.DiBosDome.DomeAction
{
    internal class MoveToSavedPosDomeAction : DiBosDomeAction
    {
        private readonly int savedPosId;

        public MoveToSavedPosDomeAction(ICamera diBosDomeCamera, int savedPosId) : base(diBosDomeCamera)
        {
            this.savedPosId = savedPosId;
        }

        public override void Execute()
        {
            this.diBosDomeCamera.MoveToSavedPos(this.savedPosId);
        }
    }
}

/*
 * Command action that stores a command id at construction and, when executed, passes it unchanged
 * to the camera's CallCommand.
 */
using interop.DomeCameraUnit;

namespace Ixdalin.Vms.Shared.Dome.DiBosDome.DomeAction
{
    internal class CallCommandDomeAction : DiBosDomeAction
    {
        private readonly int commandId;

        public CallCommandDomeAction(ICamera diBosDomeCamera, int commandId) : base(diBosDomeCamera)
        {
            this.commandId = commandId;
        }

        public override void Execute()
        {
            // Runs only when the processor executes the action, not when the action is created.
            this.diBosDomeCamera.CallCommand(this.commandId);
        }
    }
}

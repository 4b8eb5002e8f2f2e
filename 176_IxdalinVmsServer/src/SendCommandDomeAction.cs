/*
 * Runs a named dome command by looking up the command in the array the device returned at
 * initialization and passing it to BeginSendCommand; an out-of-range id is logged and ends the
 * action without a service call.
 */
using System;

namespace Ixdalin.Vms.Server
{
    class SendCommandDomeAction : DomeAction
    {
        private int commandId;

        internal SendCommandDomeAction(int commandId)
        {
            this.commandId = commandId;
            // The id arrives 1-based and is stored as a 0-based index: id 1 selects Commands[0],
            // and the warning adds 1 back.
            this.commandId -= 1;
        }

        protected override void OnBeginDomeAction()
        {
            if (PtzDeviceInfo != null && PtzDeviceInfo.Commands != null &&
                commandId >= PtzDeviceInfo.Commands.GetLowerBound(0) &&
                commandId <= PtzDeviceInfo.Commands.GetUpperBound(0))
            {
                var command = PtzDeviceInfo.Commands[commandId];
                AsyncPtzService.BeginSendCommand(command, BeginDomeActionCompleted, null);
            }
            else
            {
                Logger.Warn(Uri + "Invalid command identifier: " + (commandId + 1));
                // Still reports completion so the owner moves on to its next queued action.
                NotifyDomeActionCompleted();
            }
        }

        protected override void OnEndDomeAction(IAsyncResult asyncResult)
        {
            AsyncPtzService.EndSendCommand(asyncResult);
        }
    }
}

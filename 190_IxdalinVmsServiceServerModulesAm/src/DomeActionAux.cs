/*
 * Dome action that sends the configured command number to the camera's dome control before the
 * base writes its logbook entry.
 */
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Cctv.DeviceApi.DeviceData;
using Ixdalin.Vms.Shared.Sequences.Support;

namespace Ixdalin.Vms.Service.Server.Modules.Amg.AmgSequences
{
    class DomeActionAux: AmgSequenceDomeAction
    {
        public DomeActionAux(ICamera camera, CameraFunction actionCameraFunction, int actionData, string threadSecurityContext) : base(camera, actionCameraFunction, actionData, threadSecurityContext) {
        }

        internal override void Execute()
        {
            // Without a dome control nothing is sent and no logbook entry is written.
            if (domeControl == null) {
                return;
            }
            domeControl.CallCommand(actionData);
            base.Execute();
        }
    }
}

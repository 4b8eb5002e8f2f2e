/*
 * Dome action whose Execute does nothing, so no command is sent and no logbook entry is written;
 * only the base setup and disposal of the dome control remain.
 */
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Shared.Sequences.Support;

namespace Ixdalin.Vms.Service.Server.Modules.Amg.AmgSequences
{
    class DomeActionEmpty : AmgSequenceDomeAction
    {
        public DomeActionEmpty(ICamera camera, CameraFunction actionCameraFunction, int actionData, string threadSecurityContext)
            : base(camera, actionCameraFunction, actionData, threadSecurityContext) {
        }

        internal override void Execute() { }
    }
}

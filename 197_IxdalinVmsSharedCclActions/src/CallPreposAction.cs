using System;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Vms.Shared.CclParser;
using Ixdalin.Vms.SDK;

namespace Ixdalin.Vms.Shared.CclActions
{
    /// <summary>
    /// Cmd Class Implementation for CCL command "X=CALL_PREPOS"
    /// Camera can be HD camera or Dome camera
    /// </summary>
    public class CallPreposAction : ICmdAction
    {
        /// <summary>
        /// Cached for the whole process and shared by every instance, so the manager is fetched
        /// from the service provider once.
        /// </summary>
        private static IDomeCameraManager domeCameraManagerVar;

        private static IDomeCameraManager DomeCameraManager
        {
            get
            {
                if (domeCameraManagerVar == null)
                {
                    domeCameraManagerVar = ServiceProvider.GetObject<IDomeCameraManager>();
                }

                return domeCameraManagerVar;
            }
        }

        /// <summary>
        /// Execute the CCL Action
        /// </summary>
        /// <param name="cmd">Object of the CCL command that holds it params</param>
        public void Execute(ICclCommand cmd)
        {
            // Params[0] is the dome's logical number and Params[1] the preset number, passed on
            // unchanged.
            var dome = DomeCameraManager.GetDomeCameraByLogicalNumber(cmd.Params[0]);
            // An unknown dome is reported as InvalidCameraException before any move is sent.
            if (dome.IsNull)
            {
                throw new InvalidCameraException();
            }

            DomeCameraManager.MoveToPredefinedPosition(dome, cmd.Params[1]);
        }
    }
}

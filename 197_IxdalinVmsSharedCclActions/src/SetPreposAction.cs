using System;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Vms.Shared.CclParser;
using Ixdalin.Vms.SDK;

namespace Ixdalin.Vms.Shared.CclActions
{
    /// <summary>
    /// Cmd Class Implementation for CCL command "X=SET_PREPOS"
    /// Camera can be HD camera or Dome camera
    /// </summary>
    public class SetPreposAction : ICmdAction
    {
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
            // Params[0] is the dome and Params[1] the preset number, used as given with no offset,
            // unlike RC opcode 12.
            var dome = DomeCameraManager.GetDomeCameraByLogicalNumber(cmd.Params[0]);
            // An unknown dome throws InvalidCameraException before anything is saved.
            if (dome.IsNull)
            {
                throw new InvalidCameraException();
            }

            DomeCameraManager.SavePosition(dome, cmd.Params[1]);
        }
    }
}

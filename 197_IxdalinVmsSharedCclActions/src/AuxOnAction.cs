using System;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Vms.Shared.CclParser;
using Ixdalin.Vms.SDK;

namespace Ixdalin.Vms.Shared.CclActions
{
    /// <summary>
    /// Cmd Class Implementation for CCL command "X=AUX_ON"
    /// Camera can be HD camera or Dome camera
    /// </summary>
    public class AuxOnAction : ICmdAction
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
            // Params[0] is the dome's logical number and Params[1] the auxiliary output number,
            // passed on as given.
            var dome = DomeCameraManager.GetDomeCameraByLogicalNumber(cmd.Params[0]);
            // An unknown dome throws InvalidCameraException and no output is changed.
            if (dome.IsNull)
            {
                throw new InvalidCameraException();
            }

            DomeCameraManager.AuxOn(dome, cmd.Params[1]);
        }
    }
}

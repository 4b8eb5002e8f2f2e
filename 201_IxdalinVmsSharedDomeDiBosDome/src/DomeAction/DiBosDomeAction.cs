/*
 * Base for every camera command action: it holds the camera interface that Execute will call. The
 * constructor rejects a null camera, so a bad camera fails when the action is created, not later
 * when it runs.
 */
using Ixdalin.Vms.Shared.Dome.Support;
using interop.DomeCameraUnit;
using System;

namespace Ixdalin.Vms.Shared.Dome.DiBosDome.DomeAction
{
    internal abstract class DiBosDomeAction : IDomeAction
    {
        protected readonly ICamera diBosDomeCamera;

        protected DiBosDomeAction(ICamera diBosDomeCamera)
        {
            if (diBosDomeCamera == null)
            {
                throw new ArgumentNullException(nameof(diBosDomeCamera));
            }

            this.diBosDomeCamera = diBosDomeCamera;
        }

        public abstract void Execute();
    }
}

/*
 * Carries the camera ID that an AMG sequence action returns from Execute; Guid.Empty marks a slot
 * with no camera.
 */
using System;
using Ixdalin.Vms.Shared.Sequences;

namespace Ixdalin.Vms.Service.Server.Modules.Amg.AmgSequences
{
    internal class AmgSequenceDisplayItem : ISequenceDisplayItem
    {
        private readonly Guid camera;

        internal AmgSequenceDisplayItem(Guid camera)
        {
            this.camera = camera;
        }

        #region ISequenceDisplayItem Members

        public Guid Camera
        {
            get { return camera; }
        }

        #endregion
    }
}

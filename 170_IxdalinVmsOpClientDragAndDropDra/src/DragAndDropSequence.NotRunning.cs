using System;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Shared.Sequences;

namespace Ixdalin.Vms.OpClient.DragAndDrop.DragAndDropSequence.Imp
{
    // The members of a running sequence (ISequence of 305): a dragged sequence only describes the configured
    // sequence for the place it is dropped on, so it is stopped, never plays and shows nothing by itself.
    internal partial class DragAndDropSequence
    {
        private readonly Guid runtimeId = Guid.NewGuid();

        public Guid RuntimeID { get { return runtimeId; } }

        public SequenceState State { get { return SequenceState.Stop; } }

        public void PlayForward() { throw new NotSupportedException(); }

        public void PlayBackward() { throw new NotSupportedException(); }

        public void Pause() { throw new NotSupportedException(); }

        public void StepForward() { throw new NotSupportedException(); }

        public void StepBackward() { throw new NotSupportedException(); }

        /// <summary>It is in no sequence manager, so there is nothing to unload.</summary>
        public void Unload() { }
    }

    internal partial class DragAndDropSequenceStep
    {
        public IEnumerable<IDisplayable> CameoDisplayables
        {
            get { return SequenceActions.Select(a => a.CameoDisplayable).ToList(); }
        }

        /// <summary>Never executed: nothing shown.</summary>
        public IEnumerable<ISequenceDisplayItem> DisplayItems
        {
            get { return new ISequenceDisplayItem[0]; }
        }
    }

    internal partial class DragAndDropSequenceAction
    {
        public ISequenceDisplayItem Execute() { throw new NotSupportedException(); }
    }
}

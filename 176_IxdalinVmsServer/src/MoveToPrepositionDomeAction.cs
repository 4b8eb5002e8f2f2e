/*
 * Moves the dome to a saved preset by looking up its name in the preset array the device returned
 * at initialization and passing that name to BeginMoveToPreposition; an out-of-range id is logged
 * and ends the action without a service call.
 */
using System;

namespace Ixdalin.Vms.Server
{
    class MoveToPrepositionDomeAction : DomeAction
    {
        private int prepositionId;

        internal MoveToPrepositionDomeAction(int prepositionId)
        {
            this.prepositionId = prepositionId;
            // The id arrives 1-based and is stored as a 0-based index: id 3 selects
            // Prepositions[2], and the warning adds 1 back.
            this.prepositionId -= 1;
        }

        protected override void OnBeginDomeAction()
        {
            if (PtzDeviceInfo != null && PtzDeviceInfo.Prepositions != null &&
                prepositionId >= PtzDeviceInfo.Prepositions.GetLowerBound(0) &&
                prepositionId <= PtzDeviceInfo.Prepositions.GetUpperBound(0))
            {
                var prepositionName = PtzDeviceInfo.Prepositions[prepositionId];
                AsyncPtzService.BeginMoveToPreposition(prepositionName, BeginDomeActionCompleted, null);
            }
            else
            {
                Logger.Warn(Uri + "Invalid predefined position identifier: " + (prepositionId + 1));
                // Still reports completion so the owner moves on to its next queued action.
                NotifyDomeActionCompleted();
            }
        }

        protected override void OnEndDomeAction(IAsyncResult asyncResult)
        {
            AsyncPtzService.EndMoveToPreposition(asyncResult);
        }
    }
}

/*
 * Runs an AMG sequence on the monitor positions named by its operand. Monitor2Camaras pairs each
 * step's cameras with allowed monitor positions, and on start or step change every pair is sent to
 * the AMG server service as a live camera. InitialStart marks the current step's positions with
 * this sequence's RuntimeID, and Unload clears those marks and refreshes the server matrix, so the
 * two bracket the time the sequence holds the positions. Every step change first stops the old
 * step's actions, whether a user or the timer triggers it. The AMG sequence service and discovery
 * service use MonitorPositionList and ExceedsSpace to detect overlap and overflow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ixdalin.Vms.Service.Server.Modules.Amg.AmgServerServices;
using Ixdalin.Vms.Shared.Infrastructure.Timers;
using Ixdalin.Vms.Shared.Sequences;
using Ixdalin.Vms.Shared.Sequences.Support;

namespace Ixdalin.Vms.Service.Server.Modules.Amg.AmgSequences
{
    public class AmgSequence : Sequence
    {
        /// <summary>
        /// Receives the ownership marks, live-camera requests and matrix updates for every monitor
        /// position this sequence uses.
        /// </summary>
        private readonly IAmgServerService amgServerService;

        public AmgSequence(string name, ISequenceManager sequenceManager, ITimer timer, Guid persistentId,
            Int32 logicalNumber, AmgSequenceOperand operand,IAmgServerService amgServerService) :
                base(name, sequenceManager, timer, persistentId, logicalNumber, operand)
        {
            this.amgServerService = amgServerService;
        }

        private AmgSequenceOperand Operand
        {
            // The constructor hands an AmgSequenceOperand to the base, and this cast relies on
            // that.
            get { return ( (AmgSequenceOperand) base.Operand ); }
        }

        #region Overrides of Sequence

        public override void Unload()
        {
            StopSequence(CurrentStep);
            base.Unload();
            Core.IAmgMonitorPosition releasePos = null;
            foreach (var pos in MonitorPositionList) {
                // Only positions still marked with this sequence's RuntimeID are released, so a
                // position that already carries another sequence's ID keeps it.
                if (amgServerService.GetSequenceAssigned(pos) == RuntimeID) {
                    releasePos = pos;
                    amgServerService.SetSequenceId(pos, Guid.Empty);
                }
            }
            // The matrix is refreshed once, with the AmgId of the last released position; if
            // nothing was released, no update is sent.
            if (releasePos != null) {
                amgServerService.UpdateAmgServerMatrix(releasePos.AmgId);
            }
            
        }

        public override void StepForward()
        {
            // Manual stepping stops the old step's actions and then pauses the sequence.
            StopSequence(CurrentStep);
            StepForwardAndPause();
        }

        public override void StepBackward()
        {
            StopSequence(CurrentStep);
            StepBackwardAndPause();
        }

        protected override void TimerStepForward()
        {
            // Timer stepping calls the base StepForward directly, so it does not go through the
            // pausing override above.
            StopSequence(CurrentStep);
            base.StepForward();
        }

        protected override void TimerStepBackward()
        {
            StopSequence(CurrentStep);
            base.StepBackward();
        }

        protected override void InitialStart(SequenceState startingState)
        {
            foreach (var amgPos in MonitorPositionList)
            {
                // Each position of the current step is marked with RuntimeID before the base start
                // runs.
                amgServerService.SetSequenceId(amgPos, RuntimeID);
            }
            base.InitialStart(startingState);
        }

        protected override void OnSequenceStarted(ISequenceStep newStep)
        {
            try
            {
                OnSequenceStepChangedImp(newStep);
            }
            catch (Exception ex)
            {
                // Errors while showing cameras are logged and swallowed, so the base notification
                // below still runs.
                if (Logger.IsErrorEnabled)
                    Logger.Error(string.Format("OnSequenceStarted failed on {0}, {1}", Name, RuntimeID), ex);
            }
            base.OnSequenceStarted(newStep);
        }

        protected override void OnSequenceStepChanged(ISequenceStep newStep, ISequenceStep oldStep)
        {
            try
            {
                OnSequenceStepChangedImp(newStep);
            }
            catch (Exception ex)
            {
                if (Logger.IsErrorEnabled)
                    Logger.Error(string.Format("OnSequenceStepChanged failed on {0}, {1}", Name, RuntimeID), ex);
            }
            base.OnSequenceStepChanged(newStep, oldStep);
        }

        #endregion

        internal IEnumerable<Core.IAmgMonitorPosition> MonitorPositionList {
            get {
                // Positions are recomputed from CurrentStep on each enumeration, so the list
                // follows the sequence as it steps.
                foreach (var item in Monitor2Camaras(CurrentStep)) {
                    yield return item.Key;
                }
            }
            
        }
        
        /// <summary>
        /// Pairs each camera of the step with the next entry of the start position's PositionList
        /// that is in AllowedPositions; a skipped position does not use up a camera. Example:
        /// positions A, B, C with allowed {A, C} and cameras x, y give (A, x); then B comes up with
        /// y, is skipped to C, and gives (C, y). Pairing stops when either side runs out.
        /// </summary>
        internal IEnumerable<KeyValuePair<Core.IAmgMonitorPosition, Guid>> Monitor2Camaras(ISequenceStep sequStep) {

            var returnVal = new List<KeyValuePair<Core.IAmgMonitorPosition, Guid>>();
            Ixdalin.Collections.Generic.Func<Cctv.DeviceApi.IDisplayable, Guid> selector =
                delegate(Cctv.DeviceApi.IDisplayable display) {return display != null ? display.InstanceId.ObjectId : Guid.Empty; };
            var camList = Ixdalin.Collections.Generic.Adapt.Transform(sequStep.CameoDisplayables, selector); 
            var monitors = Operand.StartPosition.PositionList.GetEnumerator();
            var cameras = camList.GetEnumerator();
            while (DriveEnumerators(monitors, cameras)){
                var monitorPosFound = true;
                bool movenext;
                do {
                    if (Operand.AllowedPositions.Contains(monitors.Current)) {
                        break;
                    }
                    movenext = monitors.MoveNext();
                    monitorPosFound = movenext;
                } while (movenext);
                // False when the positions ran out while skipping, and the remaining camera is
                // then dropped.
                if (monitorPosFound) {
                    returnVal.Add(new KeyValuePair<Core.IAmgMonitorPosition, Guid>(monitors.Current, cameras.Current));
                }
                }
            return returnVal;
        }

        private static bool DriveEnumerators(IEnumerator e1, IEnumerator e2)
        {
            bool rv1, rv2;
            return DriveEnumerators(e1, e2, out rv1, out rv2);
        }

        /// <summary>
        /// Both MoveNext calls always run, with no short-circuit, so the two enumerators advance
        /// together and rv1 and rv2 report which one ended.
        /// </summary>
        private static bool DriveEnumerators(IEnumerator e1, IEnumerator e2, out bool rv1, out bool rv2)
        {
            rv1 = e1.MoveNext();
            rv2 = e2.MoveNext();
            return (rv1 && rv2);
        }

        /// <summary>
        /// True when the monitor positions ran out while a display item was still left. Example: 2
        /// positions and 3 items give (true, true) twice, then (false, true), so true; 3 and 3 end
        /// on (false, false), so false. AllowedPositions is not consulted here.
        /// </summary>
        internal bool ExceedsSpace()
        {
            var monitors = Operand.StartPosition.PositionList.GetEnumerator();
            var cameras = CurrentStep.DisplayItems.GetEnumerator();
            bool rv1, rv2;
            while (DriveEnumerators(monitors, cameras, out rv1, out rv2))
            {}
            return (rv1 == false && rv2);
        }

        private void OnSequenceStepChangedImp(ISequenceStep newStep)
        {
            foreach (var pair in Monitor2Camaras(newStep))
            {
                // pair.Value is Guid.Empty for an empty cameo slot.
                amgServerService.ShowLiveCam(pair.Value, pair.Key);
            }
        }

        private void StopSequence(ISequenceStep step)
        {
            // The foreach cast throws InvalidCastException if a step holds an action of another
            // type.
            foreach (AmgSequenceAction action in step.SequenceActions) {
                action.Stop();
            }
        }


        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            // Base dispose runs first; then the actions of every non-empty step are disposed,
            // which also disposes their dome actions.
            foreach (var step in SequenceSteps)
            {
                if (step.IsEmpty)
                {
                    continue;
                }

                foreach (AmgSequenceAction action in step.SequenceActions)
                {
                    action.Dispose();
                }
            }
        }

        public bool CanRestart()
        {
            foreach (var step in SequenceSteps){
                foreach (var pair in Monitor2Camaras(step)){
                    // Every step is checked, not only the current one, and a single invalid
                    // position blocks the restart.
                    if (!amgServerService.IsPositionValid(pair.Key)) {
                        return false;
                    }
                }
            }
            return true;
        }

        public void RestartSequence() {
            // Marks the current step's positions with RuntimeID again, then refreshes the matrix
            // for the AMG of the first mapped position.
            InitialStart(SequenceState.InitialStart);
            
            Guid amgId = GetAmgId();

            // update matrix
            if (amgId != Guid.Empty) {
                amgServerService.UpdateAmgServerMatrix(amgId);
            }
            


        }

        private Guid GetAmgId() {
            foreach (var step in SequenceSteps) {
                foreach (var pair in Monitor2Camaras(step)) {
                    // Only the first pair found is used. Guid.Empty means no step maps any
                    // position, and RestartSequence then skips the matrix update.
                    return pair.Key.AmgId;
                }
            }
            return Guid.Empty;
        }

    }
}

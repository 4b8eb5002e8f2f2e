/*
 * Answers the sequence framework's space and overlap questions for AMG sequences. It compares each
 * sequence's current monitor mapping with its actions, and with the mappings of other sequences
 * found through the discovery service. Overflow is measured against the current step, while
 * cutting trims every step.
 */
using System.Collections;
using System.Collections.Generic;
using Ixdalin.Vms.Service.Server.Modules.Amg.AmgServerServices;
using Ixdalin.Vms.Shared.Sequences;
using log4net;

namespace Ixdalin.Vms.Service.Server.Modules.Amg.AmgSequences
{
    class AmgSequenceService: ISequenceService
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(AmgSequenceService));

        private readonly IAmgSequenceDiscoveryService sequDiscovery;

        public AmgSequenceService(IAmgSequenceDiscoveryService sequDiscovery)
        {
            this.sequDiscovery = sequDiscovery;
        }
        #region ISequenceService Members

        bool ISequenceService.SequenceExceedsSpace(ISequence sequence, ISequenceOperand op)
        {
            AmgSequence amgSeq = (AmgSequence)sequence;
            // True when the current step has more actions than mapped positions. Example: 3
            // actions but 2 usable positions gives 2 < 3, so true.
            int numCameras = amgSeq.CurrentStep.SequenceActions.Count;
            return CountOf(amgSeq.MonitorPositionList) < numCameras;
        }

        /// <summary>
        /// Counts by enumerating, so MonitorPositionList is recomputed on every call.
        /// </summary>
        private static int CountOf(IEnumerable e) {
            int count = 0;
            IEnumerator enumerator = e.GetEnumerator();
            while (enumerator.MoveNext())
            {
                count++;
            }
            return count;
        }

        /// <summary>
        /// Deferred: yields every AMG sequence whose current step maps pos, and nothing runs until
        /// the caller enumerates the result.
        /// </summary>
        private IEnumerable<ISequence> FindAll(Core.IAmgMonitorPosition pos) {
            foreach (ISequence seq in sequDiscovery.FindAll()) {
                AmgSequence amgSeq = seq as AmgSequence;
                if(amgSeq == null) {
                    continue;
                }
                foreach (var posInSeq in amgSeq.MonitorPositionList) {
                    logger.DebugFormat("[AMG-S] Checking Position {0} on Sequence {1}", posInSeq, seq.RuntimeID);
                    if (object.Equals(posInSeq, pos)) {
                        logger.DebugFormat("[AMG-S] Sequence {0} matches", seq.RuntimeID);
                        yield return seq;
                    }
                }
            }
            logger.DebugFormat("[AMG-S] no matching sequences found");
        }

        /// <summary>
        /// For each position of the given sequence, yields the other sequences that map the same
        /// position, skipping the sequence itself by RuntimeID; a sequence sharing two positions is
        /// yielded twice.
        /// </summary>
        IEnumerable<ISequence> ISequenceService.FindOverlappingSequences(ISequence sequence, ISequenceOperand op) {
            logger.DebugFormat("[AMG-S] ISequenceService.FindOverlappingSequences for Sequence {0} called", sequence.RuntimeID);
            foreach (var pos in ((AmgSequence)sequence).MonitorPositionList) {
                logger.DebugFormat("[AMG-S] Checking MonitorPos: {0} of Sequence", pos);
                foreach (ISequence seq in FindAll(pos)) {
                    logger.DebugFormat("[AMG-S] Checking Sequence {0} against Sequence {1}", sequence.RuntimeID, seq.RuntimeID);
                    if (seq.RuntimeID == sequence.RuntimeID) {
                        logger.DebugFormat("[AMG-S] Found the same sequence, ignoring it");
                        continue;
                    }
                    logger.DebugFormat("[AMG-S] Found Sequence {0}", seq.RuntimeID);
                    yield return seq;
                }
                
            }
            logger.DebugFormat("[AMG-S] no overlap found for Sequence {0}", sequence.RuntimeID);
        }

        ISequence ISequenceService.CutSequenceIfExceeds(ISequence sequence, ISequenceOperand op)
        {
            AmgSequence amgSeq = (AmgSequence)sequence;
            int numActions = amgSeq.CurrentStep.SequenceActions.Count;
            int numPositions = CountOf(amgSeq.MonitorPositionList);
            // Removes the actions beyond the position count from the end of every step, with the
            // amount taken from the current step. Example: 5 actions and 3 positions call
            // RemoveRange(3, 2) on each step.
            if ( numPositions < numActions )
            {
                int indexToRemove = numPositions;
                int rangeToRemove = numActions - numPositions;
                foreach (ISequenceStep step in amgSeq.SequenceSteps)
                {
                    step.SequenceActions.RemoveRange( indexToRemove, rangeToRemove );   
                }
            }
            return sequence;
        }

        bool ISequenceService.SequenceOverlaps(ISequence s, ISequenceOperand op)
        {
            AmgSequence seq = s as AmgSequence;
            if (seq == null) {
                return false;
            }
            // Returns false for non-AMG sequences and otherwise the result of ExceedsSpace.
            return seq.ExceedsSpace();
        }

        #endregion
    }
}

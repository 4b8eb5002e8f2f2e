/*
 * Starts, controls and stops sequences shown on analog monitor group positions. Loading is
 * delegated to the sequence loader, lookup of running sequences to the discovery service, and
 * overlap and space checks to the sequence service. A new sequence gets an operand built from its
 * display position and allowed positions. Before it plays forward, each running sequence that
 * overlaps it is unloaded and disposed. Public overloads take a monitor position or a runtime id,
 * resolve the sequence and pass it to private helpers that ignore null, so commands for positions
 * without a sequence do nothing.
 */
using System;
using System.Collections.Generic;
using Ixdalin.Utilities;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Service.Server.Modules.Amg.AmgServerServices;
using Ixdalin.Vms.Service.Server.Modules.Amg.AmgSequences;
using Ixdalin.Vms.Shared.Sequences;

namespace Ixdalin.Vms.Server.AnalogMonitorGroup
{
    internal class AmgSequenceManager : IAmgSequenceManager
    {
        private readonly IAmgSequenceDiscoveryService sequDiscovery;
        private readonly ISequenceLoaderService sequLoader;
        private readonly ISequenceService sequService;
        private readonly IAmgSequenceOperandFactory opFactory;
        /// <summary>
        /// The log category is the interface type, not this class.
        /// </summary>
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(IAmgSequenceManager));

        public AmgSequenceManager(IAmgSequenceDiscoveryService sequDiscovery, ISequenceLoaderService sequLoader, ISequenceService sequService, IAmgSequenceOperandFactory opFactory)
        {
            this.sequDiscovery = sequDiscovery;
            this.opFactory = opFactory;
            this.sequService = sequService;
            this.sequLoader = sequLoader;
        }

        /// <summary>
        /// Read-only bundle of the values needed to start a sequence: its id, dwell time, display
        /// position, the positions it may use, and whether it is automated.
        /// </summary>
        internal class SequenceParameters
        {
            public readonly InstanceId sequenceGuid;
            public readonly int userDwellTime;
            public readonly IAmgMonitorPosition displayPosition;
            public readonly IEnumerable<IAmgMonitorPosition> allowedPositions;
            public readonly bool IsAutomatedSequence;

            public SequenceParameters(InstanceId sequenceGuid, IAmgMonitorPosition displayPosition, IEnumerable<IAmgMonitorPosition> allowedPositions, int userDwellTime, bool isAutomatedSequence)
            {
                this.sequenceGuid = sequenceGuid;
                this.IsAutomatedSequence = isAutomatedSequence;
                this.userDwellTime = userDwellTime;
                this.displayPosition = displayPosition;
                this.allowedPositions = allowedPositions;
            }
        }

        public bool CanCreateSequence(InstanceId sequenceSeed)
        {
            return sequLoader.CanLoadFrom(sequenceSeed);
        }

        public bool CanCreateAutomatedSequence(IEnumerable<InstanceId> cameraIds)
        {
            return sequLoader.CanLoadAutomaticFrom(cameraIds);
        }

        /// <summary>
        /// Loads the stored sequence with an operand for the given positions and starts it. If the
        /// loader returns null, nothing starts and the result carries Guid.Empty with all three
        /// flags false.
        /// </summary>
        public AmgSequenceActionResult CreateNewSequence(InstanceId sequenceGuid, IAmgMonitorPosition displayPosition, IEnumerable<IAmgMonitorPosition> allowedPositions)
        {
            ISequenceOperand op = this.opFactory.CreateOperand(displayPosition, allowedPositions);
            var seq = this.sequLoader.Load(sequenceGuid, op);
            if (seq == null)
            {
                logger.ErrorFormat("[AMG-S]Could not load Sequence");
                return new AmgSequenceActionResult(Guid.Empty, false, false, false);
            }

            return this.StartSequencing(seq, op);
        }

        /// <summary>
        /// Same flow as CreateNewSequence, but the loader builds the sequence from a camera list,
        /// display name and dwell time.
        /// </summary>
        public AmgSequenceActionResult CreateNewAutomatedSequence(string displayName, IEnumerable<InstanceId> cameraIds, IAmgMonitorPosition displayPosition, IEnumerable<IAmgMonitorPosition> allowedPositions, int userDwellTime)
        {
            ISequenceOperand op = this.opFactory.CreateOperand(displayPosition, allowedPositions);
            var seq = this.sequLoader.LoadAutomatic(displayName, cameraIds, userDwellTime, op);
            if (seq == null)
            {
                logger.ErrorFormat("[AMG-S]Could not load Sequence");
                return new AmgSequenceActionResult(Guid.Empty, false, false, false);
            }

            return this.StartSequencing(seq, op);
        }

        /// <summary>
        /// Overlapping sequences are unloaded and disposed before the new one plays. The result
        /// holds the runtime id, success true, whether the sequence exceeds the space, and whether
        /// anything was terminated. For example, one overlapping sequence with enough space gives
        /// (id, true, false, true).
        /// </summary>
        private AmgSequenceActionResult StartSequencing(ISequence sequence, ISequenceOperand op)
        {
            bool overlapps = false;
            logger.InfoFormat("[AMG-S] Created Sequence {0}, {1}", sequence.Name, sequence.RuntimeID);
            var overlappedSequences = this.sequService.FindOverlappingSequences(sequence, op);
            foreach (var o in overlappedSequences)
            {
                logger.InfoFormat("[AMG-S] Sequence {0}, {1} overlapps Sequence {2}, {3}. Termination It", sequence.Name, sequence.RuntimeID, o.Name, o.RuntimeID);
                overlapps = true;
                o.Unload();
                o.Dispose();
            }

            // Only reported in the result; a true value does not stop the sequence from starting.
            var exceedsSpace = this.sequService.SequenceExceedsSpace(sequence, op);
            // start sequence
            sequence.PlayForward();
            logger.InfoFormat("[AMG-S] Sequence {0}, {1} started to play forward", sequence.Name, sequence.RuntimeID);
            return new AmgSequenceActionResult(sequence.RuntimeID, true, exceedsSpace, overlapps);
        }

        /// <summary>
        /// Stops each sequence the discovery service returns with Unload then Dispose; null entries
        /// are skipped by CheckAndStopSequence.
        /// </summary>
        public void UnloadAllSequences()
        {
            foreach (var seq in this.sequDiscovery.FindAll())
            {
                this.CheckAndStopSequence(seq);
            }
        }

        /// <summary>
        /// Pauses each non-null discovered sequence but keeps it loaded.
        /// </summary>
        public void PauseAllSequences()
        {
            foreach (var seq in this.sequDiscovery.FindAll())
            {
                if (seq != null)
                {
                    seq.Pause();
                    logger.InfoFormat("Sequence {0} ({1}) is paused", seq.Name, seq.LogicalNumber);
                }
            }
        }

        /// <summary>
        /// Only AmgSequence instances are considered; other sequence types stay as they are. Those
        /// reporting CanRestart are restarted, and the rest are unloaded and disposed.
        /// </summary>
        public void RestartAllSequences()
        {
            foreach (var seq in this.sequDiscovery.FindAll())
            {
                AmgSequence amg_seq = seq as AmgSequence;
                if (amg_seq != null)
                {
                    if (amg_seq.CanRestart())
                    {
                        logger.InfoFormat("Sequence {0} ({1}) will be restarted", amg_seq.Name, amg_seq.LogicalNumber);
                        amg_seq.RestartSequence();
                    }
                    else
                    {
                        logger.WarnFormat("Sequence {0} ({1}) cannot be restarted (AMG monitor may have changed) and thus will be unloaded!", amg_seq.Name, amg_seq.LogicalNumber);
                        this.CheckAndStopSequence(seq);
                    }
                }
            }
        }

        public void CheckAndStopSequence(IAmgMonitorPosition pos)
        {
            ISequence seq = this.sequDiscovery.Find(pos);
            this.CheckAndStopSequence(seq);
        }

        public void CheckAndStopSequence(Guid runtimeId)
        {
            var seq = this.sequDiscovery.FindByRuntimeId(runtimeId);
            this.CheckAndStopSequence(seq);
        }

        /// <summary>
        /// Common end of both public overloads. A null sequence, meaning nothing was found, is
        /// ignored; otherwise Unload runs before Dispose.
        /// </summary>
        private void CheckAndStopSequence(ISequence sequ)
        {
            if (sequ == null)
            {
                return;
            }

            sequ.Unload();
            sequ.Dispose();
        }

        /// <summary>
        /// Logs only when a sequence is found at the position; the private overload then ignores
        /// null.
        /// </summary>
        public void ControlSequence(AmgSequenceCommand cmd, IAmgMonitorPosition pos)
        {
            var seq = this.sequDiscovery.Find(pos);
            if (seq != null)
            {
                logger.InfoFormat("ControlSequence: about to {5} for sequence {4} on Pos({0},{1},{2}) on Amg '{3}'", pos.Row, pos.Col, pos.PanePosition, pos.AmgId, seq.Name, cmd.ToString());
            }

            this.ControlSequence(cmd, seq);
        }

        public void ControlSequence(AmgSequenceCommand cmd, Guid runtimeId)
        {
            logger.DebugFormat("ControlSequence: trying to access sequence {0}", runtimeId);
            var seq = this.sequDiscovery.FindByRuntimeId(runtimeId);
            logger.InfoFormat("ControlSequence: Sequence found {0}", runtimeId);
            this.ControlSequence(cmd, seq);
        }

        /// <summary>
        /// Collects the runtime ids of all running instances of the given stored sequence id; the
        /// list is empty when none runs.
        /// </summary>
        public IEnumerable<Guid> GetRunningSequences(Guid sequenceSeed)
        {
            var ret = new List<Guid>();
            foreach (var seq in this.sequDiscovery.Find(sequenceSeed))
            {
                ret.Add(seq.RuntimeID);
            }

            return ret;
        }

        /// <summary>
        /// Returns Guid.Empty when no sequence is found at the position.
        /// </summary>
        public Guid GetRunningSequence(IAmgMonitorPosition pos)
        {
            var seq = this.sequDiscovery.Find(pos);
            if (seq != null)
            {
                return seq.RuntimeID;
            }
            else
            {
                return Guid.Empty;
            }
        }

        /// <summary>
        /// Maps a runtime id back to the stored sequence id (seq.ID), or Guid.Empty if no sequence
        /// has that runtime id.
        /// </summary>
        public Guid GetSequenceSeed(Guid runtimeId)
        {
            var seq = this.sequDiscovery.FindByRuntimeId(runtimeId);
            if (seq != null)
            {
                return seq.ID;
            }
            else
            {
                return Guid.Empty;
            }
        }

        /// <summary>
        /// Null is ignored. Terminate pauses before unloading and disposing, and any command value
        /// not listed falls to default and does nothing.
        /// </summary>
        private void ControlSequence(AmgSequenceCommand cmd, ISequence seq)
        {
            if (seq == null)
            {
                return;
            }

            switch (cmd)
            {
                case AmgSequenceCommand.Pause:
                    seq.Pause();
                    break;
                case AmgSequenceCommand.StepForward:
                    seq.StepForward();
                    break;
                case AmgSequenceCommand.StepBackward:
                    seq.StepBackward();
                    break;
                case AmgSequenceCommand.PlayForward:
                    seq.PlayForward();
                    break;
                case AmgSequenceCommand.PlayBackward:
                    seq.PlayBackward();
                    break;
                case AmgSequenceCommand.Terminate:
                    seq.Pause();
                    seq.Unload();
                    seq.Dispose();
                    break;
                default:
                    break;
            }
        }
    }
}

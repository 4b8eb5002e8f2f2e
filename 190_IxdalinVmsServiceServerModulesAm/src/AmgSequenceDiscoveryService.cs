/*
 * Wraps a sequence discovery service and adds a lookup for the AMG sequence that currently maps a
 * given monitor position.
 */
using System;
using Ixdalin.Vms.Service.Server.Modules.Amg.AmgServerServices;
using Ixdalin.Vms.Shared.Sequences;
using Ixdalin.Vms.Shared.Sequences.Support;
using log4net;

namespace Ixdalin.Vms.Service.Server.Modules.Amg.AmgSequences
{
    internal class AmgSequenceDiscoveryService : SequenceDiscoveryServiceProxy,IAmgSequenceDiscoveryService
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(AmgSequenceDiscoveryService));

        internal AmgSequenceDiscoveryService(ISequenceDiscoveryService sequenceDiscoveryService): base(sequenceDiscoveryService)
        {}

        /// <summary>
        /// Returns the first AmgSequence, in FindAll order, whose current step maps a position
        /// equal to pos by object.Equals. Other sequence types are skipped, and null means no
        /// match. Positions of steps other than the current one are not checked.
        /// </summary>
        ISequence IAmgSequenceDiscoveryService.Find(Core.IAmgMonitorPosition pos) {
            foreach (ISequence seq in ((ISequenceDiscoveryService)this).FindAll()) {
                AmgSequence amgSeq = seq as AmgSequence;
                if (amgSeq == null) {
                    continue;
                }

                foreach (var posInSeq in amgSeq.MonitorPositionList) {
                    logger.DebugFormat("[AMG-S] Checking Position {0} on Sequence {1}", posInSeq, seq.RuntimeID);
                    if (object.Equals(posInSeq, pos)) {
                        logger.DebugFormat("[AMG-S] Sequence {0} matches", seq.RuntimeID);
                        return seq;
                    }
                }
            }
            logger.DebugFormat("[AMG-S] no matching sequences found");
            return null;
        }
    }
}

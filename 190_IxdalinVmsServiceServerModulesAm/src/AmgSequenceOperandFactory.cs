using System.Collections.Generic;
using Ixdalin.Vms.Service.Server.Modules.Amg.AmgServerServices;
using Ixdalin.Vms.Shared.Sequences;

namespace Ixdalin.Vms.Service.Server.Modules.Amg.AmgSequences
{
    /// <summary>
    /// Realizes an factory in order to get a individual sequnce operand
    /// </summary>
    class AmgSequenceOperandFactory: IAmgSequenceOperandFactory
    {
        /// <summary>
        /// create a new sequence operand for AMG
        /// </summary>
        /// <param name="pos">the monitor position</param>
        /// <param name="allowedPositions">the list of allowed monitor positions</param>
        ISequenceOperand IAmgSequenceOperandFactory.CreateOperand(Core.IAmgMonitorPosition pos, IEnumerable<Core.IAmgMonitorPosition> allowedPositions)
        {
            // The start position need not be in allowedPositions; positions outside the set are
            // skipped when cameras are mapped.
            return new AmgSequenceOperand(pos, allowedPositions);
        }
    }
}

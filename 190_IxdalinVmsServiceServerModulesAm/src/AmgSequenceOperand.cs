/*
 * Holds the monitor position an AMG sequence starts from and the set of positions it may use.
 * AmgSequence walks StartPosition.PositionList and skips entries that are not in AllowedPositions.
 */
using System.Collections.Generic;
using Ixdalin.Collections.Generic;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Shared.Sequences;

namespace Ixdalin.Vms.Service.Server.Modules.Amg.AmgSequences
{
    public class AmgSequenceOperand : ISequenceOperand
    {
        private readonly IAmgMonitorPosition startPosition;
        private readonly Ixdalin.Collections.Generic.IReadOnlyCollection<IAmgMonitorPosition> allowedPositions;

        internal AmgSequenceOperand(IAmgMonitorPosition startPosition, IEnumerable<IAmgMonitorPosition> allowedPositions)
        {
            this.startPosition = startPosition;
            // The positions go into a new set behind a read-only view, so duplicates collapse and
            // callers cannot change the set through the property.
            this.allowedPositions = Adapt.ReadOnly<IAmgMonitorPosition>(new Hashset<IAmgMonitorPosition>(allowedPositions));
        }

        public IAmgMonitorPosition StartPosition {
            get { return startPosition; }
        }

        public Ixdalin.Collections.Generic.IReadOnlyCollection<IAmgMonitorPosition> AllowedPositions {
            get { return allowedPositions; }
        }
    }
}

/*
 * Yields free ports in order from a set of ranges, skipping any port listed as used. The used
 * ports are copied into a HashSet at construction. The ranges are walked lazily through a single
 * enumerator and sorted by lower bound unless the caller opts out. Each call to TryGetNextFreePort
 * resumes after the last port it returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Infrastructure;

namespace Ixdalin.Vms.Frontend.Shared.PortAllocation
{
    public class PortEnumerator
    {
        private readonly ISet<int> usedPorts;
        private readonly IEnumerator<PortRange> portRangesEnumerator;

        private PortRange currentPortRange;
        private int current;

        public PortEnumerator(IEnumerable<int> usedPorts, IEnumerable<PortRange> portRanges)
            : this(usedPorts, portRanges, true)
        { }

        public PortEnumerator(IEnumerable<int> usedPorts, IEnumerable<PortRange> portRanges, bool sortPortRanges)
        {
            // The copy means later changes to the caller's collection are not seen.
            this.usedPorts = new HashSet<int>(usedPorts);
            if (sortPortRanges)
            {
                portRanges = portRanges.OrderBy(r => r.Min);
            }

            this.portRangesEnumerator = portRanges.GetEnumerator();
            this.currentPortRange = this.GetNextPortRange();
            if (this.currentPortRange != null)
            {
                // Starting one below Min lets the first increment in TryGetNextFreePort land on
                // Min.
                this.current = this.currentPortRange.Min - 1;
            }
        }

        public bool TryGetNextFreePort(out int returnValue)
        {
            returnValue = -1;

            while (true)
            {
                if (this.currentPortRange == null)
                {
                    return false;
                }

                ++this.current;
                // Past the end of the current range the next range is loaded. A range whose Max is
                // below Min is passed over the same way. When no ranges are left, the method
                // returns false with -1.
                if (this.current > this.currentPortRange.Max)
                {
                    this.currentPortRange = this.GetNextPortRange();
                    if (this.currentPortRange != null)
                    {
                        this.current = this.currentPortRange.Min - 1;
                    }
                }
                else if (!this.usedPorts.Contains(this.current))
                {
                    break;
                }
            }

            returnValue = this.current;
            return true;
        }

        /// <summary>
        /// Get the next port range, or null when there is none left
        /// </summary>
        private PortRange GetNextPortRange()
        {
            return this.portRangesEnumerator.MoveNext() ? this.portRangesEnumerator.Current : null;
        }
    }
}

/*
 * Hands out blocks of ports from a window between a lowest and a highest port, keeping each port's
 * state as one bit where set means taken. The string constructor marks every port outside the
 * listed ranges as permanently taken. Allocate searches from a rotating cursor and aligns only the
 * first port of a request to the granularity. It returns the ports as runs of consecutive ports,
 * or an empty list if the request cannot be met in full. Free clears bits again, and both methods
 * lock the same object, so the count and the bits change together.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Ixdalin.Vms.Frontend.Shared.PortAllocation
{
    public class PortAllocator
    {
        private const string MessagePortRangeAndGranularity = "The port range does not include a port that satisfies the granularity.";

        /// <summary>
        /// Bit values for the ports array: false marks a free port and true a taken one.
        /// </summary>
        private const bool AVAILABLE = false;
        private const bool USED = true;

        private readonly int min;
        private readonly int max;
        private readonly int granularity;
        /// <summary>
        /// Number of ports from min to max inclusive. For the string form this also counts the gaps
        /// between ranges.
        /// </summary>
        private readonly int capacity;
        private readonly BitArray ports;
        private readonly string description;
        private readonly IPortScanner scanner;

        /// <summary>
        /// Cursor where the next search starts. It persists between calls, so successive
        /// allocations move round-robin through the window instead of reusing the lowest ports.
        /// </summary>
        private int next;
        /// <summary>
        /// Number of set bits in ports. It is adjusted each time a bit flips, so AvailableCount
        /// needs no scan.
        /// </summary>
        private int usedCount;

        public PortAllocator(int minPort, int maxPort)
            : this(minPort, maxPort, 1, null)
        { }

        public PortAllocator(int minPort, int maxPort, int allocationGranularity)
            : this(minPort, maxPort, allocationGranularity, null)
        { }

        public PortAllocator(int minPort, int maxPort, int allocationGranularity, IPortScanner portScanner)
        {
            Infrastructure.ArgumentGuard.ArgumentGuard.VerifyRange(minPort, 1, 65535, "minPort");
            Infrastructure.ArgumentGuard.ArgumentGuard.VerifyRange(maxPort, minPort, 65535, "maxPort");
            Infrastructure.ArgumentGuard.ArgumentGuard.VerifyRange(allocationGranularity, 1, 65535, "allocationGranularity");

            // Rejects a window that holds no port aligned to the granularity. With min 5001, max
            // 5009 and granularity 10, 5001 % 10 = 1 and the next aligned port, 5010, is above
            // max, so this throws. A min that is already a multiple passes directly.
            if ((((minPort % allocationGranularity) > 0) && (((minPort / allocationGranularity + 1) * allocationGranularity) > maxPort)))
            {
                throw new ArgumentException(MessagePortRangeAndGranularity, "allocationGranularity");
            }

            min = minPort;
            next = minPort;
            max = maxPort;
            capacity = maxPort - minPort + 1;

            this.ports = new BitArray(this.capacity, AVAILABLE);
            this.usedCount = 0;

            this.granularity = allocationGranularity;
            this.description = string.Format("Ranges: {0}-{1}, Granularity: {2}", minPort, maxPort, allocationGranularity);
            this.scanner = portScanner;
        }

        public PortAllocator(string portRanges)
            : this(portRanges, 1, null)
        { }

        public PortAllocator(string portRanges, int allocationGranularity)
            : this(portRanges, allocationGranularity, null)
        { }

        public PortAllocator(string portRanges, int allocationGranularity, IPortScanner portScanner)
        {
            Infrastructure.ArgumentGuard.ArgumentGuard.VerifyNullOrEmpty(portRanges, "portRanges");
            Infrastructure.ArgumentGuard.ArgumentGuard.VerifyRange(allocationGranularity, 1, 65535, "allocationGranularity");

            // Parses the range list and yields the overall lowest and highest ports as min and
            // max, which size the bit array.
            IEnumerable<PortRange> portRangeList = PortRange.FromString(portRanges, out min, out max);

            if ((((min % allocationGranularity) > 0) && (((min / allocationGranularity + 1) * allocationGranularity) > max)))
            {
                throw new ArgumentException(MessagePortRangeAndGranularity, "allocationGranularity");
            }

            next = min;

            capacity = max - min + 1;

            // Starts with every port taken, then frees only the ports the ranges name, so ports in
            // the gaps between ranges can never be allocated. With ranges 5000-5009 and 5020-5029,
            // capacity is 30 but 10 ports stay taken.
            this.ports = new BitArray(this.capacity, USED);
            this.usedCount = this.capacity;

            this.granularity = allocationGranularity;
            this.description = string.Format("Ranges: {0}, Granularity: {1}", portRanges, allocationGranularity);
            this.scanner = portScanner;

            foreach (PortRange portRange in portRangeList)
            {
                for (int port = portRange.Min; port <= portRange.Max; port++)
                {
                    int currentPortIndex = port - min;
                    // Testing the bit first keeps overlapping ranges from decrementing usedCount
                    // twice for the same port.
                    if (ports[currentPortIndex])
                    {
                        ports[currentPortIndex] = AVAILABLE;
                        usedCount--;
                    }
                }
            }
        }

        public int Capacity
        {
            get
            {
                return this.capacity;
            }
        }

        public int UsedCount
        {
            get
            {
                return this.usedCount;
            }
        }

        public int AvailableCount
        {
            get
            {
                return this.capacity - this.usedCount;
            }
        }

        public IEnumerable<PortRange> Allocate(int portCount)
        {
            return this.Allocate(portCount, false);
        }

        public IEnumerable<PortRange> Allocate(int portCount, bool scanForUsedPorts)
        {
            List<PortRange> returnValue;

            lock (this.ports)
            {
                // When asked and a scanner exists, ports it reports as in use are marked taken
                // first. Ports already marked are not counted again.
                if ((this.scanner != null && scanForUsedPorts))
                {
                    foreach (int port in this.scanner.GetUsedPorts(min, max))
                    {
                        int usedPortIndex = port - min;
                        if (!this.ports[usedPortIndex])
                        {
                            this.ports[usedPortIndex] = true;
                            this.usedCount++;
                        }
                    }
                }

                returnValue = new List<PortRange>();

                PortRange currentPortRange = null;

                // Returns an empty list at once when too few ports are free. A request for zero
                // ports also ends with an empty list, because the loop below never runs.
                if ((this.usedCount + portCount) > this.capacity)
                {
                    return returnValue;
                }

                // test if the next port is in the middle of the granularity
                if ((next % granularity) > 0)
                {
                    // move to beginning of next granularity
                    next = (next / granularity + 1) * granularity;
                    // With min 5000 and granularity 10, a cursor at 5003 moves to 5010. If the
                    // aligned port is past max, the search restarts at min.
                    if (next > max)
                    {
                        next = min;
                    }
                }

                // Remembers where the search began, so a full lap of the window can be detected.
                int start = next;

                bool cancel = false;
                for (int count = 0; !cancel && count < portCount; count++)
                {
                    // Skips taken ports. Skipping a gap ends the current run, so the next free
                    // port starts a new PortRange. Returning to start means no free port is left.
                    while (!cancel && ports[next - min])
                    {
                        next++;
                        if (next > max)
                        {
                            next = min;
                        }
                        if (next == start)
                        {
                            cancel = true;
                        }
                        else
                        {
                            currentPortRange = null;
                        }
                    }

                    if (!cancel)
                    {
                        if (currentPortRange == null)
                        {
                            currentPortRange = new PortRange(next, next);
                            returnValue.Add(currentPortRange);
                        }
                        else
                        {
                            // A port contiguous with the last one extends the open range instead
                            // of adding a new one.
                            currentPortRange.Max = next;
                        }

                        ports[next - min] = USED;

                        this.usedCount++;

                        next++;
                        // Wrapping past max closes the current run, because a range cannot
                        // continue from max back to min.
                        if (next > this.max)
                        {
                            next = min;
                            currentPortRange = null;
                        }

                        // Landing back on start while ports are still needed means the lap is
                        // complete and the request cannot be filled.
                        if (next == start && count < portCount - 1)
                        {
                            cancel = true;
                        }
                    }
                }

                // Rolls back a partial result: every port taken by the loop above is freed again
                // and usedCount is lowered to match.
                if (cancel)
                {
                    foreach (PortRange range in returnValue)
                    {
                        for (int port = range.Min; port <= range.Max; port++)
                        {
                            ports[port - min] = AVAILABLE;
                            this.usedCount--;
                        }
                    }

                    returnValue.Clear();
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Frees every port in the given ranges. A null argument does nothing.
        /// </summary>
        public void Free(IEnumerable<PortRange> portRanges)
        {
            if (portRanges != null)
            {
                lock (this.ports)
                {
                    foreach (PortRange range in portRanges)
                    {
                        // Ranges are clipped to the window, so ports outside min..max are ignored
                        // instead of indexing past the array.
                        int importantMin = Math.Max(min, range.Min);
                        int importantMax = Math.Min(max, range.Max);

                        for (int port = importantMin; port <= importantMax; port++)
                        {
                            int currentPortIndex = port - min;
                            // Only set bits are cleared and counted, so freeing a port twice does
                            // not lower usedCount twice.
                            if (ports[currentPortIndex])
                            {
                                this.ports[currentPortIndex] = AVAILABLE;
                                this.usedCount--;
                            }
                        }
                    }
                }
            }
        }

        public override string ToString()
        {
            return this.description;
        }
    }
}

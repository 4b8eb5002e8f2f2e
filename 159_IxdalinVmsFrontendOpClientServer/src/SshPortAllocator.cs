/*
 * Hands out local port ranges for SSH tunnels from two PortAllocator pools, one for VMS services
 * and one for network devices, each built from its own range string. A session made by
 * CreateSession records every range it gets, tagged with its pool, so that ReleaseNetworkPorts can
 * give each range back to the right allocator and CloseSession can forget the session. One lock
 * guards the allocators, the session table and the id counter.
 */
namespace Ixdalin.Vms.Frontend.OpClient.ServerManagement
{
    using System.Collections.Generic;
    using System.Linq;

    using Ixdalin.Vms.Frontend.OpClient.Communication;
    using Ixdalin.Vms.Frontend.Shared.PortAllocation;

    /// <summary>
    /// Hands out the local ports of the SSH tunnels: one allocator for the server's own services,
    /// one for the network devices behind it. Each session keeps what it got until it is released.
    /// </summary>
    public class SshPortAllocator : ISshPortAllocator
    {
        private readonly object sync = new object();
        private readonly Dictionary<SshProxyPortTarget, PortAllocator> allocators;
        private readonly Dictionary<SshPortAllocatorSession, List<KeyValuePair<SshProxyPortTarget, PortRange>>> allocations =
            new Dictionary<SshPortAllocatorSession, List<KeyValuePair<SshProxyPortTarget, PortRange>>>();
        private int nextSessionId;

        public SshPortAllocator(string vmsServicePortRanges, string networkDevicePortRanges)
        {
            allocators = new Dictionary<SshProxyPortTarget, PortAllocator>
            {
                { SshProxyPortTarget.VmsService, new PortAllocator(vmsServicePortRanges) },
                { SshProxyPortTarget.NetworkDevice, new PortAllocator(networkDevicePortRanges) }
            };
        }

        public ISshPortAllocatorSession CreateSession(string displayName, object userData)
        {
            lock (sync)
            {
                // Ids rise from 1 within this allocator, and the session is registered before it
                // is returned so that its first allocation finds its list.
                var session = new SshPortAllocatorSession(this, ++nextSessionId, displayName, userData);
                allocations.Add(session, new List<KeyValuePair<SshProxyPortTarget, PortRange>>());
                return session;
            }
        }

        internal ICollection<SshPortRange> AllocateNetworkPorts(SshPortAllocatorSession session, SshProxyPortTarget portTarget, int portCount)
        {
            lock (sync)
            {
                // The ranges are listed once, so the ranges recorded against the session are
                // exactly the ones returned as SshPortRange.
                var ranges = allocators[portTarget].Allocate(portCount).ToList();
                allocations[session].AddRange(ranges.Select(r => new KeyValuePair<SshProxyPortTarget, PortRange>(portTarget, r)));
                return ranges.Select(r => new SshPortRange(r.Min, r.Max)).ToList();
            }
        }

        internal void ReleaseNetworkPorts(SshPortAllocatorSession session)
        {
            lock (sync)
            {
                List<KeyValuePair<SshProxyPortTarget, PortRange>> held;
                // A session that is unknown or already closed has nothing to free.
                if (!allocations.TryGetValue(session, out held))
                {
                    return;
                }

                // Grouping by target frees each pool in a single call, with only the ranges taken
                // from that pool.
                foreach (var group in held.GroupBy(h => h.Key))
                {
                    allocators[group.Key].Free(group.Select(h => h.Value).ToList());
                }

                // The list is emptied but kept, so the session can allocate again.
                held.Clear();
            }
        }

        internal void CloseSession(SshPortAllocatorSession session)
        {
            lock (sync)
            {
                // Called while the lock is already held; the lock is re-entrant for the same
                // thread, so the nested lock inside ReleaseNetworkPorts does not block.
                ReleaseNetworkPorts(session);
                allocations.Remove(session);
            }
        }
    }
}

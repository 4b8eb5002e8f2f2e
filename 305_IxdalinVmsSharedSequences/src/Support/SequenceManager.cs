/*
 * Keeps the list of live sequences and answers lookups over it. Sequences call Add and Remove
 * themselves, and every lookup works on a snapshot taken under the list's lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixdalin.Vms.Shared.Sequences.Support
{
    /// <summary>The running sequences of a program: the manager the sequences add themselves to, and their discovery.</summary>
    public class SequenceManager : ISequenceManager, ISequenceDiscoveryService
    {
        private readonly List<ISequence> sequences = new List<ISequence>();

        public void Add(ISequence sequence)
        {
            lock (sequences)
            {
                // Adding the same instance twice keeps one entry.
                if (!sequences.Contains(sequence))
                {
                    sequences.Add(sequence);
                }
            }
        }

        public void Remove(ISequence sequence)
        {
            lock (sequences)
            {
                sequences.Remove(sequence);
            }
        }

        public IEnumerable<ISequence> FindAll()
        {
            lock (sequences)
            {
                // Returns a copy, so callers can iterate while sequences join or leave.
                return sequences.ToList();
            }
        }

        public IEnumerable<ISequence> Find(Guid sequenceSeed)
        {
            // Several running sequences can share one persistent ID, so all matches are returned.
            return FindAll().Where(s => s.ID == sequenceSeed).ToList();
        }

        public ISequence FindByRuntimeId(Guid runtimeId)
        {
            // Runtime IDs differ per instance, so at most one match is expected; no match gives
            // null.
            return FindAll().FirstOrDefault(s => s.RuntimeID == runtimeId);
        }
    }

    /// <summary>Passes discovery on to another discovery service; specialised discoveries add their own lookups.</summary>
    public class SequenceDiscoveryServiceProxy : ISequenceDiscoveryService
    {
        private readonly ISequenceDiscoveryService sequenceDiscoveryService;

        public SequenceDiscoveryServiceProxy(ISequenceDiscoveryService sequenceDiscoveryService)
        {
            this.sequenceDiscoveryService = sequenceDiscoveryService;
        }

        public IEnumerable<ISequence> FindAll()
        {
            // Forwards unchanged; the wrapped service does all the work.
            return sequenceDiscoveryService.FindAll();
        }

        public IEnumerable<ISequence> Find(Guid sequenceSeed)
        {
            return sequenceDiscoveryService.Find(sequenceSeed);
        }

        public ISequence FindByRuntimeId(Guid runtimeId)
        {
            return sequenceDiscoveryService.FindByRuntimeId(runtimeId);
        }
    }
}

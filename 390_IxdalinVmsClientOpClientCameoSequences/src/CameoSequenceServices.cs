/*
 * Fits sequences onto a cameo operand. A sequence needs as many cameos as its largest step has
 * actions (CameoSequence.MaxActions), and steps can be trimmed to the cameos available. Before a
 * new sequence plays, running cameo sequences that share any of its cameos are unloaded. The
 * discovery service finds running cameo sequences by cameo or by content through the wrapped
 * sequence discovery service. Every operand is cast to CameoSequenceOperand.
 */
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using Ixdalin.Vms.Shared.Sequences;
using Ixdalin.Vms.Shared.Sequences.Support;

namespace Ixdalin.Vms.Client.OpClient.CameoSequences
{
    /// <summary>"CameoSequenceService" of the wiring: a sequence needs one cameo per action of its largest step.</summary>
    public class CameoSequenceService : ICameoSequenceService
    {
        private readonly ICameoSequenceDiscoveryService discovery;

        public CameoSequenceService(ICameoSequenceDiscoveryService discovery)
        {
            this.discovery = discovery;
        }

        public bool SequenceExceedsSpace(ISequence sequence, ISequenceOperand op)
        {
            // With 3 cameos and a largest step of 4 actions this is true; equal counts give false.
            return ((CameoSequenceOperand)op).Cameos.Count < CameoSequence.MaxActions(sequence);
        }

        /// <summary>Removes from every step the actions that have no cameo left.</summary>
        public ISequence CutSequenceIfExceeds(ISequence sequence, ISequenceOperand op)
        {
            int cameos = ((CameoSequenceOperand)op).Cameos.Count;
            foreach (ISequenceStep step in sequence.SequenceSteps)
            {
                if (step.SequenceActions.Count > cameos)
                {
                    // Keeps the first actions of each step in order and changes the sequence in
                    // place. For example, 2 cameos and a step of 5 actions leave that step with 2
                    // actions.
                    step.SequenceActions.RemoveRange(cameos, step.SequenceActions.Count - cameos);
                }
            }
            return sequence;
        }

        public bool SequenceOverlaps(ISequence sequence, ISequenceOperand op)
        {
            return FindOverlappingSequences(sequence, op).Any();
        }

        /// <summary>The other running cameo sequences using one of the cameos the sequence would use.</summary>
        public IEnumerable<ISequence> FindOverlappingSequences(ISequence sequence, ISequenceOperand op)
        {
            // Only the cameos the sequence would occupy count. For example, 6 cameos and a largest
            // step of 2 actions check just the first two.
            List<ICameo> cameos = ((CameoSequenceOperand)op).Cameos.Take(CameoSequence.MaxActions(sequence)).ToList();
            // The sequence itself is excluded by RuntimeID. The list is materialized, so
            // StartSequencing can dispose the matches while it iterates.
            return discovery.FindAll().OfType<CameoSequence>()
                .Where(s => s.RuntimeID != sequence.RuntimeID && s.Cameos.Intersect(cameos).Any())
                .Cast<ISequence>().ToList();
        }

        public void StartSequencing(ISequence sequence, ISequenceOperand op, bool cutIfExceeds)
        {
            if (cutIfExceeds)
            {
                sequence = CutSequenceIfExceeds(sequence, op);
            }
            foreach (ISequence replaced in FindOverlappingSequences(sequence, op))
            {
                // Each overlapping sequence is unloaded and disposed before the new one plays
                // forward.
                replaced.Unload();
                replaced.Dispose();
            }
            sequence.PlayForward();
        }

        public bool SequenceContainsCameo(ISequence sequence, ICameo cameo)
        {
            var cameoSequence = sequence as CameoSequence;
            // A sequence that is not a CameoSequence never contains a cameo.
            return cameoSequence != null && cameoSequence.Cameos.Contains(cameo);
        }
    }

    /// <summary>"CameoSequenceDiscoveryService" of the wiring, on the running sequences of the sequence manager.</summary>
    public class CameoSequenceDiscoveryService : SequenceDiscoveryServiceProxy, ICameoSequenceDiscoveryService
    {
        public CameoSequenceDiscoveryService(ISequenceDiscoveryService sequenceDiscoveryService)
            : base(sequenceDiscoveryService)
        {
        }

        public ISequence Find(ICameo cameo)
        {
            // Returns the first running cameo sequence that holds the cameo; a null cameo gives
            // null without a search.
            return cameo == null ? null : FindAll().OfType<CameoSequence>().FirstOrDefault(s => s.Cameos.Contains(cameo));
        }

        public ISequence Find(ICameoContent content)
        {
            // Returns the first running cameo sequence whose Shows accepts the content, or null.
            return FindAll().OfType<CameoSequence>().FirstOrDefault(s => s.Shows(content));
        }
    }
}

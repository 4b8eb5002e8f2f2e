/*
 * Loads a stored sequence onto a decoder for a CCL command. The first parameter is the sequence
 * logical number, resolved to a sequence seed, and the second is the decoder logical number; both
 * must resolve before DisplaySequence is called. Unlike the MON_ actions, the sequence comes from
 * the sequence manager rather than from what the decoder is already playing.
 */
using Ixdalin.IoCServiceProvider;
using Ixdalin.Vms.Shared.CclParser;
using Ixdalin.Vms.SDK;

namespace Ixdalin.Vms.Shared.CclActions
{
    /// <summary>
    /// Cmd Class Implementation for CCL command "X=SEQ_REQ"
    /// </summary>
    public class SeqReqAction : ICmdAction
    {
        /// <summary>
        /// Cached statically on first use and shared by all instances.
        /// </summary>
        private static ISequenceManager sequenceManagerVar;
        private static IDecoderManager decoderManagerVar;

        private static ISequenceManager SequenceManager
        {
            get
            {
                if (sequenceManagerVar == null)
                {
                    sequenceManagerVar = ServiceProvider.GetObject<ISequenceManager>();
                }

                return sequenceManagerVar;
            }
        }

        private static IDecoderManager DecoderManager
        {
            get
            {
                if (decoderManagerVar == null)
                {
                    decoderManagerVar = ServiceProvider.GetObject<IDecoderManager>();
                }

                return decoderManagerVar;
            }
        }

        /// <summary>
        /// Execute the CCL Action
        /// </summary>
        /// <param name="cmd">Object of the CCL command that holds it params</param>
        public void Execute(ICclCommand cmd)
        {
            // Checked first, so an unknown sequence throws InvalidSequenceException even if the
            // decoder number is also bad.
            var sequenceSeed = SequenceManager.GetSequenceSeedByLogicalNumber(cmd.Params[0]);
            if (sequenceSeed.IsNull)
            {
                throw new InvalidSequenceException();
            }

            var decoder = DecoderManager.GetDecoderByLogicalNumber(cmd.Params[1]);
            if (decoder.IsNull)
            {
                throw new ArgumentOutOfRangeException();
            }

            DecoderManager.DisplaySequence(decoder, sequenceSeed);
        }
    }
}

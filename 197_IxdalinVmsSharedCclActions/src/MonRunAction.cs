/*
 * Runs the sequence playing on a decoder forward, for a CCL command whose first parameter is the
 * decoder logical number. The decoder is resolved and asked for its current sequence, and that
 * sequence is handed to the sequence manager. The calls made are the same as in MonNextAction.
 */
using Ixdalin.IoCServiceProvider;
using Ixdalin.Vms.Shared.CclParser;
using Ixdalin.Vms.SDK;

namespace Ixdalin.Vms.Shared.CclActions
{
    /// <summary>
    /// Cmd Class Implementation for CCL command "X=MON_RUN"
    /// </summary>
    public class MonRunAction : ICmdAction
    {
        /// <summary>
        /// Static and filled lazily by the property below, so one resolved manager serves every
        /// instance.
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
            var decoder = DecoderManager.GetDecoderByLogicalNumber(cmd.Params[0]);
            // An unknown decoder number fails with ArgumentOutOfRangeException before the sequence
            // lookup.
            if (decoder.IsNull)
            {
                throw new ArgumentOutOfRangeException();
            }

            // A decoder whose sequence result reports IsNull throws InvalidSequenceException, and
            // PlayForward is not called.
            var sequence = DecoderManager.GetSequenceOnDecoder(decoder);
            if (sequence.IsNull)
            {
                throw new InvalidSequenceException();
            }

            SequenceManager.PlayForward(sequence);
        }
    }
}

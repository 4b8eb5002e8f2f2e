/*
 * Adapts an ISequence to the keyboard's sequence controller, forwarding the steps and mapping
 * IsPlaying onto the sequence state.
 */
using Ixdalin.Vms.Shared.Keyboard;
using Ixdalin.Vms.Shared.Sequences;

namespace Ixdalin.Vms.Client.OpClient.Keyboard
{
    internal class SequenceController : ISequenceController
    {
        private readonly ISequence sequence;

        public SequenceController(ISequence s)
        {
            this.sequence = s;
        }

        #region IPlaybackController Members

        public bool IsPlaying
        {
            // Any state other than Pause counts as playing; setting true always plays forward.
            get { return sequence.State != SequenceState.Pause; }
            set
            {
                if (value)
                    sequence.PlayForward();
                else
                    sequence.Pause();
            }
        }

        public void StepForward()
        {
            sequence.StepForward();
        }

        public void StepBackward()
        {
            sequence.StepBackward();
        }

        #endregion
    }
}

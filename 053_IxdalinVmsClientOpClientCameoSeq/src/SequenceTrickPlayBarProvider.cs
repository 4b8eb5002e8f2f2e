/*
 * Drives a cameo's trick play bar for a loaded sequence. Setup arms the bar, makes Pause,
 * PlayBackward and PlayForward radio buttons and presses the one that matches the sequence's
 * current state. It then follows state changes until TearDown undoes this. Button presses become
 * host commands, and the processing flag stops state changes raised while such a command runs from
 * being echoed back to the bar.
 */
using System;
using Ixdalin.Vms.Client.OpClient.TrickPlayBar.Api;
using Ixdalin.Vms.Shared.Sequences;
using Ixdalin.HostApplication.GuiHost;

namespace Ixdalin.Vms.Client.OpClient.CameoSequences.Controller
{
    class SequenceTrickPlayBarProvider : TrickPlayProvider
    {
        private readonly ISequence sequence;
        /// <summary>
        /// True only while OnButton runs a command; sequence_SequenceStateChanged ignores events
        /// during that time.
        /// </summary>
        private Boolean processing;

        public SequenceTrickPlayBarProvider(ISequence sequence)
        {
            this.sequence = sequence;
        }

        protected override void Setup()
        {
            Enable(true);
            // Backward and Forward stay disabled while a sequence is shown.
            Backward.IsEnabled = false;
            Forward.IsEnabled = false;
            Pause.IsRadio = true;
            PlayBackward.IsRadio = true;
            PlayForward.IsRadio = true;
            SetToolTips();

            sequence.SequenceStateChanged += sequence_SequenceStateChanged;
            // Stop, and any state not listed, presses no button.
            switch (sequence.State)
            {
                case SequenceState.Pause:
                    Pause.IsPressed = true;
                    break;
                case SequenceState.PlayForward:
                    PlayForward.IsPressed = true;
                    break;
                case SequenceState.PlayBackward:
                    PlayBackward.IsPressed = true;
                    break;
            }
        }

        /// <summary>
        /// Stop disables the whole bar and Pause presses the Pause button; other states change
        /// nothing.
        /// </summary>
        private void sequence_SequenceStateChanged(Object sender, SequenceStateChangedEventArgs e)
        {
            if (processing)
            {
                return;
            }
            switch (e.NewState)
            {
                case SequenceState.Stop:
                    Enable(false);
                    break;
                case (SequenceState.Pause):
                    ClickButton(Pause);
                    break;
            }
        }

        private void ResetToolTips()
        {
        }

        private void SetToolTips()
        {
        }

        protected override void TearDown()
        {
            Enable(false);
            Pause.IsRadio = false;
            PlayBackward.IsRadio = false;
            PlayForward.IsRadio = false;
            sequence.SequenceStateChanged -= sequence_SequenceStateChanged;
            ResetToolTips();
        }

        protected override void OnButton(TrickPlayButton button)
        {
            try
            {
                processing = true;
                // The command name is the button name with Sequence in front, so a button named
                // Pause issues SequencePause. The finally block clears the flag even if the
                // command throws.
                GuiHost.CommandMgr.Execute("Sequence" + button.Name);
            }
            finally
            {
                processing = false;
            }
        }

        protected override void OnBackward() { }

        protected override void OnStepBackward() { }

        protected override void OnPlayBackward() { }

        protected override void OnPause() { }

        protected override void OnForward() { }

        protected override void OnStepForward() { }

        protected override void OnPlayForward() { }
    }
}

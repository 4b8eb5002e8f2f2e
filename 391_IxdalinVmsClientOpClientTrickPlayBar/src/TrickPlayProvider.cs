using System;

namespace Ixdalin.Vms.Client.OpClient.TrickPlayBar.Api
{
    /// <summary>A button of the trick-play bar; its name is the one of its command (Pause, PlayForward...).</summary>
    public class TrickPlayButton
    {
        private readonly Action<TrickPlayButton> pressed;

        internal TrickPlayButton(string name, Action<TrickPlayButton> pressed)
        {
            Name = name;
            this.pressed = pressed;
        }

        public string Name { get; private set; }

        public bool IsEnabled { get; set; }

        /// <summary>A radio button stays pressed and releases the other pressed radio buttons.</summary>
        public bool IsRadio { get; set; }

        public bool IsPressed { get; set; }

        /// <summary>The operator pressed the button (ignored while it is disabled).</summary>
        public void Press()
        {
            if (IsEnabled)
            {
                pressed(this);
            }
        }
    }

    /// <summary>
    /// What the trick-play bar controls for the cameo it is set for (see TrickPlayBarMgr): it sets up the bar's buttons
    /// when it is set and gets their presses, first as <see cref="OnButton"/>, then as the button's own handler.
    /// </summary>
    public abstract class TrickPlayProvider
    {
        protected TrickPlayProvider()
        {
            Backward = new TrickPlayButton("Backward", Pressed);
            StepBackward = new TrickPlayButton("StepBackward", Pressed);
            PlayBackward = new TrickPlayButton("PlayBackward", Pressed);
            Pause = new TrickPlayButton("Pause", Pressed);
            PlayForward = new TrickPlayButton("PlayForward", Pressed);
            StepForward = new TrickPlayButton("StepForward", Pressed);
            Forward = new TrickPlayButton("Forward", Pressed);
        }

        public TrickPlayButton Backward { get; private set; }
        public TrickPlayButton StepBackward { get; private set; }
        public TrickPlayButton PlayBackward { get; private set; }
        public TrickPlayButton Pause { get; private set; }
        public TrickPlayButton PlayForward { get; private set; }
        public TrickPlayButton StepForward { get; private set; }
        public TrickPlayButton Forward { get; private set; }

        private TrickPlayButton[] Buttons
        {
            get { return new[] { Backward, StepBackward, PlayBackward, Pause, PlayForward, StepForward, Forward }; }
        }

        internal void Attach()
        {
            Setup();
        }

        internal void Detach()
        {
            TearDown();
        }

        protected abstract void Setup();

        protected abstract void TearDown();

        protected abstract void OnButton(TrickPlayButton button);

        protected abstract void OnBackward();
        protected abstract void OnStepBackward();
        protected abstract void OnPlayBackward();
        protected abstract void OnPause();
        protected abstract void OnForward();
        protected abstract void OnStepForward();
        protected abstract void OnPlayForward();

        /// <summary>Enables or disables all buttons.</summary>
        protected void Enable(bool enable)
        {
            foreach (TrickPlayButton button in Buttons)
            {
                button.IsEnabled = enable;
            }
        }

        /// <summary>Shows the button pressed, as a press by the operator would, without running its command.</summary>
        protected void ClickButton(TrickPlayButton button)
        {
            if (button.IsRadio)
            {
                foreach (TrickPlayButton other in Buttons)
                {
                    other.IsPressed = other.IsRadio && ReferenceEquals(other, button);
                }
            }
        }

        private void Pressed(TrickPlayButton button)
        {
            ClickButton(button);
            OnButton(button);
            if (button == Backward) OnBackward();
            else if (button == StepBackward) OnStepBackward();
            else if (button == PlayBackward) OnPlayBackward();
            else if (button == Pause) OnPause();
            else if (button == Forward) OnForward();
            else if (button == StepForward) OnStepForward();
            else if (button == PlayForward) OnPlayForward();
        }
    }
}

using System;
using System.Windows.Forms;

namespace Ixdalin.HostApplication.Gui.InfragisticsTools
{
    /// <summary>
    /// Switches a blink phase on and off every interval (ms) on the GUI thread and reports each phase.
    /// </summary>
    public class BlinkingProvider : IDisposable
    {
        private readonly Timer timer;
        private bool isBlinkingOn;

        public BlinkingProvider(int interval)
        {
            timer = new Timer { Interval = interval };
            timer.Tick += (sender, e) =>
            {
                isBlinkingOn = !isBlinkingOn;
                OnStateChanged?.Invoke(isBlinkingOn);
            };
            timer.Start();
        }

        public event Action<bool> OnStateChanged;

        public void Dispose()
        {
            timer.Dispose();
        }
    }

    /// <summary>
    /// Blinks the tab of a dockable pane with the phases of a blinking provider while enabled.
    /// </summary>
    public class DockableControlPaneBlinker : IDisposable
    {
        private readonly Infragistics.Win.UltraWinDock.DockableControlPane pane;
        private readonly BlinkingProvider blinkingProvider;

        public DockableControlPaneBlinker(Infragistics.Win.UltraWinDock.DockableControlPane pane, BlinkingProvider blinkingProvider)
        {
            this.pane = pane;
            this.blinkingProvider = blinkingProvider;
            blinkingProvider.OnStateChanged += OnBlinkingStateChanged;
        }

        public bool TabBlinkingEnabled { get; set; }

        private void OnBlinkingStateChanged(bool isBlinkingOn)
        {
            pane.Settings.TabAppearance.BackColor = TabBlinkingEnabled && isBlinkingOn ? System.Drawing.Color.Red : System.Drawing.Color.Empty;
        }

        public void Dispose()
        {
            blinkingProvider.OnStateChanged -= OnBlinkingStateChanged;
        }
    }
}

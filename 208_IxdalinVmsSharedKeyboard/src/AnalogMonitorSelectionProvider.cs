/*
 * Binds the keyboard's monitor-select and camera-display callbacks to one analog selection mode.
 * The mode is entered at construction and is always reported as the current mode, and as analog.
 */
namespace Ixdalin.Vms.Shared.Keyboard
{
    internal class AnalogMonitorSelectionProvider : IMonitorSelectionProvider
    {
        private readonly IMonitorSelectionMode analogMode;

        public AnalogMonitorSelectionProvider(IKeyboard keyboard, IMonitorSelectionMode analog)
        {
            keyboard.SelectMonitor = SelectMonitor;
            keyboard.DisplayCamera = DisplayCamera;
            analogMode = analog;
            analogMode.Enter();
        }

        private bool SelectMonitor(int groupNr, int monitorNr)
        {
            // Each monitor selection leaves and re-enters the analog mode before passing on the
            // group and monitor numbers, so the mode's Enter logic runs again for every selection.
            analogMode.Leave();
            analogMode.Enter();
            return analogMode.SelectMonitor(groupNr, monitorNr);
        }

        private bool DisplayCamera(int cameraNr)
        {
            return analogMode.DisplayCamera(cameraNr);
        }

        public IMonitorSelectionMode Current
        {
            get { return analogMode; }
        }

        public bool IsAnalog
        {
            get { return true; }
        }
    }
}

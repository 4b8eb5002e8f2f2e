using Ixdalin.Vms.Client.OpClient.DczKeyboard.States;

namespace Ixdalin.Vms.Client.OpClient.DczKeyboard.Imp.StateProvider
{
    /// <summary>The keyboard's PTZ mode (<see cref="PtzModeState"/>).</summary>
    public class PtzModeStateProvider : HostApplication.Api.StateProvider.StateProvider
    {
        public PtzModeStateProvider() : base(PtzModeState.NotActive)
        {
        }
    }

    /// <summary>Whether the camera last switched to an analog monitor is a dome.</summary>
    public class SelectedAmgCameraIsDomeStateProvider : HostApplication.Api.StateProvider.StateProvider
    {
        public SelectedAmgCameraIsDomeStateProvider() : base(false)
        {
        }
    }

    /// <summary>Whether the keyboard moves analog-monitor domes to prepositions.</summary>
    public class AmgPrePosModeEnabledStateProvider : HostApplication.Api.StateProvider.StateProvider
    {
        public AmgPrePosModeEnabledStateProvider() : base(false)
        {
        }

        public void ToggleState()
        {
            SetState(!(bool)State);
        }
    }
}

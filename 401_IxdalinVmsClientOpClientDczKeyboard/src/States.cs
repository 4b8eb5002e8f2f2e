namespace Ixdalin.Vms.Client.OpClient.DczKeyboard.States
{
    /// <summary>The DCZ keyboard as the commands see it: its LED grid (rows and columns 1 to 9).</summary>
    public interface IDczKeyboard
    {
        void SetLed(int row, int column, LedState ledState);
    }

    public enum LedState
    {
        ColorOff,
        ColorRed
    }

    /// <summary>What the joystick drives: nothing, the dome of the selected cameo, or the dome on an analog monitor.</summary>
    public enum PtzModeState
    {
        NotActive,
        CameraMode,
        PreselectionMode
    }
}

using System;

namespace Ixdalin.Vms.Client.OpClient.DczKeyboard.StateProvider
{
    /// <summary>What the number typed on the keyboard selects.</summary>
    public enum KeyboardNumericType
    {
        CameraNumber,
        SequenceNumber,
        MonitorNumber,
        ServerNumber,
        MonitorNumber_AmgCamera
    }

    /// <summary>The number typed on the keyboard and what it is for.</summary>
    public interface IKeyboardNumericStateProvider
    {
        event EventHandler StateChanged;

        KeyboardNumericType KeyboardNumericType { get; }

        decimal? Numeric { get; }

        void SetState(KeyboardNumericType keyboardNumericType);

        void ResetNumeric();
    }
}

namespace Ixdalin.Vms.Client.OpClient.DczKeyboard.StateProvider
{
    /// <summary>
    /// "KeyboardNumericStateProvider" of the wiring: the keyboard puts the number typed in <see cref="Numeric"/>; the
    /// key pressed before it (<see cref="SetState"/>) says what the number is for.
    /// </summary>
    public class KeyboardNumericStateProvider : IKeyboardNumericStateProvider
    {
        public event EventHandler StateChanged;

        public KeyboardNumericType KeyboardNumericType { get; private set; }

        public decimal? Numeric { get; set; }

        public void SetState(KeyboardNumericType keyboardNumericType)
        {
            KeyboardNumericType = keyboardNumericType;
            StateChanged?.Invoke(this, EventArgs.Empty);
        }

        public void ResetNumeric()
        {
            Numeric = null;
        }
    }
}

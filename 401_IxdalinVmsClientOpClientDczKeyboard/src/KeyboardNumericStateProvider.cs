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

namespace Ixdalin.Vms.Client.OpClient.UserOptions
{
    /// <summary>
    /// The operator's options that no options page draws: the keyboard's.
    /// </summary>
    public interface INonGraphicalUserOptions
    {
        /// <summary>The server whose numbers the keyboard takes when a number has no server part (multisite).</summary>
        int KeyboardDefaultServerLogicalNumber { get; set; }

        /// <summary>The joystick switches to PTZ when a dome is selected.</summary>
        bool AutomaticKeyboardPtzModeOnDomeSelection { get; }
    }
}

using System;

namespace Ixdalin.Vms.Client.OpClient.Audio.AudioIntercom.UI
{
    public interface IIntercomButton
    {
        /// <summary>
        /// Determines whether user can actually push the button.
        /// </summary>
        bool Enabled { set; }
        /// <summary>
        /// Determines whether the button appears in the tool bar
        /// </summary>
        bool Visible { set; }

        /// <summary>
        /// Retrieves the intercom's state.
        /// </summary>
        IntercomState State { get; }

        /// <summary>
        /// Occurs when the button is pressed or released (to toggle).
        /// </summary>
        event EventHandler<IntercomEventArgs> Switched;
    }
}

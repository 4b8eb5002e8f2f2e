using System;

namespace Ixdalin.Vms.Client.OpClient.UserOptions
{
    /// <summary>
    /// The operator's options, with a notice when one changes.
    /// </summary>
    public interface IUserOptions
    {
        /// <summary>Volume of the alarm sound (0-100).</summary>
        int AlarmSoundVolume { get; }

        event EventHandler AlarmSoundVolumeChanged;

        /// <summary>Seconds each camera of a sequence made from dropped cameras (or a folder) is shown.</summary>
        int SequencingDwellTime { get; }

        /// <summary>The audio intercom talks both ways at once (full duplex) rather than muting the camera while talking.</summary>
        bool AudioIntercomUseFullDuplex { get; }

        event EventHandler AudioIntercomUseFullDuplexChanged;
    }
}

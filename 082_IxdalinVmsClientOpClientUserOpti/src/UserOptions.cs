using System;
using Ixdalin.HostApplication.Api;

namespace Ixdalin.Vms.Client.OpClient.UserOptions.Imp
{
    /// <summary>
    /// The operator's options; they are kept in the "UserOptions" entry of the user preferences, which
    /// UserOptionsLoader loads into and saves from here. An option not stored yet has its default (full alarm volume,
    /// the system settings' default sequence dwell time of 10 s, half duplex intercom); loaded preferences count as a
    /// change of each option.
    /// </summary>
    public class UserOptions : IUserOptions, ICameraOptions, INonGraphicalUserOptions
    {
        private UserPreferences userPreferences = new UserPreferences();

        public UserPreferences UserPreferences
        {
            get => userPreferences;
            set
            {
                userPreferences = value;
                AlarmSoundVolumeChanged?.Invoke(this, EventArgs.Empty);
                AudioIntercomUseFullDuplexChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler AlarmSoundVolumeChanged;

        public event EventHandler AudioIntercomUseFullDuplexChanged;

        public int AlarmSoundVolume => userPreferences.OfTypeInt()[nameof(AlarmSoundVolume), 100];

        public int SequencingDwellTime => userPreferences.OfTypeInt()[nameof(SequencingDwellTime), 10];

        public bool AudioIntercomUseFullDuplex => userPreferences.OfTypeBool()[nameof(AudioIntercomUseFullDuplex), false];

        public int KeyboardDefaultServerLogicalNumber
        {
            get => userPreferences.OfTypeInt()[nameof(KeyboardDefaultServerLogicalNumber), 0];
            set => userPreferences.OfTypeInt()[nameof(KeyboardDefaultServerLogicalNumber)] = value;
        }

        public bool AutomaticKeyboardPtzModeOnDomeSelection => userPreferences.OfTypeBool()[nameof(AutomaticKeyboardPtzModeOnDomeSelection), false];
    }
}

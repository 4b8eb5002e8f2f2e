/*
 * Holds the alarm sound volume taken from the user options and announces changes. When the options
 * raise AlarmSoundVolumeChanged, the value is reloaded and passed to the VolumeChanged
 * subscribers, such as the audio players.
 */
using System;
using Ixdalin.Vms.Client.OpClient.UserOptions;

namespace Ixdalin.Vms.Client.OpClient.Alarms.AlarmAudio
{
    internal class AlarmAudioVolumeProvider
    {
        #region Private Fields

        private readonly IUserOptions userOptions;

        /// <summary>
        /// The 50 is overwritten by LoadVolume in the constructor.
        /// </summary>
        private int volume = 50;

        #endregion

        #region Constructors

        public AlarmAudioVolumeProvider(IUserOptions userOptions)
        {
            this.userOptions = userOptions;
            LoadVolume();
            userOptions.AlarmSoundVolumeChanged += userOptions_AlarmSoundVolumeChanged;
        }

        #endregion

        #region Event Handlers

        private void userOptions_AlarmSoundVolumeChanged(object sender, EventArgs e)
        {
            LoadVolume();
            // The volume is reloaded before the event is raised, so Volume already holds the new
            // value inside handlers.
            if (VolumeChanged != null)
            {
                VolumeChanged(Volume);
            }
        }

        #endregion

        #region Properties

        public delegate void VolumeChangedHandler(int volume);

        public event VolumeChangedHandler VolumeChanged;

        public int Volume
        {
            get { return volume; }
        }

        #endregion

        #region Private Methods

        private void LoadVolume()
        {
            volume = userOptions.AlarmSoundVolume;
        }

        #endregion
    }
}

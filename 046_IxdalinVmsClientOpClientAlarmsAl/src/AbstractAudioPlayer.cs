/*
 * Base class for the alarm audio players. It keeps the Audio instance that a subclass is currently
 * playing, and it applies each user volume change to that instance while it plays, through the
 * volume provider's VolumeChanged event. Subclasses decide how Play, Stop and Resume start and end
 * playback by setting CurrentAudio.
 */
using Ixdalin.QuartzLib;

namespace Ixdalin.Vms.Client.OpClient.Alarms.AlarmAudio
{
    internal abstract class AbstractAudioPlayer : IAudioPlayer
    {
        #region Protected Fields

        protected AlarmAudioVolumeProvider volumeProvider;

        #endregion

        #region Private Fields

        private Audio currentAudio;

        #endregion

        #region Constructors

        public AbstractAudioPlayer(AlarmAudioVolumeProvider volumeProvider)
        {
            this.volumeProvider = volumeProvider;
            // The player subscribes here, so it follows volume changes for as long as it exists.
            this.volumeProvider.VolumeChanged += Instance_VolumeChanged;
        }

        #endregion

        #region Event Handlers

        private void Instance_VolumeChanged(int volume)
        {
            if (CurrentAudio != null)
            {
                CurrentAudio.Volume(volume);
            }
        }

        #endregion

        #region Properties

        protected Audio CurrentAudio
        {
            get { return currentAudio; }
            set { currentAudio = value; }
        }

        #endregion

        #region IAudioPlayer Members

        public abstract void Play(string audioFilePath);

        public abstract void Stop();

        public abstract void Resume();

        #endregion
    }
}

/*
 * A player that starts the alarm file with the current volume on each Play and ends it on Stop,
 * with no timer or replay of its own.
 */
using Ixdalin.QuartzLib;

namespace Ixdalin.Vms.Client.OpClient.Alarms.AlarmAudio
{
    internal class ContinuousAudioPlayer : AbstractAudioPlayer
    {

        public ContinuousAudioPlayer(AlarmAudioVolumeProvider volumeProvider)
            : base(volumeProvider)
        {
        }

        #region AbstractAudioPlayer Members

        public override void Play(string audioFilePath)
        {
            if (CurrentAudio != null)
            {
                Stop();
            }

            if (audioFilePath == null || audioFilePath == string.Empty)
            {
                return;
            }

            CurrentAudio = AudioPlayer.Play(audioFilePath, volumeProvider.Volume);
        }

        public override void Stop()
        {
            if (CurrentAudio == null)
            {
                return;
            }
            CurrentAudio.Stop();
            CurrentAudio = null;
        }

        /// <summary>
        /// Stop has already discarded the audio, so there is nothing to resume; sound returns only
        /// with the next Play.
        /// </summary>
        public override void Resume()
        {
        }

        #endregion
    }
}

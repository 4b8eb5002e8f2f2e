/*
 * A player that replays the alarm file on a timer. Play starts the sound and arms a periodic timer
 * whose period is the clip length, plus the configured pause, plus a small slip. Play, Stop and
 * the timer callback share the stopped flag and CurrentAudio under one mutex, so a callback that
 * runs after Stop sees the flag and plays nothing. Stop disarms the timer but keeps the audio,
 * which lets Resume re-arm it.
 */
using System.Threading;
using Ixdalin.QuartzLib;
using Ixdalin.Vms.Client.Services.AlarmService;

namespace Ixdalin.Vms.Client.OpClient.Alarms.AlarmAudio
{
    internal class RepeatedAudioPlayer : AbstractAudioPlayer
    {
        #region Private Fields

        //a small slip that should be aware of
        private const int SLIP = 100;

        private readonly Mutex mutex = new Mutex();

        /// <summary>
        /// The pause between plays, in seconds, read once from the configuration.
        /// </summary>
        private int repeatTime;

        /// <summary>
        /// Created disarmed; StartTimer and StopTimer only change its schedule.
        /// </summary>
        private Timer repeatTimer;

        private string currentAudioPath;

        /// <summary>
        /// Set by Stop and cleared by Play and Resume; the callback checks it under the mutex
        /// before playing.
        /// </summary>
        private volatile bool stopped;

        #endregion

        #region Constructors

        public RepeatedAudioPlayer(IAlarmConfigurationProvider alarmConfigProvider, AlarmAudioVolumeProvider volumeProvider)
            : base(volumeProvider)
        {
            repeatTime = alarmConfigProvider.AlarmAudioRepeatTime;
            repeatTimer = new Timer(repeatTimer_TimerCallback, null, Timeout.Infinite, Timeout.Infinite);
        }

        #endregion

        #region IAudioPlayer Members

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

            currentAudioPath = audioFilePath;

            try
            {
                mutex.WaitOne();
                stopped = false;
                PlayAudio();
            }
            finally
            {
                mutex.ReleaseMutex();
            }

            // With a due time of zero, the first callback comes at once and finds the clip still
            // playing. The replay therefore starts one full period later.
            StartTimer(CurrentAudio.Duration);
        }

        public override void Stop()
        {
            // The timer is disarmed before the mutex is taken. A callback already in flight then
            // meets the stopped flag.
            StopTimer();
            try
            {
                mutex.WaitOne();
                stopped = true;
                if (CurrentAudio == null)
                {
                    return;
                }
                CurrentAudio.Stop();
            }
            finally
            {
                mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Only re-arms the timer. Its first callback runs PlayAudio, which starts the clip again
        /// unless the clip is still Playing.
        /// </summary>
        public override void Resume()
        {
            if (CurrentAudio == null)
            {
                return;
            }
            stopped = false;
            StartTimer(CurrentAudio.Duration);
        }

        #endregion

        #region Private Methods

        private void StartTimer(double duration)
        {
            // Example: a 3.5 s clip with a repeatTime of 10 gives 3500 + 10000 + 100 = 13600 ms
            // between plays; the cast truncates any fractional milliseconds.
            repeatTimer.Change(0, (int)(duration * 1000) + repeatTime * 1000 + SLIP);
        }

        private void StopTimer()
        {
            repeatTimer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        private void repeatTimer_TimerCallback(object sender)
        {
            try
            {
                mutex.WaitOne();
                if (stopped)
                {
                    return;
                }
                PlayAudio();
            }
            finally
            {
                mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Callers hold the mutex. A clip that is still Playing is left alone, so overlapping timer
        /// ticks never double the sound. A finished or stopped clip is discarded, and a fresh Audio
        /// is started at the current volume.
        /// </summary>
        private void PlayAudio()
        {
            if (currentAudioPath == null)
            {
                return;
            }

            if (CurrentAudio != null)
            {
                if (CurrentAudio.GetStatus() == AudioState.Playing)
                {
                    return;
                }

                CurrentAudio.Stop();
                CurrentAudio = null;
            }

            CurrentAudio = AudioPlayer.Play(currentAudioPath, volumeProvider.Volume);
        }
        #endregion
    }
}

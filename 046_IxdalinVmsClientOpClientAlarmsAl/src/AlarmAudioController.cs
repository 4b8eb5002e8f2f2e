/*
 * Decides which alarm sound the operator client plays and when. Alarm state events arrive in
 * alarmService_Alarm. New alarms go to AlarmAdded, and cleared, recording-stopped or accepted ones
 * go to AlarmRemoved; both paths end in RefreshAudio, which picks the newest new alarm that has an
 * audio file. Every stop, play and resume is wrapped in a small command and enqueued on a command
 * queue rather than called on the player directly. The mute state is kept both here and on the
 * on/off tool, which the controller updates so the toggle reflects it.
 */
using System;
using Ixdalin.ActiveDispatcherQueue;
using Ixdalin.Vms.Client.Services.AlarmService;
using IAlarmService = Ixdalin.Vms.Client.Services.AlarmService.IAlarmService;
using Ixdalin.Vms.Shared.FileResourceMgr;
using Ixdalin.Vms.Frontend.OpClient.Wcf.Alarms;
using Ixdalin.Vms.Shared.WebServices.Contracts.AlarmService;
using Ixdalin.HostApplication.ApiHost;
using log4net;
using Ixdalin.IoCServiceProvider;

namespace Ixdalin.Vms.Client.OpClient.Alarms.AlarmAudio
{
    internal class AlarmAudioController
    {
        #region Private Fields

        private readonly ILog logger = LogManager.GetLogger(typeof(AlarmAudioController));

        /// <summary>
        /// Runs the queued stop, play and resume commands and is started in app_Started. A failure
        /// inside a command is logged as a warning by the handler given in the constructor.
        /// </summary>
        private static CmdExecuterQueue cmdExecutor;

        private readonly IAlarmService alarmService;

        private readonly IAudioFilePathProvider audioFilePathProvider;

        /// <summary>
        /// True while the user has silenced alarm audio. RefreshAudio does nothing while it is set,
        /// and a newly added alarm with audio clears it.
        /// </summary>
        private bool muted;

        /// <summary>
        /// The alarm whose sound RefreshAudio last chose, or null. AlarmRemoved compares its Id
        /// with the removed alarm to decide whether to stop.
        /// </summary>
        private IAlarmItem currentlyPlaying;

        /// <summary>
        /// Either a RepeatedAudioPlayer or a ContinuousAudioPlayer, chosen once in the constructor
        /// from RepeatAlarmAudio.
        /// </summary>
        private IAudioPlayer audioPlayer;

        /// <summary>
        /// Mute and UnMute dereference this, so it must be set before they are called, either by
        /// app_Started or through the AlarmAudioOnOffTool property.
        /// </summary>
        private AlarmAudioOnOffTool audioTool;

        #endregion

        #region Constructors

        public AlarmAudioController(IAlarmConfigurationProvider alarmConfigProvider, IAlarmService alarmService, IApplication app, IAudioFilePathProvider audioFilePathProvider, AlarmAudioVolumeProvider alarmAudioVolumeProvider)
        {
            if (alarmService == null)
            {
                throw new ArgumentNullException("alarmService");
            }
            this.alarmService = alarmService;
            
            cmdExecutor = new CmdExecuterQueue("AlarmAudio_executer", 200,
                ex => { logger.WarnFormat("Warning while executing AlarmAudio: {0}", ex.Message); }
            );
            
            if (alarmConfigProvider == null)
            {
                throw new ArgumentNullException("alarmConfigProvider");
            }
            // With RepeatAlarmAudio set, the sound is replayed on a timer after each pause;
            // otherwise the player has no timer of its own.
            if (alarmConfigProvider.RepeatAlarmAudio)
            {
                audioPlayer = new RepeatedAudioPlayer(alarmConfigProvider, alarmAudioVolumeProvider);
            }
            else
            {
                audioPlayer = new ContinuousAudioPlayer(alarmAudioVolumeProvider);
            }
            if (audioFilePathProvider == null)
            {
                throw new ArgumentNullException("audioFilePathProvider");
            }
            this.audioFilePathProvider = audioFilePathProvider;
            if (app == null)
            {
                throw new ArgumentNullException("app");
            }
            // Alarm handling is deferred until the host application reports that it has started.
            app.Started += app_Started;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Creates the tool if none was assigned; its constructor resolves this controller and
        /// registers itself back. Then it subscribes to alarm events, starts the command queue and
        /// runs an initial refresh, so alarms that already exist can sound.
        /// </summary>
        private void app_Started(object sender, EventArgs e)
        {
            if (audioTool == null)
            {
                audioTool = new AlarmAudioOnOffTool();
            }
            alarmService.Alarm += alarmService_Alarm;
            cmdExecutor.Start();
            RefreshAudio();
        }

        #endregion

        #region Properties

        public AlarmAudioOnOffTool AlarmAudioOnOffTool
        {
            set { audioTool = value; }
        }

        #endregion

        #region Public Methods

        public void Mute()
        {
            // With the flag set first, every later RefreshAudio returns at once until UnMute.
            muted = true;
            audioTool.Muted = true;
            cmdExecutor.Enqueue(new AudioStopCmd(audioPlayer));
        }

        public void UnMute()
        {
            muted = false;
            audioTool.Muted = false;
            // Resume only restarts what the player still holds; it does not choose a new alarm.
            cmdExecutor.Enqueue(new AudioResumeCmd(audioPlayer));
        }

        #endregion

        #region Private Methods

        private void RefreshAudio()
        {
            if (muted)
            {
                return;
            }
            
            // A stop is always queued before the search, so the old sound's stop runs ahead of any
            // new play. If no alarm qualifies, the sound simply stays stopped.
            cmdExecutor.Enqueue(new AudioStopCmd(audioPlayer));
            currentlyPlaying = FindAlarmToPlay();
            if (currentlyPlaying == null)
            {
                return;
            }
            string audioFilePath = audioFilePathProvider.Path(currentlyPlaying);
            if (audioFilePath == string.Empty)
            {
                return;
            }
            cmdExecutor.Enqueue(new AudioPlayCmd(audioPlayer, audioFilePath));
        }

        /// <summary>
        /// Among alarms in state New that have an audio path, picks the one with the latest
        /// TriggeringEventTimeUtc; because of &gt;=, a tie goes to the alarm enumerated later.
        /// Example: New alarms with audio at t=5 and t=9 and an Accepted one at t=12 yield the t=9
        /// alarm. With no match the result is null.
        /// </summary>
        private IAlarmItem FindAlarmToPlay()
        {
            IAlarmItem result = null;
            foreach (IAlarmItem alarm in alarmService.Alarms)
            {
                if (alarm.State != AlarmState.New)
                    continue;

                if (HasAudio(alarm))
                {
                    if (result == null)
                    {
                        result = alarm;
                    }
                    else if (alarm.TriggeringEventTimeUtc >= result.TriggeringEventTimeUtc)
                    {
                        result = alarm;
                    }
                }
            }
            return result;
        }

        private bool HasAudio(IAlarmItem alarm)
        {
            // Relies on the path provider returning an empty string, not null, for alarms without
            // a sound.
            return audioFilePathProvider.Path(alarm) != string.Empty;
        }

        /// <summary>
        /// A new alarm with audio overrides a user mute: UnMute queues a resume, then RefreshAudio
        /// queues a stop and a play of the newest alarm that has sound. An alarm without audio
        /// leaves both the mute and the current sound untouched.
        /// </summary>
        private void AlarmAdded(IAlarmItem alarm)
        {
            if (!HasAudio(alarm))
            {
                return;
            }
            if (muted)
            {
                UnMute();
            }
            RefreshAudio();
        }

        /// <summary>
        /// Stops only when the removed alarm is the one playing, then refreshes so another pending
        /// alarm can start.
        /// </summary>
        private void AlarmRemoved(IAlarmItem alarm)
        {
            if (currentlyPlaying == null)
            {
                return;
            }
            if (currentlyPlaying.Id == alarm.Id)
            {
                cmdExecutor.Enqueue(new AudioStopCmd(audioPlayer));
                currentlyPlaying = null;
                RefreshAudio();
            }
        }

        #endregion

        #region Private Event Handlers

        //event handler for alarm state changes
        void alarmService_Alarm(IAlarmItem alarm)
        {
            // Accepted, cleared and recording-stopped alarms all count as removed; any state other
            // than these and New is ignored.
            if (alarm.State == AlarmState.Cleared || alarm.State == AlarmState.RecordingStopped || alarm.State == AlarmState.Accepted)
            {
                AlarmRemoved(alarm);
                return;
            }
            if (alarm.State == AlarmState.New)
            {
                AlarmAdded(alarm);
            }
        }

        #endregion

        /// <summary>
        /// Each command holds the player and calls a single method on it when the queue executes
        /// the command.
        /// </summary>
        private class AudioStopCmd : ICmd
        {
            #region Private Fields

            private readonly IAudioPlayer audioPlayer;

            #endregion

            #region Constructors

            public AudioStopCmd(IAudioPlayer player)
            {
                this.audioPlayer = player;
            }

            #endregion

            #region ICmd Members

            public void Execute()
            {
                audioPlayer.Stop();
            }

            #endregion
        }

        private class AudioPlayCmd : ICmd
        {
            #region Private Fields

            private readonly IAudioPlayer audioPlayer;

            private readonly string filePath;

            #endregion

            #region Constructors

            public AudioPlayCmd(IAudioPlayer player, string filePath)
            {
                this.audioPlayer = player;
                this.filePath = filePath;
            }

            #endregion

            #region ICmd Members

            public void Execute()
            {
                audioPlayer.Play(filePath);
            }

            #endregion
        }

        private class AudioResumeCmd : ICmd
        {
            #region Private Fields

            private readonly IAudioPlayer audioPlayer;

            #endregion

            #region Constructors

            public AudioResumeCmd(IAudioPlayer player)
            {
                this.audioPlayer = player;
            }

            #endregion

            #region ICmd Members

            public void Execute()
            {
                audioPlayer.Resume();
            }

            #endregion
        }
    }
}

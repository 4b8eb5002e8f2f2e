/*
 * Keeps the player state (playing flag, speed, direction and UTC position) for a timeline and
 * passes each user command on to an IPlaybackService. Every state-changing command runs through
 * ExecuteConditionallyAndRaisePlayerStateChangedEvent, which checks a condition and runs the
 * action under one lock, then posts PlayerStateChanged through the invocation service after the
 * lock is released. Time reports from the service arrive through DateTimeChanged and go into
 * SetPositionInternal, which also serves the public position setter. Two flags connect these
 * paths: one marks a position chosen by the caller, the other marks a reported time that follows a
 * MoveTo call.
 */
using System;
using Ixdalin.Cctv.VideoApi.Streaming;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Vms.Client.OpClient.VideoComp.Interface;
using TimeChangedEventArgs = Ixdalin.Cctv.VideoApi.Streaming.TimeChangedEventArgs;

namespace Ixdalin.Vms.Client.OpClient.Playback.TimelineService.Nvr
{
    internal class TimelineMediaPlayer : ITimelineMediaPlayer
    {
        #region Fields

        /// <summary>
        /// The date has Kind Unspecified, so ToUniversalTime treats it as local time;
        /// SetPositionInternal rejects any position earlier than the resulting UTC instant.
        /// </summary>
        private static readonly DateTime MinSupportedDate = new DateTime(1953, 1, 1).ToUniversalTime();
        private readonly IPlaybackService playbackService;
        private readonly IInvokationService invokationService;

        private PlaybackSpeed speed;
        private PlaybackDirection direction;
        private DateTime position;

        /// <summary>
        /// While this is true and the player is paused, times reported by the service are replaced
        /// by the stored position. Play, the step methods and the jumps clear it.
        /// </summary>
        private bool positionWasSetManually;
        /// <summary>
        /// Holds the bool returned by the last MoveTo call; the next DateTimeChanged reads and
        /// clears it, and handles that reported time as a manual set.
        /// </summary>
        private bool lastOperationWasMoveTo;

        /// <summary>
        /// Guards the state fields and both flags; events are always posted after it is released.
        /// </summary>
        private readonly object sync = new object();

        #endregion

        #region  .Ctor

        public TimelineMediaPlayer(IPlaybackService playbackService, IInvokationService invokationService)
        {
            this.playbackService = playbackService ?? throw new ArgumentNullException("playbackService");
            this.invokationService = invokationService ?? throw new ArgumentNullException("invokationService");

            // Both handlers stay attached until Dispose removes them.
            playbackService.StopPlayback += OnPlaybackServiceStopPlayback;
            playbackService.DateTimeChanged += OnPlaybackServiceDateTimeChanged;
        }

        #endregion

        #region Events

        public event EventHandler<TimeChangedEventArgs> PlaybackTimeChanged;

        public event EventHandler<PlayerStateChangeEventArgs> PlayerStateChanged;

        #endregion

        #region Impl of ITimelineMediaPlayer

        public bool IsPlaying { get; private set; }

        public PlaybackSpeed Speed
        {
            get => speed;
            set => ExecuteConditionallyAndRaisePlayerStateChangedEvent(
                () => !speed.Equals(value),
                () =>
                {
                    speed = value;
                    // The enum value is used as a power of two: a value of 2 gives 4.0, 0 gives
                    // 1.0 and -1 gives 0.5.
                    float speedMultiplier = (float)Math.Pow(2, (int)speed);
                    playbackService.SetPlaySpeed(speedMultiplier);
                });
        }

        public PlaybackDirection Direction
        {
            get => direction;
            set => ExecuteConditionallyAndRaisePlayerStateChangedEvent(
                () => !direction.Equals(value),
                () =>
                {
                    direction = value;

                    // if player is playing and direction was changed
                    if (IsPlaying)
                    {
                        // PlayInternal reads the Direction property, which already holds the new
                        // value, so playback restarts in the new direction.
                        PlayInternal();
                    }
                });
        }

        public DateTime CurrentPositionUtc
        {
            get => position;
            // A caller-set position is pushed to the service and marks positionWasSetManually.
            set => SetPositionInternal(value, true);
        }


        public void Play()
        {
            ExecuteConditionallyAndRaisePlayerStateChangedEvent(() => !IsPlaying,
                                                                () =>
                                                                {
                                                                    // Clearing the flag lets times reported by the
                                                                    // service move the position again once playback
                                                                    // starts.
                                                                    positionWasSetManually = false;

                                                                    IsPlaying = true;
                                                                    PlayInternal();
                                                                });
        }

        public void Pause()
        {
            ExecuteConditionallyAndRaisePlayerStateChangedEvent(() => IsPlaying,
                                                                () =>
                                                                {
                                                                    IsPlaying = false;
                                                                    playbackService.Stop();
                                                                });
        }

        public void StepForward()
        {
            ExecuteConditionallyAndRaisePlayerStateChangedEvent(() => !IsPlaying,
                                                                () =>
                                                                {
                                                                    positionWasSetManually = false;
                                                                    // Steps are accepted only while paused; the reported
                                                                    // frame time then updates the position because the
                                                                    // flag was cleared.
                                                                    playbackService.SingleStepForward();
                                                                });
        }

        public void StepBackward()
        {
            ExecuteConditionallyAndRaisePlayerStateChangedEvent(() => !IsPlaying,
                                                                () =>
                                                                {
                                                                    // Playback is stopped before the backward step.
                                                                    playbackService.Stop();

                                                                    positionWasSetManually = false;
                                                                    playbackService.SingleStepBackward();
                                                                });
        }

        public void JumpToLastRecording()
        {
            // Like the jumps to the next or previous recording, this one pauses the player and
            // always raises PlayerStateChanged.
            ExecuteConditionallyAndRaisePlayerStateChangedEvent(() => true,
                                                                () =>
                                                                {
                                                                    IsPlaying = false;
                                                                    playbackService.Stop();
                                                                    positionWasSetManually = false;
                                                                    lastOperationWasMoveTo = playbackService.MoveToLast();
                                                                });
        }

        public void JumpToFirstRecording()
        {
            // Unlike the other jumps, this leaves IsPlaying and the service's playback as they are
            // and raises no PlayerStateChanged.
            lock (sync)
            {
                positionWasSetManually = false;
                lastOperationWasMoveTo = playbackService.MoveToFirst();
            }
        }

        public void JumpToNextRecording(RecordingMode mode)
        {
            ExecuteConditionallyAndRaisePlayerStateChangedEvent(() => true,
                                                                () =>
                                                                {
                                                                    IsPlaying = false;

                                                                    playbackService.Stop();

                                                                    positionWasSetManually = false;
                                                                    // If mode has no mapping, ToEventType throws at this
                                                                    // point, after IsPlaying has been cleared and Stop
                                                                    // called, so the exception leaves the method and
                                                                    // PlayerStateChanged is not raised.
                                                                    lastOperationWasMoveTo = playbackService.MoveToNextEvent(ToEventType(mode));
                                                                });
        }

        public void JumpToPreviousRecording(RecordingMode mode)
        {
            ExecuteConditionallyAndRaisePlayerStateChangedEvent(() => true,
                                                                () =>
                                                                {
                                                                    IsPlaying = false;
                                                                    playbackService.Stop();

                                                                    positionWasSetManually = false;

                                                                    lastOperationWasMoveTo = playbackService.MoveToPrevEvent(ToEventType(mode));
                                                                });
        }

        #endregion

        #region Impl of IDisposable

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Implementation

        /// <summary>
        /// Only detaches from the service's events; the service itself is not disposed here.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                playbackService.StopPlayback -= OnPlaybackServiceStopPlayback;
                playbackService.DateTimeChanged -= OnPlaybackServiceDateTimeChanged;
            }
        }

        #region Events (from NVR)

        /// <summary>
        /// Playback that the service ends by itself clears IsPlaying, and PlayerStateChanged is
        /// raised only if the player was playing.
        /// </summary>
        private void OnPlaybackServiceStopPlayback(object sender, EventArgs e)
        {
            ExecuteConditionallyAndRaisePlayerStateChangedEvent(() => IsPlaying,
                                                                () => { IsPlaying = false; });
        }

        private void OnPlaybackServiceDateTimeChanged(object sender, Ixdalin.Vms.Client.OpClient.VideoComp.Interface.TimeChangedEventArgs e)
        {
            // Example: MoveToLast returns true, then the service reports T; T is applied as a
            // manual set, so it is sent back through SetDateTimeUtc, positionWasSetManually
            // becomes true and PlaybackTimeChanged carries (T, true).
            var isInitiatedFromVms = lastOperationWasMoveTo;
            lastOperationWasMoveTo = false;
            SetPositionInternal(e.CurrentTimeUtc, isInitiatedFromVms);
        }

        #endregion

        private void PlayInternal()
        {
            if (Direction == PlaybackDirection.Forward)
            {
                playbackService.PlayForward();
            }
            else
            {
                playbackService.PlayBackward();
            }
        }

        private void SetPositionInternal(DateTime newValue, bool isSetManually)
        {
            // A value with Kind Unspecified is treated as local time here, the same way as
            // MinSupportedDate.
            newValue = newValue.ToUniversalTime();

            lock (sync)
            {
                // An unchanged value returns early, so no PlaybackTimeChanged is raised.
                if (newValue == position)
                {
                    return;
                }

                // That's what VP actually does when we set the new value, it means that we will receive DateTimeChanged event
                // for that value and we shouldn't raise the PlaybackTimeChanged event (the isSetManually mean that we are calling setter
                // ourselves, so we don't need to raise the event.
                if (!isSetManually && positionWasSetManually && !IsPlaying)
                {
                    // The service's report is dropped and the service is moved back to the stored
                    // position.
                    playbackService.SetDateTimeUtc(position);
                    return;
                }

                // The exception is thrown inside the lock before position is assigned, so the
                // stored position and the flags stay unchanged.
                if (newValue < MinSupportedDate)
                {
                    throw new ArgumentException(string.Format("Current position value ('{0}') should be equal or more then {1}.", newValue, MinSupportedDate));
                }

                position = newValue;
                if (isSetManually)
                {
                    playbackService.SetDateTimeUtc(position);
                    positionWasSetManually = true;
                }
            }

            // The event is posted outside the lock, and the delegate reads the position field when
            // it runs.
            invokationService.TryBeginInvoke(() =>
                                             {
                                                 PlaybackTimeChanged?.Invoke(this, new TimeChangedEventArgs(position, isSetManually));
                                             });
        }

        private void ExecuteConditionallyAndRaisePlayerStateChangedEvent(Func<bool> condition, Action action)
        {
            // Declared outside the lock so that the event can be posted only after the lock is
            // released.
            PlayerStateChangeEventArgs args;
            lock (sync)
            {
                // If the condition is false, the action does not run and no event is raised, for
                // example setting Speed to its current value.
                if (!condition.Invoke())
                {
                    return;
                }

                action.Invoke();

                // The arguments are captured after the action runs, so PlayerStateChanged carries
                // the speed, direction and playing flag as they are after the change.
                args = new PlayerStateChangeEventArgs(Speed, Direction, IsPlaying);
            }

            invokationService.TryBeginInvoke(() =>
                                             {
                                                 PlayerStateChanged?.Invoke(this, args);
                                             });
        }

        private EnumEventType ToEventType(RecordingMode mode)
        {
            // Continuous maps to the any-event type, so next and previous jumps in that mode stop
            // at any kind of event.
            switch (mode)
            {
                case RecordingMode.Continuous:
                    return EnumEventType.PlaybackEventTypeAny;
                case RecordingMode.Motion:
                    return EnumEventType.PlaybackEventTypeCamMotion;
                case RecordingMode.Alarm:
                    return EnumEventType.PlaybackEventTypeCamAlarm;
                case RecordingMode.Bookmarks:
                    return EnumEventType.PlaybackEventTypeCamBookmark;
                case RecordingMode.PosTextual:
                    return EnumEventType.PlaybackEventTypeCamPOS;
                default:
                    // An undefined RecordingMode value ends here.
                    throw new ArgumentOutOfRangeException("mode", mode, null);
            }
        }

        #endregion
    }
}

/*
 * Turns jog-shuttle requests into media player calls, using a signed speed whose sign is the
 * direction and whose magnitude is a power of two up to 16. The setter clamps the value, stores it
 * in _speed, and sets the direction, the speed step and play or pause on the player. IncSpeed and
 * DecSpeed work from _speed, not from the player. Without a media player, Move and the frame steps
 * do nothing, and Speed only stores and returns _speed.
 */
using Ixdalin.Cctv.VideoApi.Streaming;
using System;
using Ixdalin.Vms.Shared.Keyboard;

namespace Ixdalin.Vms.Client.OpClient.Keyboard
{
    /// <summary>
    /// Offers a convenient interface to control the playback speed without the need to understand video abstraction.
    /// </summary>
    internal class JogShuttleController : IJogShuttleController
    {
        private readonly IMediaPlayer mediaplayer;

        private const double MinAbsSpeed = 0.0625;
        private const double MaxAbsSpeed = 16.0;

        private double _speed;

        public JogShuttleController(IMediaPlayer mediaplayer)
        {
            this.mediaplayer = mediaplayer;
        }

        public void Move(TimeSpan offset)
        {
            if (mediaplayer == null)
                return;

            mediaplayer.CurrentPositionUtc += offset;
        }

        public double Speed
        {
            get
            {
                if (mediaplayer == null)
                    return _speed;

                switch (mediaplayer.Direction)
                {
                    case PlaybackDirection.Forward:
                        // The PlaybackSpeed value is read as a base-2 exponent: a value of 3 gives
                        // 8, and the backward branch negates it to -8.
                        return Math.Pow(2.0, (int)mediaplayer.Speed);
                    case PlaybackDirection.Backward:
                        return -Math.Pow(2.0, (int)mediaplayer.Speed);
                    default:
                        throw new InvalidOperationException("PlaybackDirection not set!");
                }
            }
            set
            {
                // Clamping happens before _speed is stored, so the cache matches what the player
                // is told. For example, 20 is stored as 16, and 0.05 is stored as 0, which pauses.
                value = InRangeSpeed(value);
                _speed = value;
                if (mediaplayer == null)
                    return;
                if (value < 0.0)
                {
                    mediaplayer.Direction = PlaybackDirection.Backward;
                    mediaplayer.Speed = ConvertToPlaybackSpeed(Math.Abs(value));
                    mediaplayer.Play();
                }
                else if (value > 0.0)
                {
                    mediaplayer.Direction = PlaybackDirection.Forward;
                    mediaplayer.Speed = ConvertToPlaybackSpeed(value);
                    mediaplayer.Play();
                }
                else
                {
                    mediaplayer.Speed = PlaybackSpeed.Pause;
                    _speed = 0.0;
                    mediaplayer.Pause();
                }
            }
        }

        private static PlaybackSpeed ConvertToPlaybackSpeed(double p)
        {
            // Rounds to the nearest power of two: for 3, log2 is about 1.585, which rounds to
            // exponent 2 (speed 4); 0.125 gives exponent -3.
            return (PlaybackSpeed)(int)Math.Round(Math.Log(p, 2.0));
        }

        private static double InRangeSpeed(double speed)
        {
            if (speed < -MaxAbsSpeed)
            {
                return -MaxAbsSpeed;
            }
            else if (speed > MaxAbsSpeed)
            {
                return MaxAbsSpeed;
            }
            else if (speed >= -MinAbsSpeed && speed < 0)
            {
                return 0;
            }
            else if (speed <= MinAbsSpeed && speed > 0)
            {
                return 0;
            }
            return speed;
        }

        /// <summary>
        /// We adjust the speed to keep the same direction.
        /// </summary>
        public void IncSpeed()
        {
            double currentSpeed = _speed;
            if (currentSpeed > 0.0)
                Speed = currentSpeed * 2.0;
            else if (currentSpeed < 0.0)
                Speed = currentSpeed / 2.0;
            else
                Speed = 0.125;
        }

        /// <summary>
        /// We adjust the speed to keep the same direction.
        /// </summary>
        public void DecSpeed()
        {
            double currentSpeed = _speed;
            if (currentSpeed > 0.0)
                Speed = currentSpeed / 2.0;
            else if (currentSpeed < 0.0)
                Speed = currentSpeed * 2.0;
            else
                Speed = -0.125;
        }

        #region IJogShuttleController Members

        public void MoveToNextFrame()
        {
            if (mediaplayer != null)
                mediaplayer.StepForward();
        }

        public void MoveToPreviousFrame()
        {
            if (mediaplayer != null)
                mediaplayer.StepBackward();
        }

        #endregion
    }
}

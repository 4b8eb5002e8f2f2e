namespace Ixdalin.Cctv.VideoApi.Streaming
{
    using System;

    /// <summary>
    /// A player of recorded video; its stream accessors hand out the streams of the media session it plays.
    /// </summary>
    public interface IMediaPlayer
    {
        /// <summary>The playback position moved (by playing or by a set position).</summary>
        event EventHandler<TimeChangedEventArgs> PlaybackTimeChanged;

        /// <summary>Speed, direction or play state changed; the arguments hold the state after the change.</summary>
        event EventHandler<PlayerStateChangeEventArgs> PlayerStateChanged;

        bool IsPlaying { get; }

        PlaybackSpeed Speed { get; set; }

        PlaybackDirection Direction { get; set; }

        DateTime CurrentPositionUtc { get; set; }

        void Play();

        void Pause();

        void StepForward();

        void StepBackward();
    }
}

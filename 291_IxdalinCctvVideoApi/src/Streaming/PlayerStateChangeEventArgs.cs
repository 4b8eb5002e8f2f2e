namespace Ixdalin.Cctv.VideoApi.Streaming
{
    using System;

    /// <summary>
    /// A player's speed, direction and play state (as they are after the change it reports).
    /// </summary>
    public class PlayerStateChangeEventArgs : EventArgs
    {
        public PlayerStateChangeEventArgs(PlaybackSpeed speed, PlaybackDirection direction, bool isPlaying)
        {
            this.Speed = speed;
            this.Direction = direction;
            this.IsPlaying = isPlaying;
        }

        public PlaybackSpeed Speed { get; }

        public PlaybackDirection Direction { get; }

        public bool IsPlaying { get; }
    }
}

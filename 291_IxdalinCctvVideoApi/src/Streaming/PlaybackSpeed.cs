namespace Ixdalin.Cctv.VideoApi.Streaming
{
    /// <summary>
    /// Playback speed as a power of two: the speed factor is 2 to the value (-1 is half speed, 2 four times).
    /// </summary>
    public enum PlaybackSpeed
    {
        Normal = 0,
        /// <summary>Stands still (no power of two: two to its value is 0).</summary>
        Pause = int.MinValue,
    }

    /// <summary>
    /// Direction of playback.
    /// </summary>
    public enum PlaybackDirection
    {
        Forward,
        Backward,
    }
}

namespace Ixdalin.Cctv.VideoApi.Streaming
{
    using System;

    /// <summary>
    /// The new playback position of a player, and whether a user set it (rather than the playback moving on).
    /// </summary>
    public class TimeChangedEventArgs : EventArgs
    {
        public TimeChangedEventArgs(DateTime currentTimeUtc, bool isSetManually)
        {
            this.CurrentTimeUtc = currentTimeUtc;
            this.IsSetManually = isSetManually;
        }

        public DateTime CurrentTimeUtc { get; private set; }

        public bool IsSetManually { get; private set; }
    }
}

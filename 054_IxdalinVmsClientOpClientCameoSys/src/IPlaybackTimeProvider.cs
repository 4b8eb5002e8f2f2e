namespace Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video
{
    using System;

    using Ixdalin.Cctv.VideoApi.Streaming;

    /// <summary>
    /// Providing a playback time
    /// </summary>
    public interface IPlaybackTimeProvider
    {
        /// <summary>
        /// Update the playback time event
        /// </summary>
        event EventHandler<TimeChangedEventArgs> PlaybackTimeChanged;
    }
}

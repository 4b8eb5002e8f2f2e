namespace Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video
{
    using System;

    using Ixdalin.Cctv.VideoApi.Streaming;

    /// <summary>
    /// Exension for IVideoCameoContent for content showing recorded video.
    /// </summary>
    public interface IPlaybackVideoCameoContent : IVideoCameoContent, IPlaybackTimeProvider
    {
        /// <summary>
        /// Gets the player which this video cameo displays. May return null if the
        /// video cameo is not connected or not supposed to show video at all.
        /// </summary>
        IMediaPlayer Player { get; }

        /// <summary>
        /// Defines the statefor the additional info area buttons.
        /// </summary>
        AreaVisibility AdditionalDataAreaVisibility { get; set; }

        /// <summary>
        /// Occurs when the visibility status of the additional area was changed.
        /// </summary>
        event EventHandler<AdditionalDataAreaVisibilityChangedEventArgs> AdditionalDataAreaVisibilityChanged;

        /// <summary>
        /// Occurs by signaling that the relevant playback visible area was changed. THis remains OK, when there is no connected playback yet.
        /// </summary>
        event EventHandler<SizeChangedEventArgs> PlaybackAreaSizeChanged;
    }
}

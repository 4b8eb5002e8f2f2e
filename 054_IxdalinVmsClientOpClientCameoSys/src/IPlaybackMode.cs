namespace Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video
{
    using Ixdalin.Cctv.VideoApi.Streaming;

    /// <summary>
    /// Interface to provide playback mode related functionality
    /// </summary>
    public interface IPlaybackMode
    {
        /// <summary>
        /// Gets the IMediaPlayer for Playback, initial at start. For replaying this is called only after change to PlaybackMode.
        /// </summary>
        /// <param name="content">The content.</param>
        /// <param name="mediaPlayer">The current MediaPlayer.</param>
        void GetMediaPlayer(IPlaybackVideoCameoContent content, ref IMediaPlayer mediaPlayer);

        /// <summary>
        /// Will be called after this content has finished any activity related to time synchronization.
        /// </summary>
        /// <param name="content">playback content of current set</param>
        void DeinitSyncronization(IPlaybackVideoCameoContent content);

        /// <summary>
        /// Will be called before any activity starts related to time synchronization e.g. on reactivating the playback.
        /// </summary>
        /// <param name="content">playback content of current set</param>
        void InitSyncronization(IPlaybackVideoCameoContent content);

        /// <summary>
        /// Returns the key for time synchronization on the received content. The synchronization happens for the contents with the same key, e.g. for contents from the recorder.
        /// </summary>
        /// <param name="content">playback content of current set</param>
        /// <returns>The synchronization key</returns>
        object GetSynchronizationIdentity(IPlaybackVideoCameoContent content);

        /// <summary>
        /// Final release the player timeline
        /// </summary>
        /// <param name="content">The content to be released. content can be null, then all cameo contents should be released</param>
        void FinalReleaseTimeline(IPlaybackVideoCameoContent content);

        /// <summary>
        /// Determines whether additional data has to be shown / retrieved.
        /// </summary>
        bool ShowAdditionalData();
    }
}

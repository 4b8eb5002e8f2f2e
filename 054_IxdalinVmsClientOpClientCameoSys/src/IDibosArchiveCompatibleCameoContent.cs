namespace Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video
{
    using System;

    using Ixdalin.Vms.Client.OpClient.VideoComp;

    /// <summary>
    /// Interface to provide additional internal properties for playback source types.
    /// </summary>
    public interface IDibosArchiveCompatibleCameoContent : IPlaybackVideoCameoContent
    {
        /// <summary>
        /// Gets the internal DiBos ImageDecoderWrapper
        /// </summary>
        ImageDecoderWrapper ImageDecoder { get; }

        /// <summary>
        /// Gets the playback source type.
        /// </summary>
        /// <value>
        /// The playback source type.
        /// </value>
        PlaybackSourceType PlaybackSourceType { get; }
    }

    /// <summary>
    /// Interface to provide additional functionality to CameoContents that are used as hidden CameoContents.
    /// </summary>
    public interface IDibosArchiveHiddenCameoContent : IDibosArchiveCompatibleCameoContent
    {
        /// <summary>
        /// Gets or sets a flag indicating whether this CameoContent will be displayed in the result area.
        /// </summary>
        bool IsHidden { get; set; }

        /// <summary>
        /// Occurs when the initialization of this CameoContent has been finished.
        /// </summary>
        event EventHandler<EventArgs> InitializationEnded;
    }
}

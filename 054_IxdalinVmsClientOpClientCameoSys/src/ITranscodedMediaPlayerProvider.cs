namespace Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video
{
    using Ixdalin.Cctv.VideoApi.Streaming;

    /// <summary>Provides a type containing a media player.</summary>
    public interface ITranscodedMediaPlayerProvider
    {
        /// <summary>Provides the media player.</summary>
        /// <value>The media player.</value>
        IMediaPlayer Player { get; }
    }
}

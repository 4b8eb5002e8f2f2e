namespace Ixdalin.Cctv.VideoApi.Streaming
{
    /// <summary>
    /// A player of recorded video; its stream accessors hand out the streams of the media session it plays.
    /// </summary>
    public interface IMediaPlayer
    {
    }
}

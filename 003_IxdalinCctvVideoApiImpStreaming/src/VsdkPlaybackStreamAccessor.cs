using Ixdalin.Cctv.VideoApi.Streaming;
using Ixdalin.VideoSDK;

namespace Ixdalin.Cctv.VideoApi.Imp.Streaming
{
    /// <summary>
    /// Hands out one stream (video or audio) of the media session a media player currently plays.
    /// </summary>
    internal abstract class VsdkPlaybackStreamAccessor
    {
        private readonly IMediaPlayer player;
        private readonly MediaSessionManager mediaSessionManager;

        protected VsdkPlaybackStreamAccessor(IMediaPlayer player, MediaSessionManager mediaSessionManager)
        {
            this.player = player;
            this.mediaSessionManager = mediaSessionManager;
        }

        public object GetStream()
        {
            return GetStream(mediaSessionManager.GetSession(player));
        }

        protected abstract object GetStream(MediaSession session);
    }
}

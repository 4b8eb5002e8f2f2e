using Ixdalin.Cctv.VideoApi.Streaming;
using Ixdalin.VideoSDK;
using Ixdalin.VideoSDK.GCALib;

namespace Ixdalin.Cctv.VideoApi.Imp.Streaming
{
    /// <summary>
    /// Allows the access to the audio channel of the played down device.
    /// </summary>
    internal class VsdkAudioPlaybackStreamAccessor : VsdkPlaybackStreamAccessor
    {
        public VsdkAudioPlaybackStreamAccessor(IMediaPlayer player, MediaSessionManager mediaSessionManager)
            : base(player, mediaSessionManager)
        {
        }

        /// <summary>
        /// Picks the audio stream of the given media session for this playback accessor.
        /// </summary>
        protected override object GetStream(MediaSession session)
        {
            // When there is no media session, null is handed back instead of a stream.
            if (null == session) return null;
            return session.GetAudioStream();
        }
    }
}

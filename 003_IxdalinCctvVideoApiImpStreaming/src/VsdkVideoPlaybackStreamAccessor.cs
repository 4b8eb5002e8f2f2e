/*
 * Supplies the base playback accessor with the video stream of a given media session, yielding
 * null instead when no session is present.
 */
using Ixdalin.Cctv.VideoApi.Streaming;
using Ixdalin.VideoSDK.GCALib;
using JetBrains.Annotations;

namespace Ixdalin.Cctv.VideoApi.Imp.Streaming
{
    /// <summary>
    /// Provides access to the video stream of a video player object.
    /// </summary>
    internal class VsdkVideoPlaybackStreamAccessor : VsdkPlaybackStreamAccessor
    {
        public VsdkVideoPlaybackStreamAccessor([NotNull] IMediaPlayer player, MediaSessionManager mediaSessionManager) :
            base(player, mediaSessionManager)
        {
        }

        protected override object GetStream(Ixdalin.VideoSDK.MediaSession session)
        {
            // Casting to object makes this a plain reference check, so any overloaded equality
            // operator on the session type is bypassed.
            if ((object)session == null)
            {
                return null;
            }

            return ((IMediaSession)session).GetVideoStream();
        }
    }
}

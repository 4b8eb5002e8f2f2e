/*
 * Maps each media player to the VideoSDK session it plays. Every read and write happens under a
 * lock on the dictionary, so callers on different threads see one consistent mapping.
 */
using System.Collections.Generic;
using Ixdalin.Cctv.VideoApi.Streaming;
using Ixdalin.VideoSDK;

namespace Ixdalin.Cctv.VideoApi.Imp.Streaming
{
    /// <summary>
    /// Keeps the VideoSDK media session each media player currently plays.
    /// </summary>
    internal class MediaSessionManager
    {
        private readonly Dictionary<IMediaPlayer, MediaSession> sessions = new Dictionary<IMediaPlayer, MediaSession>();

        public void SetSession(IMediaPlayer player, MediaSession session)
        {
            lock (sessions)
            {
                // A null session forgets the player, so a later GetSession returns null exactly as
                // for a player that was never set.
                if (session == null) sessions.Remove(player);
                else sessions[player] = session;
            }
        }

        public MediaSession GetSession(IMediaPlayer player)
        {
            lock (sessions)
            {
                MediaSession session;
                return sessions.TryGetValue(player, out session) ? session : null;
            }
        }
    }
}

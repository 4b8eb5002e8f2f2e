using Ixdalin.Cctv.VideoApi.Streaming;

namespace Ixdalin.Vms.Client.OpClient.Playback.TimelineService
{
    /// <summary>
    /// Defines recording playback mode
    /// </summary>
    public enum RecordingMode
    {
        /// <summary>
        /// Motion is the zero value, so an unset RecordingMode means Motion. The mode chooses which
        /// recordings JumpToNextRecording and JumpToPreviousRecording step between.
        /// </summary>
        Motion,

        VideoLoss,

        Alarm,

        Continuous,

        Protected,

        Bookmarks,

        PosTextual
    }

    /// <summary>
    /// IMediaPlayer with recording navigation support
    /// </summary>
    public interface ITimelineMediaPlayer : IMediaPlayer
    {
        /// <summary>
        /// Jump to last playable position
        /// </summary>
        void JumpToLastRecording();

        /// <summary>
        /// Jump to first playable position
        /// </summary>
        void JumpToFirstRecording();

        /// <summary>
        /// Jump to next of given recording mode
        /// </summary>
        /// <param name="mode"></param>
        void JumpToNextRecording(RecordingMode mode);

        /// <summary>
        /// Jump to previous of given recording mode
        /// </summary>
        /// <param name="mode"></param>
        void JumpToPreviousRecording(RecordingMode mode);
    }
}

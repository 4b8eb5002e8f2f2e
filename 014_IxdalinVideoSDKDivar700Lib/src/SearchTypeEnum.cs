/*
 * Search kinds are numbered 0 to 8 in order, and ITimeline.SearchType returns one of them.
 */
namespace Ixdalin.VideoSDK.Divar700Lib
{
    public enum SearchTypeEnum
    {
        steTimeline,
        steContinuousTimeline,
        steEvent,
        steProtectedClip,
        steTrack,
        steVca,
        steVcaConfig,
        steDataSize,
        steTrackWithRecording
    }
}

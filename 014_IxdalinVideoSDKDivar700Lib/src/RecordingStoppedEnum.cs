/*
 * Reasons are numbered 0 through 7 in declaration order, so inserting a member shifts every later
 * value.
 */
namespace Ixdalin.VideoSDK.Divar700Lib
{
    public enum RecordingStoppedEnum
    {
        rseClientStoppedRecording,
        rseStreamDisconnected,
        rseClientDisconnectedDevice,
        rseWriterReleased,
        rseSizeLimitReached,
        rseResumeNotAllowed,
        rseEndTimeReached,
        rseWritingError
    }
}

/*
 * State bits combine with OR; for example, rseRecording | rseMotion gives 9.
 */
namespace Ixdalin.VideoSDK.Divar700Lib
{
    public enum RecordingStateEnum
    {
        rseRecording = 1,
        rsePreEvent = 2,
        rseAlarm = 4,
        rseMotion = 8,
        rseContinuous = 0x20,
        rseManual = 0x40
    }
}

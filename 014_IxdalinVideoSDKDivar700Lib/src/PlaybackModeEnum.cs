/*
 * Playback modes are numbered 0 to 3 by declaration order, so the order fixes each value.
 */
namespace Ixdalin.VideoSDK.Divar700Lib
{
    public enum PlaybackModeEnum
    {
        pmeAutoDrop,
        pmeComplete,
        pmeScratching,
        pmeExport
    }
}

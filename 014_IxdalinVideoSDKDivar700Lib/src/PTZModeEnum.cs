/*
 * The two modes are numbered 0 and 1 by declaration order, so reordering them changes their
 * values.
 */
namespace Ixdalin.VideoSDK.Divar700Lib
{
    public enum PTZModeEnum
    {
        ptzAbsolute,
        ptzNormalized
    }
}

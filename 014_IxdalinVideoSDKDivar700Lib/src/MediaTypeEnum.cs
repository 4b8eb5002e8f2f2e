/*
 * Media kinds: mteNone is -1, and the other kinds use the bit values 1, 2 and 4.
 */
namespace Ixdalin.VideoSDK.Divar700Lib
{
    public enum MediaTypeEnum
    {
        mteNone = -1,
        mteUnknown = 0,
        mteVideo = 1,
        mteAudio = 2,
        mteVCD = 4
    }
}

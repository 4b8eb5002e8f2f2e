/*
 * Codec bits are grouped by mask: video uses the low 16 bits, audio uses bits 16 to 23, and VCD
 * uses the top four bits. For example, omstH264 | omstPCMU is 0x20002, and masking that with
 * omstVideoMask gives 2, which is omstH264.
 */
namespace Ixdalin.VideoSDK.Divar700Lib
{
    public enum OpenMediaSubTypeEnum
    {
        omstNone = 0,
        omstVideoMask = 0xffff,
        omstH263 = 1,
        omstH264 = 2,
        omstMP2V_ES = 4,
        omstMP4V_ES = 8,
        omstJPEG = 0x10,
        omstWavelet = 0x20,
        omstAudioMask = 0xff0000,
        omstPCMA = 0x10000,
        omstPCMU = 0x20000,
        omstG726 = 0x40000,
        omstMP4A_LATM = 0x80000,
        omstMP2A = 0x100000,
        omstL16 = 0x200000,
        omstVCDMask = -268435456,
        omstVCD_VCS = 0x10000000,
        omstPicInfo_VCS = 0x20000000,
        omstAll = -1
    }
}
